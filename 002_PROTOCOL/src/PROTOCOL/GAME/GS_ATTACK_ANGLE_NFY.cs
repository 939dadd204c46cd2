/*
 * Reports an attack angle for a building ID at a server frame.
 */
namespace PROTOCOL.GAME
{
	public class GS_ATTACK_ANGLE_NFY
	{
		public float fAngle;
		public int i32BuildID;
		public int i32SrvFrame;
	}
}
