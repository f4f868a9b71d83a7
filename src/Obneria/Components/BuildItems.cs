/*
 * Answers questions about the cells of a CellContainer whose thing is used for building. Every
 * count is per cell, not per quantity held.
 */
using System;
using Extra.Backpack.Controllers;

namespace Obneria.Components
{
    public class BuildItems
    {
        private readonly CellContainer _container;

        public BuildItems(CellContainer container)
        {
            _container = container;
        }

        public bool IsBuildItem()
        {
            // Each build cell adds one and each other occupied cell subtracts one. 3 build cells
            // and 1 other give 2, which is true; 2 and 1 give 1, which is false.
            int amount = 0;

            foreach (var cell in _container.Container.Cells)
            {
                if (cell.Thing != null && cell.Thing.Use == Extra.Backpack.Enums.ThingUse.Build)
                {
                    amount++;
                }

                if (cell.Thing != null && cell.Thing.Use != Extra.Backpack.Enums.ThingUse.Build)
                {
                    amount--;
                }
            }
            return amount > 1;
        }

        public bool IsComponentsSelected()
        {
            int amount = 0;

            foreach (var cell in _container.Container.Cells)
            {
                if (cell.Thing != null && cell.Thing.Use == Extra.Backpack.Enums.ThingUse.Build &&
                    cell.Selected)
                {
                    amount++;
                }
            }

            // It takes at least two selected build cells.
            return amount > 1;
        }

        public string GetNameForBuild()
        {
            foreach (var cell in _container.Container.Cells)
            {
                if (cell.Thing != null && cell.Thing.Use == Extra.Backpack.Enums.ThingUse.Build )
                {
                    // The first build cell found decides the name; String.Empty is returned when
                    // there is none.
                    return cell.Thing.ItemForBuild;
                }
            }

            return String.Empty;
        }

        public void RemoveBuildItems()
        {
            foreach (var cell in _container.Container.Cells)
            {
                if (cell.Thing != null && cell.Thing.Use == Extra.Backpack.Enums.ThingUse.Build)
                {
                    // One unit is removed from each build cell.
                    cell.Remove(1);
                }
            }
        }

        public int AmountBuildItems()
        {
            int amount = 0;

            foreach (var cell in _container.Container.Cells)
            {
                if (cell.Thing != null && cell.Thing.Use == Extra.Backpack.Enums.ThingUse.Build)
                {
                    amount++;
                }
            }

            return amount;
        }
    }
}
