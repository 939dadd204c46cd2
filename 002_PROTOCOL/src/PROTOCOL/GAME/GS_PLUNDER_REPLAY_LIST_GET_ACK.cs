/*
 * Carries one int iMaxCnt, zero when unset.
 */
namespace PROTOCOL.GAME
{
	public class GS_PLUNDER_REPLAY_LIST_GET_ACK
	{
		public int iMaxCnt;
	}
}
