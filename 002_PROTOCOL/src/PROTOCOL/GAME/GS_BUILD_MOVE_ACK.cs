/*
 * Returns result, BIDX and target cells as ints, wider than the shorts in the move request.
 */
namespace PROTOCOL.GAME
{
	public class GS_BUILD_MOVE_ACK
	{
		public int Result;
		public long BIDX;
		public int Target_Cell_X;
		public int Target_Cell_Y;
	}
}
