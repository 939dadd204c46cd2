/*
 * Single-target form: room, unit, selected unit, float X and Y, and a client frame.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_GENERAL_TARGETING_REQ
	{
		public int i32RoomID;
		public int i32UnitID;
		public int i32SelUnitID;
		public float x;
		public float y;
		public int i32SoloClientFrame;
	}
}
