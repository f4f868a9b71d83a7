// Stand-in for Zenject 5 (vendored under Plugins.Extensions.Zenject): the installer bases and a SceneContext that
// runs a scene: asset installers, mono installers, NonLazy roots, scene injection, Initialize, Tick, Dispose.
using System;
using System.Collections.Generic;
using Plugins.Extensions.Zenject.Source.Main;
using Plugins.Extensions.Zenject.Source.Usage;
using UnityEngine;

namespace Plugins.Extensions.Zenject.Source.Install
{
    public abstract class MonoInstaller : MonoBehaviour
    {
        [Inject] private DiContainer _container;

        protected DiContainer Container => _container;

        public abstract void InstallBindings();
    }

    public abstract class ScriptableObjectInstaller : ScriptableObject
    {
        [Inject] private DiContainer _container;

        protected DiContainer Container => _container;

        public abstract void InstallBindings();
    }

    public abstract class ScriptableObjectInstaller<TDerived> : ScriptableObjectInstaller
        where TDerived : ScriptableObjectInstaller<TDerived>
    {
    }

    public class SceneContext : MonoBehaviour
    {
        public List<ScriptableObjectInstaller> ScriptableObjectInstallers = new List<ScriptableObjectInstaller>();
        public List<MonoInstaller> Installers = new List<MonoInstaller>();

        private List<ITickable> _tickables = new List<ITickable>();
        private List<IDisposable> _disposables = new List<IDisposable>();

        public DiContainer Container { get; private set; }

        // Builds the container and starts the scene. Call it while the scene's other root objects are still
        // inactive, and activate them afterwards, so their MonoBehaviours are injected before Awake/OnEnable.
        public void Run()
        {
            Container = new DiContainer { Scene = () => FindObjectsOfType<MonoBehaviour>(true) };
            Container.BindInstance(this);
            foreach (var behaviour in Container.Scene()) Container.QueueForInject(behaviour);
            foreach (var installer in ScriptableObjectInstallers)
            {
                Container.Inject(installer);
                installer.InstallBindings();
            }
            foreach (var installer in Installers)
            {
                Container.Inject(installer);
                installer.InstallBindings();
            }
            Container.ResolveRoots();
            Container.FlushQueue();
            var initializables = Container.ResolveAll<IInitializable>();
            _tickables = Container.ResolveAll<ITickable>();
            _disposables = Container.ResolveAll<IDisposable>();
            foreach (var initializable in initializables) initializable.Initialize();
        }

        private void Update()
        {
            foreach (var tickable in _tickables) tickable.Tick();
        }

        // Tears the scene down: Dispose on the bound IDisposables, in reverse order, once.
        public void Dispose()
        {
            _tickables.Clear();
            for (var i = _disposables.Count - 1; i >= 0; i--) _disposables[i].Dispose();
            _disposables.Clear();
        }
    }
}
