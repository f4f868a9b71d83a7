// Stand-in for the ad network SDK: the contract of a banner provider (nothing of it is called).
namespace Acme.Advertising.Interfaces
{
    public interface IBannerProvider
    {
    }
}
