/*
 * Inspector-edited asset, created from the Advertise/Settings menu. It binds the settings for the
 * video and interstitial providers so those providers receive these values through injection.
 */
using Acme.Ad;
using UnityEngine;
using Plugins.Extensions.Zenject.Source.Install;

namespace Installers
{
    [CreateAssetMenu(fileName = "AdvertiseSettings", menuName = "Advertise/Settings")]
    public class AdvertiseSettingsInstaller : ScriptableObjectInstaller<AdvertiseSettingsInstaller>
    {
        [SerializeField] private AdVideoProvider.Settings _videoSettings;
        [SerializeField] private AdInterstitialProvider.Settings _interstitialSettings;

        public override void InstallBindings()
        {
            Container.BindInstance(_videoSettings);
            Container.BindInstance(_interstitialSettings);
        }
    }
}
