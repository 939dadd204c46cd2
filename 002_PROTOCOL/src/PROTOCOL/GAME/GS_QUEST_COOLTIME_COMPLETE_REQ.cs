/*
 * Quest package, group and kind, the same trio as GS_QUEST_COMPLETE_REQ.
 */
namespace PROTOCOL.GAME
{
	public class GS_QUEST_COOLTIME_COMPLETE_REQ
	{
		public byte QuestPackageKind;
		public byte QuestGroupKind;
		public short QuestKind;
	}
}
