// Stand-in for the ad network SDK: the contract of a full-screen ad provider (nothing of it is called).
namespace Acme.Advertising.Interfaces
{
    public interface IAdvertiseProvider
    {
    }
}
