using System;
using System.Collections.Generic;
using Acme.DataService.Interfaces;
using Acme.Statistics.Models;
using Acme.Statistics.Signals;

namespace Acme.Statistics
{
    /// <summary>
    /// Counts the statistics fired by Increment and Add, saves them, and fires Event on every
    /// change. Saved counts are loaded in the constructor, because QuestManager takes its
    /// baselines while it is built.
    /// </summary>
    public class StatisticsManager
    {
        private const string StatisticsEntry = "Statistics";

        private readonly StatisticsEvent _onChange;
        private readonly IDataService _service;
        private readonly StatisticsJson _statistics;

        public StatisticsManager(StatisticsIncrement increment, StatisticsAdd add, StatisticsEvent onChange, IDataService service)
        {
            _onChange = onChange;
            _service = service;
            _statistics = _service.Has(StatisticsEntry)
                ? _service.GetObject<StatisticsJson>(StatisticsEntry)
                : new StatisticsJson();

            increment.Listen(OnIncrement);
            add.Listen(OnAdd);
        }

        /// <summary>
        /// Never null: a key never counted gives an entry with a Total of 0.
        /// </summary>
        public Entry GetEntry(string key)
        {
            return _statistics.Entries.Find(f => f.Key == key) ?? new Entry { Key = key };
        }

        /// <summary>
        /// The steps of an achievement group share one key, and QuestManager unlistens it once
        /// the first step is finished, so events fire for every key whether listened or not.
        /// </summary>
        public void Listen(string key)
        {
        }

        public void Unlisten(string key)
        {
        }

        private void OnIncrement(string key)
        {
            OnAdd(key, 1);
        }

        private void OnAdd(string key, double amount)
        {
            var entry = _statistics.Entries.Find(f => f.Key == key);

            if (entry == null)
            {
                entry = new Entry { Key = key };
                _statistics.Entries.Add(entry);
            }

            entry.Total += amount;

            _service.SetObject(StatisticsEntry, _statistics);
            _service.Save();

            _onChange.Fire(key, entry);
        }

        [Serializable]
        private class StatisticsJson
        {
            public List<Entry> Entries = new List<Entry>();
        }
    }
}
