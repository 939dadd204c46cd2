/*
 * Carries only an int room ID, and nothing else.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_STANDBY_REQ
	{
		public int i32RoomID;
	}
}
