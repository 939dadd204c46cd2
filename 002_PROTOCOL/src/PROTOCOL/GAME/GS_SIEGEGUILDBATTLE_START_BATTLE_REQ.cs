/*
 * Offense and defense UIDs, their nicknames as Length(21) char arrays, and an int frame number.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_SIEGEGUILDBATTLE_START_BATTLE_REQ
	{
		public long i64OffenserUID;
		public long i64DefenserUID;
		[Length(21)]
		public char[] OffenserNickName;
		[Length(21)]
		public char[] DefenserNickName;
		public int i32Frame;
	}
}
