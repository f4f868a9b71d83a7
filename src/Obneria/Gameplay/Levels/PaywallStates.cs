/*
 * Names the paywall states of a level: none, closed, paid and ready.
 */
namespace Obneria.Gameplay.Levels
{
	public enum PaywallStates
	{
		None,
		Close,
		Paid,
		Ready
	}
}
