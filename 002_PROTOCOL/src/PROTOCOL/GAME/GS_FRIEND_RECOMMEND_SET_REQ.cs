/*
 * Sends status, friend ID and a byte type; TYPE.TUTORIAL_APPLY equals 0.
 */
namespace PROTOCOL.GAME
{
	public class GS_FRIEND_RECOMMEND_SET_REQ
	{
		public int Status;
		public long FriendID;
		public byte Type;
		public enum TYPE
		{
			TUTORIAL_APPLY,
		}
	}
}
