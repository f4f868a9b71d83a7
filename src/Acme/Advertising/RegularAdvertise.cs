// Stand-in for the ad network SDK's regular (unpaid) ads: only bound, nothing of it is called.
namespace Acme.Advertising
{
    public class RegularAdvertise
    {
    }
}
