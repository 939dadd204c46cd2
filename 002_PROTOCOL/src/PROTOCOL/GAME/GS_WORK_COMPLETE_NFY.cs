/*
 * Holds a GameDef.eCOMMAND_TYPE command, target index, kind, prisoner flag, index, level, total
 * exp and current cash.
 */
namespace PROTOCOL.GAME
{
	public class GS_WORK_COMPLETE_NFY
	{
		public GameDef.eCOMMAND_TYPE CommandType;
		public long Target_IDX;
		public int Kind;
		public int IsPrisoner;
		public int IDX;
		public int CurLevel;
		public int TotalExp;
		public int Cash_Cur;
	}
}
