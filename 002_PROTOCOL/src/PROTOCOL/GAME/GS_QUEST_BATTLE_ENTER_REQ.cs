/*
 * Quest package, group and kind, sized byte, byte and short.
 */
namespace PROTOCOL.GAME
{
	public class GS_QUEST_BATTLE_ENTER_REQ
	{
		public byte QuestPackageKind;
		public byte QuestGroupKind;
		public short QuestKind;
	}
}
