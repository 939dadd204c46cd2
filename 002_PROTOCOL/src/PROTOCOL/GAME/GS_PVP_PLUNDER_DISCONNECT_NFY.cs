/*
 * Pairs a UID with a frame sync number, the same layout as GS_PVP_PLUNDER_DROPOUT_NFY.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_PLUNDER_DISCONNECT_NFY
	{
		public long UID;
		public int i32FrameSync;
	}
}
