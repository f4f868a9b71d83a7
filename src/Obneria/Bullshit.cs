/*
 * Implements INoAdsStatus. HasNoAds reads false, because the class never calls its private setter.
 */
using Acme.Advertising.Interfaces;

namespace Obneria
{
    public class Bullshit : INoAdsStatus
    {
        public bool HasNoAds { get; private set; }
    }
}
