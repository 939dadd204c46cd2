/*
 * Carries one int RoomID, zero when unset.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_BOSS_GAMESTART_REQ
	{
		public int RoomID;
	}
}
