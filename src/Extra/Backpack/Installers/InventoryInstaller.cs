/*
 * Registers the inventory's dependencies with the dependency-injection container. Signals go
 * first, then the serialized Items asset, the ContainersFactory, and a StackContainer and a
 * CellContainer built by that factory from identical settings. Both containers are created lazily
 * through FromMethod, each resolving the factory from the injection context. AsSingle makes every
 * injection receive the same instance.
 */
using Extra.Backpack.Controllers;
using Extra.Backpack.Models;
using Extra.Cola.Signals;
using Plugins.Extensions.Zenject.OptionalExtras.Signals;
using Plugins.Extensions.Zenject.Source.Install;
using UnityEngine;

namespace Extra.Backpack.Installers
{
    public class InventoryInstaller : MonoInstaller
    {
        [SerializeField]
        private Items _items;

        public override void InstallBindings()
        {
            InstallSignals();

            Container.Bind<Items>()
                .FromInstance(_items)
                .AsSingle();

            Container.BindInterfacesAndSelfTo<ContainersFactory>()
                .AsSingle();

            // Three cells with Uid "Main"; StackContainer's Put and Remove operate on these.
            Container.Bind<StackContainer>()
                .FromMethod(context => GetContainersFactory(context).Stack(
                    new Container.Settings
                    {
                        Uid = "Main",
                        Size = 3,
                    }))
                .AsSingle();
            D.Log("INSTALL BINDINGS");
            Container.Bind<CellContainer>()
                .FromMethod(context => GetContainersFactory(context).Cell(
                    new Container.Settings
                    {
                        Uid = "Main",
                        Size = 3,
                    }))
                .AsSingle();
        }

        private static ContainersFactory GetContainersFactory(Plugins.Extensions.Zenject.Source.Injection.InjectContext context)
        {
            return context.Container.Resolve<ContainersFactory>();
        }

        private void InstallSignals()
        {
            
            // Backpack signals used by the item components come first, then the Cola signals for
            // interactables and stored values.
            Container.DeclareSignal<Signals.OnPickUp>();
            Container.DeclareSignal<Signals.OnUse>();
            Container.DeclareSignal<Cola.Signals.Signals.OnLocationSwapBegin>();
            Container.DeclareSignal<Cola.Signals.Signals.RegisterInteractable>();
            Container.DeclareSignal<Cola.Signals.Signals.RegisterValue>();
            Container.DeclareSignal<Cola.Signals.Signals.SaveValue>();
            Container.DeclareSignal<Cola.Signals.Signals.LoadValue>();
        }
    }
}
