/*
 * Carries only i32TotalCount, a single int count.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_TOP_GRADE_ACK
	{
		public int i32TotalCount;
	}
}
