/*
 * Asset holding an array of tip strings edited in the inspector and returned unchanged through
 * Tips; the class is marked Obsolete.
 */
using System;
using UnityEngine;

namespace Obneria.Settings
{
    [Obsolete("Теперь подсказки берутся из локализации, класс можно выпилить.")]
    [CreateAssetMenu(menuName = "Data/TipsData", fileName = "TipsData")]
    public class TipsData : ScriptableObject
    {
        [SerializeField]
        private string[] _tips;

        public string[] Tips
        {
            get { return _tips; }
        }
    }
}
