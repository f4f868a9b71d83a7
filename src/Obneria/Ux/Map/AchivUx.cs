/*
 * Controller for the achievements window, where each quest group becomes one row showing its
 * current quest, its progress from statistics and whether a prize can be taken. The first Listen
 * builds the rows and has the view create them; later Listen calls rebuild them and ask the view
 * to update. Quest-finish signals, subscribed in the constructor, mark a row's prize as takeable.
 * Taking a prize marks the quest done, rebuilds the rows and fires the prize signal, and closing
 * returns to the map.
 */
using Extra.Acme;
using Extra.Acme.Gui.Interfaces;
using Extra.Acme.Gui.Signals;
using Extra.Acme.Gui.Controllers;
using Acme.Localization.Controllers;
using Acme.Quests;
using Acme.Quests.Enums;
using Acme.Quests.Models;
using Acme.Quests.Signals;
using Acme.Statistics;
using Plugins.Extensions.Zenject.Source.Usage;
using Obneria.Signals;
using Obneria.Ui.Map;
using System;
using System.Collections.Generic;

namespace Obneria.Ux.Map
{
    public class AchivUx : UxManager
    {
        private readonly QuestManager _questManager;
        private readonly QuestsDatabase _questsDatabase;
        private readonly LocalizationManager _localizationManager;
        private readonly StatisticsManager _statisticsManager;
        private readonly QuestFinish _questFinish;
        private readonly QuestDone _questDone;
        private readonly Transitions _transitions;
        private readonly AchivUI _view;
        private readonly QuestSignal.CloseAchiv _closeWindow;
        private readonly QuestSignal.GetPrizeForAchiv _getPrize;

        private List<AchivForDraw> _achivForDraws;

        public AchivUx(
            QuestManager questManager,
            QuestsDatabase questsDatabase,
            LocalizationManager localizationManager,
            StatisticsManager statisticsManager,
            QuestFinish questFinish,
            QuestDone questDone,
            Transitions transitions,
            AchivUI view,
            QuestSignal.CloseAchiv closeWindow, QuestSignal.GetPrizeForAchiv getPrize) : base(view)
        {
            _questManager = questManager;
            _questsDatabase = questsDatabase;
            _localizationManager = localizationManager;
            _statisticsManager = statisticsManager;
            _questFinish = questFinish;
            _questDone = questDone;
            _transitions = transitions;
            _view = view;
            _closeWindow = closeWindow;
            _getPrize = getPrize;

            // This is subscribed in the constructor rather than in Listen and is not removed by
            // Unlisten.
            _questFinish.Listen(OnFinishQuest);
        }

        public override void Listen()
        {
            _view.Listen(
                OnClose,
                OnTakePrize,
                _localizationManager.Get("Achiv", "TakePrize"),
                _localizationManager.Get("Achiv", "Complete"),
                _localizationManager.Get("Map", "Reward"));

            if (_achivForDraws == null)
                CreateAchivForDraw(_questManager.GetAll());
            else
                UpdateAchiv(_questManager.GetAll());

            _closeWindow.Listen(OnClose);
        }

        private void CreateAchivForDraw(List<QuestEntry> quests)
        {
            FillAchiv(quests);
            _view.CreateAchievments(_achivForDraws);
        }

        private void UpdateAchiv(List<QuestEntry> quests)
        {
            FillAchiv(quests);
            _view.UpdateAchivForDraw(_achivForDraws);
        }

        private void FillAchiv(List<QuestEntry> quests)
        {
            // Groups are visited from 0 upward, and the loop stops at the first number with no
            // quests, so groups 0, 1 and 3 yield only two rows.
            _achivForDraws = new List<AchivForDraw>();
            int group = 0;
            while (quests.Exists(x => x.Group == group))
            {
                var forDraw = new AchivForDraw();
                List<QuestEntry> groupQuests = quests.FindAll(x => x.Group == group);
                int i = 0;
                // i counts the leading Done quests in list order, and the first quest that is not
                // Done becomes the row.
                for (; i < groupQuests.Count && groupQuests[i].State == QuestState.Done; i++)
                {
                }

                if (i < groupQuests.Count)
                {
                    QuestEntry questEntry = groupQuests[i];
                    forDraw.Uid = questEntry.Uid;
                    forDraw.Name = _localizationManager.GetByKey(questEntry.Uid);
                    // Progress is the statistics total for the quest's first condition key, and
                    // EndValue is that condition's value from the database. E.g. states Done,
                    // Finished, then a third quest give CurrentLevel 1 with the prize takeable.
                    forDraw.Progress =
                        (int)_statisticsManager.GetEntry(questEntry.Conditions[0].Key)
                            .Total;
                    forDraw.EndValue = (int)_questsDatabase.Get(questEntry.Uid).Conditions[0].Value;
                    forDraw.CurrentLevel = i;
                    forDraw.IsCanTakePrize = questEntry.State == QuestState.Finished;
                }
                else
                {
                    // When every quest is Done, the row uses the group's third quest, so this path
                    // needs at least three quests. EndValue -1 and level 2 mark the group as
                    // complete.
                    i = 2;
                    QuestEntry questEntry = groupQuests[i];
                    forDraw.Uid = questEntry.Uid;
                    forDraw.Name = _localizationManager.GetByKey(questEntry.Uid);
                    forDraw.Progress =
                        (int)_statisticsManager.GetEntry(questEntry.Conditions[0].Key)
                            .Total;
                    forDraw.EndValue = -1;
                    forDraw.CurrentLevel = 2;
                    forDraw.IsCanTakePrize = false;
                }

                _achivForDraws.Add(forDraw);

                group++;
            }
        }

        private void OnFinishQuest(string questName)
        {
            D.Plain("ACHIEVE COMPLETE", questName).Blue.Log();

            // Only a row whose current quest has this uid is flagged; any other finished quest is
            // ignored.
            AchivForDraw forDraw = _achivForDraws.Find(x => x.Uid == questName);
            if (forDraw == null)
                return;
            forDraw.IsCanTakePrize = true;
        }

        private void OnTakePrize(string questUid)
        {
            D.Plain("ACHIEVE take prize", questUid).Blue.Log();
            AchivForDraw forDraw = _achivForDraws.Find(x => x.Uid == questUid);
            // CurrentLevel is capped at 2. UpdateAchiv below then replaces the whole list with
            // rows rebuilt from the quest manager.
            if(forDraw.CurrentLevel < 2)
                forDraw.CurrentLevel++;
            forDraw.IsCanTakePrize = false; 
            _questDone.Fire(questUid);
            _view.PlayTakeTeethSound();
            UpdateAchiv(_questManager.GetAll());
            _getPrize.Fire();
        }

        private void OnClose()
        {
            _transitions.Map.Fire();
        }

        public override void Unlisten()
        {
            // The close-signal handler added in Listen is removed here, pairing each Listen with
            // one removal.
            base.Unlisten();
            _view.Unlisten();
            _closeWindow.Unlisten(OnClose);
        }

        public class AchivForDraw
        {
            public string Uid;
            public string Name;
            public int Progress;
            /// <summary>
            /// Target value of the shown quest's condition, or -1 once every quest in the group is
            /// Done.
            /// </summary>
            public int EndValue;
            /// <summary>
            /// Count of Done quests ahead of the shown one, or 2 when all are Done.
            /// </summary>
            public int CurrentLevel = 0;
            public bool IsCanTakePrize;
        }

        public class Transitions
        {
            public readonly OpenSignal<MapUx> Map;

            [Inject]
            public Transitions(WindowManager window)
            {
                Map = window.Window<MapUx>();
            }
        }
    }
}
