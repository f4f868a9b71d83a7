// Namespaces imported by the game's files without any type used from them.
namespace Extra.Acme.MobilePlatform.FullscreenMonitor { }
namespace Extra.Cola.Abstract { }
namespace Ui.CommonObjects { }
namespace Ui.Menu { }
