/*
 * Index-addressed operations on a shared Container: putting, removing, swapping, merging,
 * selecting and deselecting cells. Each method first checks the index with Check and returns false
 * or does nothing when it is out of range. Every successful change is followed by Container.Fire,
 * so the listeners registered through ContainerManager.Listen are notified.
 */
using Extra.Backpack.Models;
using UnityEngine;
using Plugins.Extensions.Zenject.Source.Usage;

namespace Extra.Backpack.Controllers
{
    public class CellContainer : ContainerManager
    {
        [Inject]
        public CellContainer(Container container, Items database) : base(container, database)
        {
        }

        public bool Put(int index, ThingType thing, int count = 1)
        {
            // Rejects an out-of-range index, the None thing and a count below 1 before touching
            // any cell.
            if (!Check(index) || thing == Extra.Backpack.Models.Item.None || count < 1)
            {
                return false;
            }

            var cell = Container.Cells[index];

            if (cell.IsEmpty() || cell.Thing.Is(thing))
            {
                var item = _database.Get(thing);

                // A stackable item is added only if the whole count fits: with 8 in the cell, a
                // count of 3 and a stack size of 10, the total would be 11, so nothing is added
                // and the method returns false. A non-stackable item goes only into an empty cell,
                // and only one at a time.
                if (item.Parametres.Stackable)
                {
                    if (cell.Quantity + count <= item.Parametres.StackSize)
                    {
                        cell.Put(item, count);
                        Container.Fire();
                        return true;
                    }
                }
                else if (cell.IsEmpty() && count == 1)
                {
                    cell.Put(item, count);
                    Container.Fire();
                    return true;
                }
            }

            return false;
        }

        public bool Remove(int index, ThingType thing, int count = 1)
        {
            if (!Check(index) || thing == Extra.Backpack.Models.Item.None || count < 1)
            {
                return false;
            }

            var cell = Container.Cells[index];

            if (cell.IsEmpty() || !cell.Thing.Is(thing))
            {
                return false;
            }

            // The quantity is not checked here; what happens when the count exceeds the cell's
            // quantity depends on Cell.Remove.
            cell.Remove(count);
            Container.Fire();
            return true;
        }

        public bool Swap(int a, Cell other)
        {
            if (!Check(a))
            {
                return false;
            }

            // Swapping a cell with itself is refused, and no event is fired.
            if (Container.Cells[a] == other)
            {
                return false;
            }

            Container.Cells[a].Swap(other);
            Container.Fire();
            return true;
        }

        public bool SwapOrCombine(int a, Cell other)
        {
            if (!Check(a))
            {
                return false;
            }

            var cell = Container.Cells[a];

            if (cell == other)
            {
                return false;
            }

            // Merges only when both cells hold things, the incoming thing is stackable and both
            // have the same uid; every other case falls through to a plain swap, including when
            // either cell is empty.
            if (cell.Thing != null && other.Thing != null && other.Thing.Parametres.Stackable && other.Thing.Is(cell.Thing.Uid))
            {
                if (other.Quantity + cell.Quantity <= cell.Thing.Parametres.StackSize)
                {
                    cell.Add(other.Quantity);
                    other.Reset();
                }
                else
                {
                    // Moves as much as fits. With a stack size of 10, 7 in this cell and 6 in the
                    // other, 3 are moved, leaving 10 and 3. When this cell is already full,
                    // nothing moves, but the method still fires and returns true.
                    var value = Mathf.Min(other.Thing.Parametres.StackSize - cell.Quantity, other.Quantity);

                    if (value > 0)
                    {
                        cell.Add(value);
                        other.Remove(value);
                    }
                }

                Container.Fire();
                return true;
            }
            
            Container.Cells[a].Swap(other);
            Container.Fire();
            return true;
        }

        public void Select(int index)
        {
            if (Check(index))
            {
                Container.Cells[index].Selected = true;
                Container.Fire();
            }
        }
        /// <summary>
        /// Unlike Select, it fires even when the index is invalid.
        /// </summary>
        public void Deselect(int index)
        {
            if (Check(index))
            {
                Container.Cells[index].Selected = false;
            }
            Container.Fire();
        }

        private bool Check(int index)
        {
            // A valid index is from 0 to Container.Length minus 1.
            return index > -1 && index < Container.Length;
        }
    }
}
