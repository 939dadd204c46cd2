/*
 * Holds a magic number, a float position, a server frame, and int target and unit ids.
 */
namespace PROTOCOL.GAME
{
	public class GS_USE_MAGIC_NFY
	{
		public int MagicNum;
		public float MagicPosX;
		public float MagicPosY;
		public int SrvFrame;
		public int TargetID;
		public int UnitID;
	}
}
