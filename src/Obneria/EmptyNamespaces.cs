// Namespaces of the game's own that its files import without using anything from them.
namespace Obneria.AudioControllers.Signals { }
namespace Obneria.AudioControllers.SoundDatas { }
namespace Obneria.Session { }
namespace Obneria.Scripts.Data { }
namespace Obneria.Inventory.Actions { }
namespace Obneria.Ux.Map.Widgets { }
namespace Obneria.Puzzles.Widgets.Buttons { }
