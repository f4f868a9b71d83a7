namespace Acme.Statistics.Enums
{
	/// <summary>
	/// The value of a statistics entry a quest condition reads. QuestManager keeps a baseline of 0
	/// for Finish, so Finish compares the absolute count.
	/// </summary>
	public enum ValueKey
	{
		Total,
		Finish
	}
}
