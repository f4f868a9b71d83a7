// Stand-in for the app-store billing bridge (Unity IAP): only bound, never initialized.
namespace Acme.Market
{
    public class UnityIapProvider
    {
    }
}
