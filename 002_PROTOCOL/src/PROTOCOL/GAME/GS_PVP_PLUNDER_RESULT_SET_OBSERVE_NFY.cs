/*
 * Packet body with an int user info count and a byte winner team.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_PLUNDER_RESULT_SET_OBSERVE_NFY
	{
		public int i32UserInfoCnt;
		public byte byWinnerTeam;
	}
}
