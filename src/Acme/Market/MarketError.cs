// Stand-in for the app-store billing: the outcome of a purchase, shown to the player by its ErrorType.
namespace Acme.Market
{
    public class MarketError
    {
        public enum Types
        {
            None,
            NotInitialized
        }

        public bool IsError;
        public Types ErrorType;
    }
}
