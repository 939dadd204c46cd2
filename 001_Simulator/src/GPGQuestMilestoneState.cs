/// <summary>
/// Milestone progress: not completed, completed but unclaimed, then claimed.
/// </summary>
public enum GPGQuestMilestoneState
{
	NotCompleted,
	CompletedNotClaimed,
	Claimed
}
