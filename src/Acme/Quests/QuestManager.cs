/*
 * Tracks quest progress against statistics and persists it. At construction it restores saved
 * entries, then fires Awake for every quest in the database. Awake records each condition's
 * current statistic value as a baseline and subscribes to that statistic. Each statistics event
 * re-checks all entries; a quest whose every condition has gained at least its required amount
 * since its baseline gets Finish fired. Start, Finish and Done signals move an entry through its
 * states, and Done also grants rewards. The list is saved through IDataService on progress and on
 * Done.
 */
using Acme.Merchant;
using Acme.Quests.Enums;
using Acme.Quests.Models;
using Acme.Quests.Signals;
using Acme.Statistics;
using Acme.Statistics.Enums;
using Acme.Statistics.Models;
using Acme.Statistics.Signals;
using JetBrains.Annotations;

namespace Acme.Quests
{
    using System.Collections.Generic;
    using System.Linq;
    using DataService.Interfaces;

    public class QuestManager
    {
        /// <summary>
        /// Data-service key under which the whole quest list is stored as one QuestsJson object.
        /// </summary>
        private const string QuestProgressEntry = "Quests.Progress";

        /// <summary>
        /// Holds one entry per awakened or loaded quest; Has keeps uids unique, which Get's Single
        /// depends on.
        /// </summary>
        private readonly List<QuestEntry> _quests = new List<QuestEntry>();

        private readonly QuestsDatabase _db;
        private readonly StatisticsManager _statistic;
        private readonly StatisticsEvent _onProgress;
        private readonly MerchantInventory _merchantInventory;
        private readonly QuestSignals _signals;
        private readonly IDataService _service;

        public QuestManager(QuestsDatabase db, StatisticsManager statistic, StatisticsEvent onProgress, QuestSignals signals, IDataService service, MerchantInventory merchantInventory)
        {
            _db = db;
            _signals = signals;
            _service = service;
            _merchantInventory = merchantInventory;

            _statistic = statistic;
            _onProgress = onProgress;

            // Signal listeners are registered before Load and AwakeAll, so a quest with no
            // conditions that is awakened here already reaches the Finish handler.
            _onProgress.Listen(OnProgress);

            _signals.Awake.Listen(Awake);
            _signals.Start.Listen(Start);
            _signals.Finish.Listen(Finish);
            _signals.Done.Listen(Done);

            // Load runs first so that Awake's Has check skips quests restored from the save, and
            // their saved baselines are not overwritten.
            Load();
            AwakeAll();
        }

        public List<QuestEntry> Started => _quests;

        /// <summary>
        /// Ignores which statistic changed and re-checks every entry. A quest in any state other
        /// than Done can pass IsComplete, so an already Finished quest is reported again.
        /// </summary>
        private void OnProgress(string key, Entry entry)
        {
            D.Plain("OnProgress").Green.Log();
            var complete = new List<string>();

            foreach (var quest in _quests)
            {
                if (!IsComplete(quest))
                {
                    continue;
                }

                foreach (var condition in quest.Conditions)
                {
                    _statistic.Unlisten(condition.Key);
                }

                complete.Add(quest.Uid);
            }

            // Finish is fired only after the loop, so listeners do not run while _quests is being
            // enumerated.
            foreach (var uid in complete)
            {
                _signals.Finish.Fire(uid);
            }

            Save();
        }

        /// <summary>
        /// Returns false for Done entries, and true when the definition or a condition's baseline
        /// is missing. For example, with a baseline of 5, a current value of 12 and a required
        /// value of 10, the progress is 7, which is below 10, so the result is false.
        /// </summary>
        private bool IsComplete([NotNull] QuestEntry instance)
        {
            if (instance.State == QuestState.Done)
            {
                return false;
            }

            var quest = _db.Get(instance.Uid);

            if (quest == null)
            {
                return true;
            }
            
            foreach (var condition in quest.Conditions)
            {
                // SingleOrDefault throws if the entry holds the same condition key twice.
                var start = instance.Conditions.SingleOrDefault(f => f.Key == condition.Key);

                if (start == null)
                {
                    return true;
                }

                var stat = _statistic.GetEntry(condition.Key);
                // Measures progress as the gain since the baseline taken in Awake, not the
                // absolute statistic value.
                var progress = stat[condition.ValueKey] - start.Value;

                if (progress < condition.Value)
                {
                    return false;
                }
            }

            return true;
        }

        private void AwakeAll()
        {
            foreach (var quest in _db.GetAll())
            {
                _signals.Awake.Fire(quest.Uid);
            }
        }

        /// <summary>
        /// Creates the entry for a database quest unless one already exists.
        /// </summary>
        private void Awake(string uid)
        {
            if (Has(uid))
            {
                return;
            }

            var quest = _db.Get(uid);
            var entry = new QuestEntry(quest);

            for (var j = 0; j < quest.Conditions.Length; j++)
            {
                var condition = quest.Conditions[j];
                var stat = _statistic.GetEntry(condition.Key);
                
                // Conditions keyed on ValueKey.Finish keep the baseline of 0 from the
                // ConditionEntry constructor. Others take the current statistic value, or 0 when
                // the statistic has no entry yet.
                if (condition.ValueKey != ValueKey.Finish)
                {
                    if (stat != null)
                    {
                        entry.Conditions[j].Value = stat[condition.ValueKey];
                    }
                    else
                    {
                        entry.Conditions[j].Value = 0;
                    }
                }

                // Subscribes to the statistic so that _onProgress fires when it changes.
                _statistic.Listen(condition.Key);
            }

            _quests.Add(entry);

            _signals.Change.Fire(uid);

            // A quest without conditions is finished at once, after Change has announced it.
            if (quest.Conditions.Length == 0)
            {
                _signals.Finish.Fire(uid);
            }
        }

        private void Start(string uid)
        {
            Get(uid).State = QuestState.Start;

            _signals.Change.Fire(uid);
        }

        /// <summary>
        /// Only sets the state. Like Start and Done, it throws through Single when the uid was
        /// never awakened.
        /// </summary>
        private void Finish(string uid)
        {
            Get(uid).State = QuestState.Finished;
        }

        /// <summary>
        /// Rewards come from the database definition, so a uid without a definition would fail here
        /// after the state has already been set to Done.
        /// </summary>
        private void Done(string uid)
        {
            var entry = Get(uid);
            entry.State = QuestState.Done;
            
            var quest = _db.Get(uid);

            foreach (var reward in quest.Rewards)
            {
                _merchantInventory.Give(reward.Product, reward.Amount);
            }
            
            Save();

            _signals.Change.Fire(uid);
        }

        private bool Has(string uid)
        {
            return _quests.Any(f => f.Uid == uid);
        }

        /// <summary>
        /// Re-subscribes each saved condition key, because subscriptions are not persisted.
        /// </summary>
        private void Load()
        {
            if (_service.Has(QuestProgressEntry))
            {
                foreach (var quest in _service.GetObject<QuestsJson>(QuestProgressEntry).Quests)
                {
                    _quests.Add(new QuestEntry(quest));
                    foreach (var condition in quest.I)
                    {
                        _statistic.Listen(condition.K);
                    }
                }
            }
        }

        /// <summary>
        /// An empty list removes the stored key rather than saving an empty array.
        /// </summary>
        private void Save()
        {
            if (_quests.Count > 0)
            {
                _service.SetObject(QuestProgressEntry, new QuestsJson(_quests));
            }
            else
            {
                _service.Delete(QuestProgressEntry);
            }
        }

        /// <summary>
        /// Re-fires Finish for entries already in the Finished state, so listeners can react to
        /// them again.
        /// </summary>
        public void CheckFinished()
        {
            foreach (var quest in _quests)
            {
                if (quest.State == QuestState.Finished)
                {
                    _signals.Finish.Fire(quest.Uid);
                }
            }
        }

        /// <summary>
        /// Removes only the stored save; the in-memory list stays, and the next Save writes it
        /// back.
        /// </summary>
        public void Clear()
        {
            _service.Delete(QuestProgressEntry);
        }

        public QuestEntry Get(string uid)
        {
            return _quests.Single(x => x.Uid == uid);
        }

        public List<QuestEntry> GetAll()
        {
            return _quests;
        }

        public int CountFinishedQuests()
        {
            return _quests.Count(x => x.State == QuestState.Finished);
        }

        public int CountActiveQuests()
        {
            return _quests.Count(x => x.State == QuestState.Start);
        }
    }
}
