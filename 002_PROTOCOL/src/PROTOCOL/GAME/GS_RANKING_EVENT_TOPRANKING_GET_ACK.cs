/*
 * Carries only an int count, i32Cnt, with no entries alongside.
 */
namespace PROTOCOL.GAME
{
	public class GS_RANKING_EVENT_TOPRANKING_GET_ACK
	{
		public int i32Cnt;
	}
}
