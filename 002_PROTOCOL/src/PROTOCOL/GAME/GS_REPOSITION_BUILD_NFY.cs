/*
 * An int IsLast flag, a long BIDX and int cell coordinates CELLX and CELLY.
 */
namespace PROTOCOL.GAME
{
	public class GS_REPOSITION_BUILD_NFY
	{
		public int IsLast;
		public long BIDX;
		public int CELLX;
		public int CELLY;
	}
}
