using System;
using System.Collections.Generic;
using Acme.DataService.Interfaces;

namespace Acme.Merchant
{
    /// <summary>
    /// The player's goods, loaded when built and saved after every change.
    /// </summary>
    public class MerchantInventory
    {
        private const string InventoryEntry = "Merchant.Inventory";

        private readonly IDataService _service;
        private readonly InventoryJson _inventory;

        public MerchantInventory(IDataService service)
        {
            _service = service;
            _inventory = _service.Has(InventoryEntry)
                ? _service.GetObject<InventoryJson>(InventoryEntry)
                : new InventoryJson();
        }

        /// <summary>
        /// Never null: an id not held yet is added with a count of 0.
        /// </summary>
        public Goods Find(string id)
        {
            var goods = _inventory.Goods.Find(f => f.Id == id);

            if (goods == null)
            {
                goods = new Goods { Id = id };
                _inventory.Goods.Add(goods);
            }

            return goods;
        }

        public int Count(string id)
        {
            return Find(id).Count;
        }

        public void Set(Goods goods, int count)
        {
            goods.Count = count;
            Save();
        }

        /// <summary>
        /// A negative amount takes goods away.
        /// </summary>
        public void Give(string id, int amount)
        {
            var goods = Find(id);
            Set(goods, goods.Count + amount);
        }

        private void Save()
        {
            _service.SetObject(InventoryEntry, _inventory);
            _service.Save();
        }

        [Serializable]
        private class InventoryJson
        {
            public List<Goods> Goods = new List<Goods>();
        }
    }
}
