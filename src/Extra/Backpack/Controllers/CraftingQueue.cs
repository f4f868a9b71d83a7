/*
 * Runs a per-frame crafting queue. Enqueue appends a recipe with a unit count, and each Tick times
 * the head entry against its recipe's Rate. It puts one result into the StackContainer per elapsed
 * period until the entry's amount runs out. Dequeue removes an entry, returns its ingredients for
 * units not yet made, and calls Pop to promote the next head. Pop and Tick share _time, _first and
 * _amount to report Progress and Total.
 */
using System;
using System.Collections.Generic;
using Extra.Backpack.Models;
using Plugins.Extensions.Zenject.Source.Usage;

namespace Extra.Backpack.Controllers
{
    public class CraftingQueue : ITickable
    {
        public class Product
        {
            /// <summary>
            /// 0 means the unit hasn't started; Tick stamps it on its first pass and returns.
            /// </summary>
            public long Timestamp;
            public int Amount;
            public readonly Recipe Recipe;
            public Product(Recipe recipe, int amount)
            {
                Recipe = recipe;
                Amount = amount;
            }
        }

        private long _time;
        /// <summary>
        /// _first is the time the head was promoted, and _amount is its unit count at that moment,
        /// which is the denominator for Total.
        /// </summary>
        private long _first = -1;
        private long _amount = -1;

        private readonly List<Product> _queue = new List<Product>();
        private readonly StackContainer _container;

        public CraftingQueue(StackContainer container)
        {
            _container = container;
        }

        public Product Current { get; private set; }

        public float Progress { get; private set; }

        public float Total { get; private set; }

        public int Length{get => _queue.Count;}

        public void Enqueue(Recipe recipe, int amount)
        {
            _queue.Add(new Product(recipe, amount));
        }

        public void Dequeue(int index = 0)
        {
            // An out-of-range index removes nothing but still re-reads the head through Pop.
            if (index < _queue.Count)
            {
                Product product = _queue[index];
                _queue.RemoveAt(index);
                // The refund is per remaining unit. An entry of 3 with two made has Amount 1, so
                // each ingredient comes back once; a finished entry (Amount 0) refunds nothing.
                foreach (Ingredient ingredient in product.Recipe.Ingredients)
                    _container.Put(ingredient.Thing, ingredient.Amount * product.Amount);
            }

            // Pop runs even when the removed entry wasn't the head, so it restarts _first and
            // Progress for whichever entry is now first.
            Pop();
        }

        private void Pop()
        {
            Current = _queue.Count > 0 ? _queue[0] : null;

            if (Current == null) return;

            _first = _time;
            // The zero guard keeps the Total division from dividing by zero.
            _amount = Current.Amount == 0 ? 1 : Current.Amount;
            Progress = 0;
        }

        public void Tick()
        {

            if (_queue.Count == 0) return;

            _time = GetTimestamp();

            if (Current == null)
            {
                Pop();
            }

            if (Current.Timestamp == 0)
            {
                Current.Timestamp = _time;
                return;
            }

            // Rate 50 is 500 ms (see GetTimestamp), and strictly more than that must pass before
            // one unit is output.
            if (_time - Current.Timestamp > Current.Recipe.Rate)
            {
                _container.Put(Current.Recipe.Result.Thing, Current.Recipe.Result.Amount);

                Current.Amount--;

                // Another unit restarts its timer from now; the last unit drops the entry via
                // Dequeue(0), which refunds nothing since Amount is 0.
                if (Current.Amount > 0) Current.Timestamp = _time;
                else Dequeue(0);
            }
            else
            {
                Progress = (_time - Current.Timestamp) / (float)(Current.Recipe.Rate);
                // Example: Rate 50, 4 units and 100 time units since _first give 100 / 200 = 0.5;
                // single-unit entries report 0.
                Total = _amount == 1 ? 0 : ((_time - _first) / (float)(Current.Recipe.Rate * _amount));
            }
        }


        public long GetTimestamp()
        {
            // ToFileTimeUtc counts 100 ns ticks, so dividing by 100000 gives steps of 10 ms.
            return DateTime.UtcNow.ToFileTimeUtc() / 100000;
        }
    }
}
