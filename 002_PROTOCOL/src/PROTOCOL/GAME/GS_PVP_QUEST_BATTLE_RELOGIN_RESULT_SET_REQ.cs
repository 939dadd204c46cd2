/*
 * Quest package, group and kind as byte, byte and short, a completion byte, rice and tree taken,
 * and building destroy rate.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_QUEST_BATTLE_RELOGIN_RESULT_SET_REQ
	{
		public byte QuestPackageKind;
		public byte QuestGroupKind;
		public short QuestKind;
		public byte Complete;
		public int TakeRice;
		public int TakeTree;
		public int BuildingDestroyRate;
	}
}
