/*
 * Sends a command: short cell position, kind, skill, type, level, two byte fields for prisoners
 * and lacking resources, and a cash cost.
 */
namespace PROTOCOL.GAME
{
	public class GS_COMMAND_REQ
	{
		public short Cell_X;
		public short Cell_Y;
		public int Kind;
		public int SkillKind;
		public GameDef.eCOMMAND_TYPE CommandType;
		public int Level;
		public byte UserPrisonerCnt;
		public byte IsLackResource;
		public int CostCash;
	}
}
