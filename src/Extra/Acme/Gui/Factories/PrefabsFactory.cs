using Plugins.Extensions.NGUI.Scripts.UI;
using Plugins.Extensions.Zenject.Source.Main;
using Plugins.Extensions.Zenject.Source.Usage;
using UnityEngine;

namespace Extra.Acme.Gui.Factories
{
    /// <summary>
    /// Instantiates view prefabs under the UI root through the container, so their [Inject] members
    /// are filled. A view starts hidden: it may be built long before it opens.
    /// </summary>
    public class PrefabsFactory
    {
        private readonly DiContainer _container;
        private readonly UIRoot _root;

        [Inject]
        public PrefabsFactory(DiContainer container, UIRoot root)
        {
            _container = container;
            _root = root;
        }

        public T Create<T>(T prefab) where T : Object
        {
            var instance = _container.InstantiatePrefab(prefab, _root.transform);
            instance.SetActive(false);
            return instance.GetComponent<T>();
        }
    }
}
