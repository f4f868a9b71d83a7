// ReSharper disable once CheckNamespace
namespace Obneria.Puzzles.Interfaces
{
	/// <summary>
	/// Marks the signals that report quest events.
	/// </summary>
	public interface IQuestSignal
	{
	}
}
