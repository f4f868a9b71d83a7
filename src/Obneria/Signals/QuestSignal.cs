/*
 * Groups the signal types used for quests and reward panels. Each nested class derives from the
 * Zenject signal base with itself as the last type argument, and any type arguments before it give
 * the payload. Six of them are marked IQuestSignal; ClosePresent, CloseAchiv and GetPrizeForAchiv
 * are not.
 */
using Obneria.Puzzles.Interfaces;

namespace Obneria.Signals
{
    public class QuestSignal
    {
        public class LevelStart : Plugins.Extensions.Zenject.OptionalExtras.Signals.Signal<LevelStart>, IQuestSignal
        {
        }
        public class LevelEnd : Plugins.Extensions.Zenject.OptionalExtras.Signals.Signal<LevelEnd>, IQuestSignal
        {
        }
        
        /// <summary>
        /// Carries one string payload, as SetPassword and LockInitialization also do.
        /// </summary>
        public class OpenLock : Plugins.Extensions.Zenject.OptionalExtras.Signals.Signal<string, OpenLock>, IQuestSignal
        {
        }
        
        public class SetPassword : Plugins.Extensions.Zenject.OptionalExtras.Signals.Signal<string, SetPassword>, IQuestSignal
        {
        }
        
        public class LockInitialization : Plugins.Extensions.Zenject.OptionalExtras.Signals.Signal<string, LockInitialization>, IQuestSignal
        {
        }
        
        /// <summary>
        /// Carries the IPuzzle instance as its payload.
        /// </summary>
        public class GetLock : Plugins.Extensions.Zenject.OptionalExtras.Signals.Signal<IPuzzle, GetLock>, IQuestSignal
        {
        }

        public class ClosePresent : Plugins.Extensions.Zenject.OptionalExtras.Signals.Signal<ClosePresent>
        {
        }
        
        public class CloseAchiv : Plugins.Extensions.Zenject.OptionalExtras.Signals.Signal<CloseAchiv>
        {
        }

        public class GetPrizeForAchiv : Plugins.Extensions.Zenject.OptionalExtras.Signals.Signal<GetPrizeForAchiv>
        {
        }
    }
}
