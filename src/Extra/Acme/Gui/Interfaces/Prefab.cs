using UnityEngine;

namespace Extra.Acme.Gui.Interfaces
{
    /// <summary>
    /// Base of every view. It has no Awake logic: views placed in a scene stay as they are.
    /// </summary>
    public abstract class Prefab : MonoBehaviour
    {
        public abstract void Unlisten();

        public virtual void Show()
        {
            gameObject.SetActive(true);
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
