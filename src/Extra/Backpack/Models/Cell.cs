/*
 * Holds one inventory slot: a thing, its quantity and a selection flag. An empty slot has a null
 * thing. Put, Add and Remove adjust the quantity, and Remove or Reset clears the slot once it
 * reaches zero.
 */
using System;
using UnityEngine;

namespace Extra.Backpack.Models
{
    [Serializable]
    public class Cell
    {
        [SerializeField]
        private Item _thing;
        [SerializeField]
        private int _quantity;

        public bool Selected;

        public Item Thing
        {
            get { return _thing; }
        }

        public int Quantity
        {
            get { return _quantity; }
        }

        /// <summary>
        /// Overwrites the thing without checking what was there and adds to the existing quantity;
        /// StackContainer calls it only on empty cells.
        /// </summary>
        public void Put(Item item, int count = 1)
        {
            _thing = item;
            Add(count);
        }

        public bool Contains(ThingType thing)
        {
            // Matches by the item's Uid; empty cells never match.
            return _thing != null && _thing.Uid == thing;
        }

        public bool IsEmpty()
        {
            return _thing == null;
        }

        public void Add(int count = 1)
        {
            // Zero or negative counts throw instead of changing the quantity.
            if (count < 1) throw new Exception("Count can't be smaller than 1");
            _quantity += count;
        }

        public void Remove(int count)
        {
            // The sign of count is dropped, so Remove(-2) takes 2; reaching exactly zero empties
            // the cell.
            count = Mathf.Abs(count);

            _quantity -= count;

            if (_quantity == 0)
            {
                Reset();
            }
            else if (_quantity < 0)
            {
                throw new Exception($"Not enough of items{Quantity}/{count}");
            }
        }

        public void Reset()
        {
            _thing = null;
            _quantity = 0;
            Selected = false;
        }

        /// <summary>
        /// Exchanges thing and quantity with another cell and clears both selections.
        /// </summary>
        public void Swap(Cell other)
        {
            var thing = other._thing;
            var quantity = other._quantity;

            other._thing = _thing;
            other._quantity = _quantity;

            _thing = thing;
            _quantity = quantity;

            Selected = false;
            other.Selected = false;
        }
    }
}
