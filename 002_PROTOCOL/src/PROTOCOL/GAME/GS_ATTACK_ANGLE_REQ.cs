/*
 * Sends a room ID, building ID, float angle and solo client frame.
 */
namespace PROTOCOL.GAME
{
	public class GS_ATTACK_ANGLE_REQ
	{
		public int i32RoomID;
		public int i32BuildID;
		public float fAngle;
		public int i32SoloClientFrame;
	}
}
