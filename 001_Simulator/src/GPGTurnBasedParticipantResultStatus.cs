/// <summary>
/// Per-participant match results, Win (0) through Disagreed (5).
/// </summary>
public enum GPGTurnBasedParticipantResultStatus
{
	Win,
	Loss,
	Tie,
	None,
	Disconnect,
	Disagreed
}
