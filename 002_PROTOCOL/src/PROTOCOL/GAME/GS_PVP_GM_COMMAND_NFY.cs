/*
 * Pairs a command index with a server frame number.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_GM_COMMAND_NFY
	{
		public int CommandIDX;
		public int i32SrvFrame;
	}
}
