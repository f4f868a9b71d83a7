// Stand-in for the app-store billing's product catalogue: only bound, empty.
namespace Acme.Market
{
    public class DynamicProducts
    {
    }
}
