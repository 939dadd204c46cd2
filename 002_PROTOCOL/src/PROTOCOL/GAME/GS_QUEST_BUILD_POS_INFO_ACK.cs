/*
 * A result code, map ID, quest identifiers widened to int, and a building count.
 */
namespace PROTOCOL.GAME
{
	public class GS_QUEST_BUILD_POS_INFO_ACK
	{
		public int Result;
		public short MapUniq;
		public int QuestGroupKind;
		public int QuestKind;
		public int QuestPackageKind;
		public int BuildCnt;
	}
}
