/*
 * Pairs an int kind with an int level and nothing else.
 */
namespace PROTOCOL.GAME
{
	public class GS_DEBUG_CHECK_DAMDUCK_NFY
	{
		public int kind;
		public int level;
	}
}
