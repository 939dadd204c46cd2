/*
 * Holds a single int unit id.
 */
namespace PROTOCOL.GAME
{
	public class GS_UNIT_CALL_REQ
	{
		public int UnitID;
	}
}
