/*
 * The caller's own rank and an entry count, both int.
 */
namespace PROTOCOL.GAME
{
	public class GS_RANKING_INFO_ACK
	{
		public int myrank;
		public int num;
	}
}
