/*
 * Carries one long, i64PlunderID, and nothing else.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_GUILDBATTLE_RESULT_BATTLE_DETAIL_GET_REQ
	{
		public long i64PlunderID;
	}
}
