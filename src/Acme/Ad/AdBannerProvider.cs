// Stand-in for the ad network SDK's banner provider: only bound, shows nothing.
using Acme.Advertising.Interfaces;

namespace Acme.Ad
{
    public class AdBannerProvider : IBannerProvider
    {
    }
}
