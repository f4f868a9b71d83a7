// Stand-in for the ad network SDK's interstitial provider: only bound; its settings come from the
// AdvertiseSettings asset.
using System;
using Acme.Advertising.Interfaces;

namespace Acme.Ad
{
    public class AdInterstitialProvider : IAdvertiseProvider
    {
        [Serializable]
        public class Settings
        {
        }
    }
}
