/*
 * Base for the controllers that operate on one Container, using the Items database to look up
 * things. It offers the queries and listener registration common to all of them, and subclasses
 * add the operations that change the container.
 */
using System;
using Extra.Backpack.Models;
using Obneria.Session;
using Plugins.Extensions.Zenject.Source.Usage;

namespace Extra.Backpack.Controllers
{
    public abstract class ContainerManager
    {
        public readonly Container Container;
        protected readonly Items _database;
        
        [Inject]
        protected ContainerManager(Container container, Items database)
        {
            Container = container;
            _database = database;
        }
        
        public Cell Selected()
        {
            return Container.Selected;
        }
        
        public bool Contains(ThingType value)
        {
            // The None thing is never reported as present; otherwise every cell is scanned until
            // one contains the value.
            if (value.Is(Extra.Backpack.Models.Item.None))
            {
                return false;
            }

            for (int i = 0, n = Container.Length; i < n; i++)
            {
                if (Container.Cells[i].Contains(value))
                {
                    return true;
                }
            }

            return false;
        }
        
        public void Clear()
        {
            Container.Clear();
        }
        
        /// <summary>
        /// Clears the flag on the currently selected cell, if there is one, without firing the
        /// container's listeners.
        /// </summary>
        public void Deselect()
        {
            var selected = Container.Selected;

            if (selected != null)
            {
                selected.Selected = false;
            }
        }

        public void Listen(Action callback)
        {
            Container.Listen(callback);
        }

        public void Unlisten(Action callback)
        {
            Container.Unlisten(callback);
        }
    }
}
