/*
 * Carries only an int room ID, and nothing else.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_PLUNDER_DROPOUT_REQ
	{
		public int i32RoomID;
	}
}
