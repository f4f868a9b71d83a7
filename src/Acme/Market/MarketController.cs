// Stand-in for the app-store billing: the store is never reached, so every purchase answers "not paid"
// with a NotInitialized error to the ListenOnBought callbacks, unless a test has made purchases pay.
using System;
using Acme.Merchant;

namespace Acme.Market
{
    public class MarketController
    {
        private static int _paidAmount;
        private readonly MerchantInventory _inventory;
        private Action<Goods, MarketError> _onBought;

        public MarketController(MerchantInventory inventory)
        {
            _inventory = inventory;
        }

        /// <summary>
        /// Tests only: later purchases pay and give this amount of the goods bought; 0 restores "not paid".
        /// </summary>
        public static void SetPaid(int amount)
        {
            _paidAmount = amount;
        }

        // Listening again with the same callback keeps one registration.
        public void ListenOnBought(Action<Goods, MarketError> onBought)
        {
            _onBought -= onBought;
            _onBought += onBought;
        }

        public void Buy(string productId)
        {
            var error = new MarketError { IsError = _paidAmount <= 0, ErrorType = _paidAmount > 0 ? MarketError.Types.None : MarketError.Types.NotInitialized };
            if (!error.IsError) _inventory.Give(productId, _paidAmount);
            if (_onBought != null) _onBought(_inventory.Find(productId), error);
        }
    }
}
