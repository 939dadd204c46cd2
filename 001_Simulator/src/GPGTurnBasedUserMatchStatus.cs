/// <summary>
/// A user's standing in a turn-based match, Invited (0) to MatchCompleted (3).
/// </summary>
public enum GPGTurnBasedUserMatchStatus
{
	Invited,
	AwaitingTurn,
	YourTurn,
	MatchCompleted
}
