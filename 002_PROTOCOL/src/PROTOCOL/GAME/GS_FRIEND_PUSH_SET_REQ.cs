/*
 * Carries one byte type and no other field.
 */
namespace PROTOCOL.GAME
{
	public class GS_FRIEND_PUSH_SET_REQ
	{
		public byte type;
	}
}
