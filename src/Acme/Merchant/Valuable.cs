using System;

namespace Acme.Merchant
{
    /// <summary>
    /// An amount of one product, e.g. a room reward or a paywall price.
    /// </summary>
    [Serializable]
    public class Valuable
    {
        public string Product;
        public int Amount;
    }
}
