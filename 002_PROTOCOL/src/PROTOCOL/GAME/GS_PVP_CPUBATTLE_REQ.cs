/*
 * Two ints, i32Type and i32RoomID, both zero when unset.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_CPUBATTLE_REQ
	{
		public int i32Type;
		public int i32RoomID;
	}
}
