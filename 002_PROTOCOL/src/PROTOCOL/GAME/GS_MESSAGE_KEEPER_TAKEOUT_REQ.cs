/*
 * An int type and a bool isWin, which is false by default.
 */
namespace PROTOCOL.GAME
{
	public class GS_MESSAGE_KEEPER_TAKEOUT_REQ
	{
		public int type;
		public bool isWin;
	}
}
