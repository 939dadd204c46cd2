/*
 * Two ints, page and page_size, both zero when unset.
 */
namespace PROTOCOL.GAME
{
	public class GS_PLUNDER_RESULT_GET_REQ
	{
		public int page;
		public int page_size;
	}
}
