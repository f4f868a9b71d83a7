// Stand-in for the ad network SDK: tells whether the player has bought "no ads".
namespace Acme.Advertising.Interfaces
{
    public interface INoAdsStatus
    {
        bool HasNoAds { get; }
    }
}
