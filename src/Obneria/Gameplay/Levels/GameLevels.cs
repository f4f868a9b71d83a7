/*
 * Keeps a state and a paywall entry for each of 150 levels, indexed by level number. A new
 * instance starts with every level closed except level 0, and AddLevelsForError100 widens arrays
 * that hold 100 entries to 150, keeping the first 100.
 */
namespace Obneria.Gameplay.Levels
{
    public class GameLevels
    {
        public LevelStates[] Levels;
        public Paywall[] Paywalls;

        public GameLevels()
        {
            Levels = new LevelStates[150];
            Paywalls = new Paywall[150];
            for (int i = 0; i < Levels.Length; i++)
            {
                Levels[i] = LevelStates.Close;
                Paywalls[i] = new Paywall();
            }

            Levels[0] = LevelStates.ReadyToPlay;
        }

        /// <summary>
        /// Expects Levels and Paywalls to hold at most 100 entries, because the copy loop runs over
        /// Levels.Length into 100-slot buffers; slots 100 to 149 come out closed with fresh
        /// paywalls.
        /// </summary>
        public void AddLevelsForError100()
        {
            LevelStates[] newLevels = new LevelStates[100];
            Paywall[] newPaywalls = new Paywall[100];
            for (int i = 0; i < Levels.Length; i++)
            {
                newLevels[i] = Levels[i];
                newPaywalls[i] = Paywalls[i];
            }

            Levels = new LevelStates[150];
            Paywalls = new Paywall[150];

            for (int i = 0; i < newLevels.Length; i++)
            {
                Levels[i] = newLevels[i];
                Paywalls[i] = newPaywalls[i];
            }

            for (int i = newLevels.Length; i < Levels.Length; i++)
            {
                Levels[i] = LevelStates.Close;
                Paywalls[i] = new Paywall();
            }
        }
    }
}
