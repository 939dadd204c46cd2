/*
 * Pairs a room ID with a kill count, both int.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_KILLCOUNT_NFY
	{
		public int RoomID;
		public int KillCnt;
	}
}
