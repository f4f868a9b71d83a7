/*
 * Registers the market and merchant services in the Zenject container. The IDataService bindings
 * depend on the consumer: EncryptedSimple receives MockDataService, MerchantInventory receives
 * EncryptedSimple, and every other consumer falls to the unconditioned MockDataService binding.
 */
using Acme.Cloud.DataService;
using Acme.DataService;
using Acme.DataService.Interfaces;
using Acme.Market;
using Acme.Merchant;

namespace Installers
{
    public class MarketInstaller : Plugins.Extensions.Zenject.Source.Install.MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.BindInstance(new EncryptedSimple.Settings {
                Key ="YOUR_ENCRYPTION_KEY",
                Password = "YOUR_ENCRYPTION_PASSWORD" });

            Container.Bind<IDataService>().To<MockDataService>().WhenInjectedInto<EncryptedSimple>();
            Container.Bind<IDataService>().To<EncryptedSimple>().WhenInjectedInto<MerchantInventory>();
            Container.Bind<IDataService>().To<MockDataService>();

            // AsSingle gives one shared instance for the concrete type and for every interface
            // each of these classes implements.
            Container.BindInterfacesAndSelfTo<DynamicPurchases>().AsSingle();
            Container.BindInterfacesAndSelfTo<DynamicProducts>().AsSingle();
            Container.BindInterfacesAndSelfTo<MerchantInventory>().AsSingle();
            Container.BindInterfacesAndSelfTo<MerchantController>().AsSingle();
            Container.BindInterfacesAndSelfTo<UnityIapProvider>().AsSingle();
            Container.BindInterfacesAndSelfTo<MarketController>().AsSingle();
        }
    }
}
