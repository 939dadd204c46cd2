/*
 * Returns a result with the friend name as a char array of declared length 21.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_FRIEND_NAME_RECOMMEND_SET_ACK
	{
		public int Result;
		[Length(21)]
		public char[] FriendName;
	}
}
