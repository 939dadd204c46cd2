/*
 * Build ID, server frame and tech kind, all declared int.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_UNIT_UPGRADE_NFY
	{
		public int i32BuildID;
		public int i32SrvFrame;
		public int i32TechKind;
	}
}
