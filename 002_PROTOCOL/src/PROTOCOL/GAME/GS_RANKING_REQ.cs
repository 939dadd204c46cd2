/*
 * Carries only the int page number to fetch.
 */
namespace PROTOCOL.GAME
{
	public class GS_RANKING_REQ
	{
		public int page;
	}
}
