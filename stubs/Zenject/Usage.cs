// Stand-in for Zenject 5 (vendored under Plugins.Extensions.Zenject): [Inject], the kernel interfaces and IFactory<T>.
using System;

namespace Plugins.Extensions.Zenject.Source.Usage
{
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Field | AttributeTargets.Method)]
    public class InjectAttribute : Attribute
    {
    }

    public interface IInitializable
    {
        void Initialize();
    }

    public interface ITickable
    {
        void Tick();
    }
}

namespace Plugins.Extensions.Zenject.Source.Factories
{
    public interface IFactory<TValue>
    {
        TValue Create();
    }
}
