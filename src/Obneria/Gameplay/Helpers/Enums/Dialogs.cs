/*
 * Names every dialog the game can open: the menu plus each lock and puzzle screen, including
 * numbered variants of some locks.
 */
namespace Obneria.Gameplay.Helpers.Enums
{
	public enum Dialogs
	{
		Codelock,
		CodelockOther,
		CompassLock,
		WiresLock,
		RingLock,
		DoorLock,
		CurbstoneLock,
		BarleyBreakLock,
		BarleyBreakLock2,
		CellsLock,
		RotaryBoxes,
		LabyrinthLock,
		PlumberLock,
		BlocksLock,
		TwoRingsLock,
		TwoRingsLock2,
		MatchLock,
		MathLock,
		ConnectionLock,
		DominoLock,
		MovedCells,
		BarleyBreakWithRotate,
		Menu,
		TwoRingsLock3
	}
}
