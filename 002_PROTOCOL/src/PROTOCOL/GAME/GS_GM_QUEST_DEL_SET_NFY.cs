/*
 * Holds a byte type and a byte quest package kind.
 */
namespace PROTOCOL.GAME
{
	public class GS_GM_QUEST_DEL_SET_NFY
	{
		public byte Type;
		public byte QuestPackageKind;
	}
}
