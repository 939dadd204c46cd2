/// <summary>
/// Quest states in declared order, Upcoming (0) through Failed (5).
/// </summary>
public enum GPGQuestState
{
	Upcoming,
	Open,
	Accepted,
	Completed,
	Expired,
	Failed
}
