/*
 * Quest package, group and kind plus a short map ID.
 */
namespace PROTOCOL.GAME
{
	public class GS_QUEST_BUILD_POS_INFO_REQ
	{
		public byte QuestPackageKind;
		public byte QuestGroupKind;
		public short QuestKind;
		public short MapUniq;
	}
}
