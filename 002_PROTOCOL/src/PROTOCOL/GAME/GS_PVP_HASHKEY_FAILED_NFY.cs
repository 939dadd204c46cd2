/*
 * Names the failing UID and the server frame at which it failed.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_HASHKEY_FAILED_NFY
	{
		public long failed_uid;
		public int serverframe;
	}
}
