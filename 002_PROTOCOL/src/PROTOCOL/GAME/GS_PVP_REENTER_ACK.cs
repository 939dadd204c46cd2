/*
 * A room ID and a result code, both int.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_REENTER_ACK
	{
		public int Room_ID;
		public int Result;
	}
}
