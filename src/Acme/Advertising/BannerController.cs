// Stand-in for the ad network SDK's banners: shows nothing.
namespace Acme.Advertising
{
    public class BannerController
    {
        public void Show()
        {
        }
    }
}
