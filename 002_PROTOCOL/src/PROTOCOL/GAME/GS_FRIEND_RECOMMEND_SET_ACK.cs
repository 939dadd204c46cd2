/*
 * Returns result, byte status, friend name of declared length 21, friend ID and an int type.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_FRIEND_RECOMMEND_SET_ACK
	{
		public int Result;
		public byte Status;
		[Length(21)]
		public char[] FriendName;
		public long FriendID;
		public int Type;
	}
}
