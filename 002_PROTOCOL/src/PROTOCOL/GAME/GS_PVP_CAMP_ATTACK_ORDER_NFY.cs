/*
 * Two ints: the server frame and the unit ID.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_CAMP_ATTACK_ORDER_NFY
	{
		public int i32SrvFrame;
		public int i32UnitID;
	}
}
