/*
 * Returns a closed flag, a group kind and a num value, all ints.
 */
namespace PROTOCOL.GAME
{
	public class GS_BATTLEFIELD_RANKING_ACK
	{
		public int battlefield_closed;
		public int groupkind;
		public int num;
	}
}
