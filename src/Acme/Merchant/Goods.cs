using System;

namespace Acme.Merchant
{
    /// <summary>
    /// One product the player holds and how many of it. The field names are the stored keys.
    /// </summary>
    [Serializable]
    public class Goods
    {
        public string Id;
        public int Count;
    }
}
