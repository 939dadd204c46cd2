/*
 * Carries one long, LeaveUID, and nothing else.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_LEAVEROOM_NFY
	{
		public long LeaveUID;
	}
}
