/// <summary>
/// Turn-based match states numbered 0 to 5, AutoMatching through Deleted.
/// </summary>
public enum GPGTurnBasedMatchStatus
{
	AutoMatching,
	Active,
	Complete,
	Canceled,
	Expired,
	Deleted
}
