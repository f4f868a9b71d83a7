/*
 * Names the four states a level moves through, from closed to completed.
 */
namespace Obneria.Gameplay.Levels
{
	public enum LevelStates
	{
		Close,
		ReadyToPlay,
		Current,
		Completed
	}
}
