/*
 * Carries only i32TotalCount, a single int count.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_USEMAP_ACHIEVELIST_GET_NFY
	{
		public int i32TotalCount;
	}
}
