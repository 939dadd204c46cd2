/*
 * Returns only the disposable unit count as an int.
 */
namespace PROTOCOL.GAME
{
	public class GS_GM_DISPOSABLE_UNIT_SET_ACK
	{
		public int disposableUnitCnt;
	}
}
