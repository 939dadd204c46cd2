/*
 * Holds two unit IDs and two float values, x and y.
 */
namespace PROTOCOL.GAME
{
	public class GENERAL_TARGET
	{
		public int i32UnitID;
		public int i32SelUnitID;
		public float x;
		public float y;
	}
}
