/// <summary>
/// Participant states; Unknown is -1, so NotInvited takes zero.
/// </summary>
public enum GPGTurnBasedParticipantStatus
{
	Unknown = -1,
	NotInvited,
	Invited,
	Joined,
	Declined,
	Left,
	Finished,
	Unresponsive
}
