/*
 * Sends a long BIDX and a target cell as two shorts.
 */
namespace PROTOCOL.GAME
{
	public class GS_BUILD_MOVE_REQ
	{
		public long BIDX;
		public short Target_Cell_X;
		public short Target_Cell_Y;
	}
}
