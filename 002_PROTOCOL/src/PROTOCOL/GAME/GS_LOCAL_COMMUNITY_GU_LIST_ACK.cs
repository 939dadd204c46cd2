/*
 * Carries one int Cnt, with no array fields beside it.
 */
namespace PROTOCOL.GAME
{
	public class GS_LOCAL_COMMUNITY_GU_LIST_ACK
	{
		public int Cnt;
	}
}
