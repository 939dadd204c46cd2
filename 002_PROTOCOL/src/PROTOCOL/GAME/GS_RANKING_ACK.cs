/*
 * An entry count and a page number, both int.
 */
namespace PROTOCOL.GAME
{
	public class GS_RANKING_ACK
	{
		public int num;
		public int page;
	}
}
