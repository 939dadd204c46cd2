/*
 * Returns the outcome of a command typed by GameDef.eCOMMAND_TYPE: completion time, kind, target
 * and work indices, skill, prisoner fields, iron, rice, stone and tree, cash and a cell position
 * as ints.
 */
namespace PROTOCOL.GAME
{
	public class GS_COMMAND_ACK
	{
		public int Result;
		public GameDef.eCOMMAND_TYPE CommandType;
		public long CompleteTime;
		public int Kind;
		public long TARGETIDX;
		public int SkillKind;
		public int IsPrisoner;
		public long WORKIDX;
		public int Iron;
		public int Rice;
		public int Stone;
		public int Tree;
		public int Cash;
		public int PrisonerCnt;
		public int Cell_X;
		public int Cell_Y;
	}
}
