/*
 * Carries one long FriendID and no other field.
 */
namespace PROTOCOL.GAME
{
	public class GS_FRIEND_DELETE_REQ
	{
		public long FriendID;
	}
}
