/*
 * Holds a result, cell position, frame sync, kind, level, battle id and both UIDs, plus two
 * nickname char arrays each tagged Length(21).
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_SIEGGUILDBATTLE_UNIT_DEPLOY_ACK
	{
		public int Result;
		public long i64OffenserUID;
		public int Cell_X;
		public int Cell_Y;
		public int FrameSync;
		public int KIND;
		public int LEVEL;
		public long i64BattleID;
		public long i64DefenserUID;
		[Length(21)]
		public char[] OffenserNickName;
		[Length(21)]
		public char[] DefenserNickName;
	}
}
