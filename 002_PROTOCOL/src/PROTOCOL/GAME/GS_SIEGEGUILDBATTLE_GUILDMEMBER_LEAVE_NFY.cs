/*
 * Carries one long, i64LeaveUID, and nothing else.
 */
namespace PROTOCOL.GAME
{
	public class GS_SIEGEGUILDBATTLE_GUILDMEMBER_LEAVE_NFY
	{
		public long i64LeaveUID;
	}
}
