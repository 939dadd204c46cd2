/*
 * Room, build ID, tech kind and client frame, all declared int.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_UNIT_UPGRADE_REQ
	{
		public int i32RoomID;
		public int i32BuildID;
		public int i32TechKind;
		public int i32SoloClientFrame;
	}
}
