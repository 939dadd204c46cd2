/*
 * Names a quest with the same three fields as the pass request.
 */
namespace PROTOCOL.GAME
{
	public class GS_GM_QUEST_RESET_REQ
	{
		public byte QuestPackageKind;
		public byte QuestGroupKind;
		public short QuestKind;
	}
}
