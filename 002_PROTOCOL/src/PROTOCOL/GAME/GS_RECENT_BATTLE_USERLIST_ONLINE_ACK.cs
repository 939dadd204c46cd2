/*
 * A Length(10) NICKNAME array and a Length(10) int IsOnline array; both start null.
 */
using PROTOCOL.COMMON;
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_RECENT_BATTLE_USERLIST_ONLINE_ACK
	{
		[Length(10)]
		public NICKNAME[] NickName;
		[Length(10)]
		public int[] IsOnline;
	}
}
