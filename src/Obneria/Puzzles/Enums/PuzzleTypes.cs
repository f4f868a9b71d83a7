/*
 * Names twenty-two puzzle controller kinds, with the suffixes 2 and 3 marking extra variants. The
 * order differs from the Dialogs enum (Dialogs has CodelockOther second), so values cannot be
 * matched between the two by number.
 */
namespace Obneria.Puzzles.Enums
{
	public enum PuzzleTypes
	{
		CodeLockController,
		CompassLockController,
		WiresLockController,
		RingLockController,
		DoorLockController,
		CurbstoneLockController,
		BarleyBreakLockController,	
		BarleyBreakLockController2,	
		CellsLockController,
		RotaryBoxesController,
		LabyrinthLockController,
		PlumberLockController,
		BlocksLockController,
		TwoRingsController,
		MatchLockController,
		MathLockController,
		ConnectionLockController,
		DominoController,
		MovedCellsController,
		TwoRings2Controller,
		BarleyBreakWithRotateController,
		TwoRings3Controller,
	}
}
