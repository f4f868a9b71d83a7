/*
 * Adds, counts, selects and removes things in the cells exposed by the ContainerManager base,
 * using the Items database for stacking rules. Put tops up existing stacks before claiming empty
 * cells, and the Remove overloads take from cells in index order. Every change that succeeds calls
 * Container.Fire so listeners refresh.
 */
using System;
using Extra.Backpack.Models;
using Plugins.Extensions.Zenject.Source.Usage;
using UnityEngine;


namespace Extra.Backpack.Controllers
{
    public class StackContainer : ContainerManager
    {
        [Inject]
        public StackContainer(Container container, Items database) : base(container, database)
        {
        }

        public bool Put(ThingType value, int count = 1)
        {
            // Item.None and counts below 1 are refused before any cell is touched.
            if (value.Is(Item.None) || count < 1) return false;

            var item = _database.Get(value);
            var stackSize = item.Parametres.StackSize;

            // Only stackable things merge into partly filled cells of the same kind; others go
            // straight to empty cells.
            if (item.Parametres.Stackable)
            {
                for (int i = 0, n = Container.Length; i < n; i++)
                {
                    var cell = Container.Cells[i];
                    if (cell.Quantity >= stackSize || !Container.Cells[i].Contains(value)) continue;
                    if (cell.Quantity + count <= stackSize)
                    {
                        cell.Add(count);
                        Container.Fire();
                        return true;
                    }
                    else
                    {
                        // The cell is filled to stackSize and the rest carries on. With stackSize
                        // 10, 7 held and count 5, the cell takes 3 and count becomes 2.
                        var remainder = stackSize - cell.Quantity;
                        cell.Add(remainder);
                        count -= remainder;
                    }
                }
            }

            // Each empty cell takes at most stackSize, even for non-stackable things. With count
            // 11 and stackSize 10, one empty cell gets 10 and the next gets 1.
            for (int i = 0, n = Container.Length; i < n; i++)
            {
                if (Container.Cells[i].IsEmpty())
                {
                    if (count > stackSize)
                    {
                        count -= stackSize;
                        D.Log("Count", stackSize, count, Container.Cells[i].Quantity);
                        Container.Cells[i].Put(item, stackSize);
                    }
                    else
                    {
                        Container.Cells[i].Put(item, count);
                        Container.Fire();
                        return true;
                    }
                }
            }

            // Reached when cells run out. Units already placed above stay placed, so false can
            // mean a partial insert.
            Container.Fire();
            return false;
        }

        public void Select(ThingType value)
        {
            D.Log("Select", "Thing:", value, "Selected:", Selected());

            bool found = false;

            // Every cell holding the kind becomes selected and all others are cleared.
            if (!value.Is(Item.None))
            {
                for (int i = 0, n = Container.Length; i < n; i++)
                {
                    if (Container.Cells[i].Contains(value))
                    {
                        Container.Cells[i].Selected = true;
                        found = true;
                    }
                    else
                    {
                        Container.Cells[i].Selected = false;
                    }
                }
            }

            // Item.None also lands here because found stays false, and the cells are then left as
            // they were.
            if (!found)
                throw new Exception($"No item of \"{value}\" kind in inventory!");

            Container.Fire();
        }

        /// <summary>
        /// Sums Quantity across every cell holding the kind; returns 0 for Item.None or when none
        /// is held.
        /// </summary>
        public int Count(ThingType value)
        {
            if (!value.Is(Item.None))
            {
                int result = 0;
                for (int i = 0, n = Container.Length; i < n; i++)
                {
                    if (Container.Cells[i].Contains(value))
                    {
                        result += Container.Cells[i].Quantity;
                    }
                }

                return result;
            }

            return 0;
        }

        /// <summary>
        /// Takes one unit from the first matching cell, then clears the selection.
        /// </summary>
        public bool Remove(ThingType value)
        {
            if (value.Is(Item.None)) return false;

            for (int i = 0, n = Container.Length; i < n; i++)
            {
                if (Container.Cells[i].Contains(value))
                {
                    Container.Cells[i].Remove(1);
                    Deselect();

                    Container.Fire();
                    return true;
                }
            }

            return false;
        }

        public bool Remove(ThingType value, int count)
        {
            // The total is checked first, so the loop below can always cover count from the
            // matching cells.
            if (value.Is(Item.None) || Count(value) < count) return false;
            for (int i = 0, n = Container.Length; i < n; i++)
            {
                var cell = Container.Cells[i];

                if (cell.Contains(value))
                {
                    var quantity = cell.Quantity;

                    if (quantity >= count)
                    {
                        cell.Remove(count);
                        Container.Fire();
                        return true;
                    }
                    // A smaller stack is emptied (Cell.Remove resets it at zero) and the shortfall
                    // moves to the next match. With stacks of 3 then 5 and count 6, the first cell
                    // empties and the second loses 3.
                    cell.Remove(quantity);
                    count -= quantity;
                }
            }

            // Only reached when no cell holds the kind.
            Deselect();
            Container.Fire();
            return true;
        }

        /// <summary>
        /// Empties every occupied cell and clears the selection, then notifies once.
        /// </summary>
        public void RemoveAll()
        {
            for (int i = 0, n = Container.Length; i < n; i++)
            {
                if (!Container.Cells[i].IsEmpty())
                    Container.Cells[i].Remove(Container.Cells[i].Quantity);

                Deselect();
            }

            Container.Fire();
        }
    }
}
