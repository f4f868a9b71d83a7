/*
 * Extension shortcuts that show or hide a game object by setting its active state.
 */
using UnityEngine;

namespace Extra.Acme.Helpers
{
    public static class GameObjectHelpers
    {
        public static void Activate(this GameObject go)
        {
            go.SetActive(true);
        }

        public static void Deactivate(this GameObject go)
        {
            go.SetActive(false);
        }

        /// <summary>
        /// This is not an extension method, and it hides the component's whole game object, not
        /// only the component.
        /// </summary>
        public static void Deactivate(Component component)
        {
            component.gameObject.SetActive(false);
        }
    }
}
