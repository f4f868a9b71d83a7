// Stand-in for the app-store billing's receipts and owned items: only bound, holds no purchases.
namespace Acme.Market
{
    public class DynamicPurchases
    {
    }
}
