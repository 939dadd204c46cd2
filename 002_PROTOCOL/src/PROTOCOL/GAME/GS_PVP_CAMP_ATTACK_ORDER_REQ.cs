/*
 * Three ints: the room ID, the client frame and the unit ID.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_CAMP_ATTACK_ORDER_REQ
	{
		public int i32RoomID;
		public int i32SoloClientFrame;
		public int i32UnitID;
	}
}
