/*
 * Creates container controllers while keeping one Container per settings Uid. Cell and Stack build
 * a new controller on every call, but controllers made with the same Uid wrap the same Container
 * and so share its cells and listeners.
 */
using System.Collections.Generic;
using Extra.Backpack.Controllers;
using Extra.Backpack.Models;

namespace Extra.Backpack.Controllers
{
    public class ContainersFactory
    {
        private readonly Items _database;
        private readonly Dictionary<string, Container> _containers = new Dictionary<string, Container>();

        public ContainersFactory(Items database)
        {
            _database = database;
        }
        
        public Container Container(Container.Settings settings)
        {
            // Settings passed later with an already known Uid are ignored, and the first Container
            // is returned.
            if (!_containers.ContainsKey(settings.Uid))
            {
                _containers[settings.Uid] = new Container(settings);
            }

            return _containers[settings.Uid];
        }
        
        public CellContainer Cell(Container.Settings settings)
        {
            return new CellContainer(Container(settings), _database);
        }
        
        public StackContainer Stack(Container.Settings settings)
        {
            return new StackContainer(Container(settings), _database);
        }
    }
}
