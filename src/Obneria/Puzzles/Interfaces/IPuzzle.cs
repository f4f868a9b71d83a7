// ReSharper disable once CheckNamespace
namespace Obneria.Puzzles.Interfaces
{
	/// <summary>
	/// A puzzle that can be reset and linked to a lock trigger.
	/// </summary>
	public interface IPuzzle
	{
		void ResetPuzzle();
		void SetLock(LockTrigger trigger);
	}
}
