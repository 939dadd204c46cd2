/*
 * Carries one int Cnt and nothing else.
 */
namespace PROTOCOL.GAME
{
	public class GS_LOCAL_COMMUNITY_SEARCH_SCHOOL_ACK
	{
		public int Cnt;
	}
}
