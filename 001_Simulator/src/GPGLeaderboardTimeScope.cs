/// <summary>
/// Leaderboard time scopes; Unknown is -1 and real scopes run 1 to 3.
/// </summary>
public enum GPGLeaderboardTimeScope
{
	Unknown = -1,
	Today = 1,
	ThisWeek = 2,
	AllTime = 3
}
