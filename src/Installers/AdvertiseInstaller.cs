/*
 * Installs the advertising bindings: the completion signals, the ad providers and the ad
 * controllers, all as singletons bound to their interfaces and to themselves.
 */
using Acme.Ad;
using Acme.Advertising;
using Acme.Advertising.Interfaces;
using Acme.Advertising.Signals;
using UnityEngine;
using Plugins.Extensions.Zenject.OptionalExtras.Signals;
using Plugins.Extensions.Zenject.Source.Install;
using Extra.Acme.Utils;

namespace Installers
{
    public class AdvertiseInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            // Signals are declared before the controllers that may use them are bound.
            InstallSignals();
            InstallProviders();

            Container.BindInterfacesAndSelfTo<BannerController>().AsSingle();
            Container.BindInterfacesAndSelfTo<PaidAdvertise>().AsSingle();
            Container.BindInterfacesAndSelfTo<RegularAdvertise>().AsSingle();
            Container.BindInterfacesAndSelfTo<Obneria.Bullshit>().AsSingle();
        }

        private void InstallProviders()
        {
            // NonLazy creates the crash handler when the container is built, instead of waiting
            // until something requests it.
            Container.BindInterfacesAndSelfTo<CrashHandler>().AsSingle().NonLazy();

            // The ad SDK gets its own GameObject, created under this installer's parent transform.
            Container.Bind<AdSdk>().FromNewComponentOnNewGameObject().UnderTransform(transform.parent).AsSingle();
            // Two providers are bound to IAdvertiseProvider; a consumer that injects a list of
            // IAdvertiseProvider receives both of them.
            Container.Bind<IAdvertiseProvider>().To<AdInterstitialProvider>().AsSingle();
            Container.Bind<IAdvertiseProvider>().To<AdVideoProvider>().AsSingle();
            Container.Bind<IBannerProvider>().To<AdBannerProvider>().AsSingle();
        }

        private void InstallSignals()
        {
            Container.DeclareSignal<OnComplete>();
            Container.DeclareSignal<OnNoAdsObtained>();
        }
    }
}
