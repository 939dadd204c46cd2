/*
 * Sends a friend UID with an int friend type.
 */
namespace PROTOCOL.GAME
{
	public class GS_FRIEND_RECOMMAND_INSERT_SET_REQ
	{
		public long FriendUID;
		public int FriendType;
	}
}
