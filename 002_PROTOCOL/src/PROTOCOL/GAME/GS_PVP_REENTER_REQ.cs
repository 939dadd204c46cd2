/*
 * A room ID and a sync frame number, both int.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_REENTER_REQ
	{
		public int Room_ID;
		public int SyncFrame;
	}
}
