/*
 * String-keyed quest signals, each carrying a quest uid, bundled together for injection.
 */
using Plugins.Extensions.Zenject.OptionalExtras.Signals;

namespace Acme.Quests.Signals
{
    public class QuestAwake : Signal<string, QuestAwake> { }
    public class QuestStart : Signal<string, QuestStart> { }
    public class QuestFinish : Signal<string, QuestFinish> { }
    public class QuestDone : Signal<string, QuestDone> { }
    public class QuestChange : Signal<string, QuestChange> { }
    
    /// <summary>
    /// QuestManager listens to Awake, Start, Finish and Done to change entry state, and fires
    /// Change after awakening, starting and completing a quest.
    /// </summary>
    public class QuestSignals
    { 
        public readonly QuestAwake Awake;
        public readonly QuestStart Start;
        public readonly QuestFinish Finish;
        public readonly QuestDone Done;
        public readonly QuestChange Change;

        public QuestSignals(QuestAwake awake, QuestStart start, QuestFinish finish, QuestDone done, QuestChange change)
        {
            Awake = awake;
            Start = start;
            Finish = finish;
            Done = done;
            Change = change;
        }
    }
}
