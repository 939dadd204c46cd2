/*
 * Holds a server frame number and a unit id.
 */
namespace PROTOCOL.GAME
{
	public class GS_UNIT_CALL_NFY
	{
		public int SrvFrame;
		public int UnitID;
	}
}
