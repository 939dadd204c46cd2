/*
 * Holds only NearUserCnt; the class carries no user entries.
 */
namespace PROTOCOL.GAME
{
	public class GS_GPS_NEAR_USERLIST_ACK
	{
		public int NearUserCnt;
	}
}
