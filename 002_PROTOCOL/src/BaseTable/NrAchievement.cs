namespace BaseTable
{
	/// <summary>
	/// One achievement of the store build named by its package: the same columns as a leaderboard row.
	/// </summary>
	public class NrAchievement : NrLeaderboard
	{
	}
}
