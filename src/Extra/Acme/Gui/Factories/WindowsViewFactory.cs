using Plugins.Extensions.Zenject.Source.Factories;
using Plugins.Extensions.Zenject.Source.Usage;
using UnityEngine;

namespace Extra.Acme.Gui.Factories
{
    /// <summary>
    /// Builds the single view of type T from the prefab bound for this factory.
    /// </summary>
    public class WindowsViewFactory<T> : IFactory<T> where T : Object
    {
        private readonly T _prefab;
        private readonly PrefabsFactory _prefabs;

        [Inject]
        public WindowsViewFactory(T prefab, PrefabsFactory prefabs)
        {
            _prefab = prefab;
            _prefabs = prefabs;
        }

        public T Create()
        {
            return _prefabs.Create(_prefab);
        }
    }
}
