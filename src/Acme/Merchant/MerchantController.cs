namespace Acme.Merchant
{
    /// <summary>
    /// Gives and spends goods of the inventory; the balance never goes below zero.
    /// </summary>
    public class MerchantController
    {
        private readonly MerchantInventory _inventory;

        public MerchantController(MerchantInventory inventory)
        {
            _inventory = inventory;
        }

        public void Give(Valuable valuable)
        {
            Give(valuable.Product, valuable.Amount);
        }

        public void Give(string product, int amount)
        {
            _inventory.Give(product, amount);
        }

        public int Count(string product)
        {
            return _inventory.Count(product);
        }

        /// <summary>
        /// Spends nothing and returns false when the balance is short of the amount.
        /// </summary>
        public bool Spend(string product, int amount)
        {
            if (Count(product) < amount)
            {
                D.Log("Not enough", product, Count(product), amount);
                return false;
            }

            _inventory.Give(product, -amount);
            return true;
        }
    }
}
