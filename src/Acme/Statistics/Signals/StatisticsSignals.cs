using Acme.Statistics.Models;
using Plugins.Extensions.Zenject.OptionalExtras.Signals;

namespace Acme.Statistics.Signals
{
    /// <summary>
    /// Increment adds 1 to the keyed statistic and Add adds an amount; Event reports the changed
    /// entry. Refresh is declared but nothing fires it.
    /// </summary>
    public class StatisticsIncrement : Signal<string, StatisticsIncrement> { }
    public class StatisticsAdd : Signal<string, double, StatisticsAdd> { }
    public class StatisticsEvent : Signal<string, Entry, StatisticsEvent> { }
    public class StatisticsRefresh : Signal<StatisticsRefresh> { }
}
