// Stand-in for the ad network SDK: its signals, declared by the installer; nothing fires them.
using Plugins.Extensions.Zenject.OptionalExtras.Signals;

namespace Acme.Advertising.Signals
{
    public class OnComplete : Signal<OnComplete> { }
    public class OnNoAdsObtained : Signal<OnNoAdsObtained> { }
}
