/*
 * Holds a solo client frame, a magic number, a float position, and short unit and target ids.
 */
namespace PROTOCOL.GAME
{
	public class GS_USE_MAGIC_REQ
	{
		public int i32SoloClientFrame;
		public short UnitID;
		public int MagicNum;
		public float MagicPosX;
		public float MagicPosY;
		public short TargetID;
	}
}
