/*
 * A contract for a quest condition with setup, teardown, relevance and completion checks.
 */
namespace Acme.Quests.Interfaces
{
	public interface ICondition
	{
		void Initialize();
		void Destroy();

		bool IsActual();
		bool IsComplete();
	}
}
