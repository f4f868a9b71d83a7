// The cloud save is not part of this build. MarketInstaller imports this namespace and binds the
// local MockDataService in its place.
namespace Acme.Cloud.DataService { }
