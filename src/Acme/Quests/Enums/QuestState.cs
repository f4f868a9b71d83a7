/*
 * Lists the stages a quest passes through, from None to Done.
 */
namespace Acme.Quests.Enums
{
	public enum QuestState
	{
		None,
		Awake,
		Start,
		Finished,
		Done
	}
}
