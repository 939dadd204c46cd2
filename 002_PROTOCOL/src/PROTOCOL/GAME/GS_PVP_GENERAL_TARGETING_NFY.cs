/*
 * One targeting order: selected unit, target unit, float X and Y, and a server frame.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_GENERAL_TARGETING_NFY
	{
		public int i32SelUnitID;
		public int i32SrvFrame;
		public int i32UnitID;
		public float x;
		public float y;
	}
}
