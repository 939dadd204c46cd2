/*
 * Carries only i32TotalCount, a single int count.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_GUILDBATTLE_RESULT_LIST_GET_ACK
	{
		public int i32TotalCount;
	}
}
