/*
 * Holds battle_frame_ms and persyncframe, two ints with no other state.
 */
namespace PROTOCOL.GAME
{
	public class GS_INIT_SETTING_NFY
	{
		public int battle_frame_ms;
		public int persyncframe;
	}
}
