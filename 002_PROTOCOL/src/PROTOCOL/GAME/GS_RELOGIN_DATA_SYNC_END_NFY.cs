/*
 * Has no fields, so the message type alone is its whole content.
 */
namespace PROTOCOL.GAME
{
	public class GS_RELOGIN_DATA_SYNC_END_NFY
	{
	}
}
