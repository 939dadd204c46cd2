/*
 * Map ID, rice, quest package, group and kind, building and unit counts, result code and map hash
 * key.
 */
namespace PROTOCOL.GAME
{
	public class GS_QUEST_BATTLE_ENTER_ACK
	{
		public short MapUniq;
		public int Rice;
		public byte QuestGroupKind;
		public short QuestKind;
		public byte QuestPackageKind;
		public int BuildCnt;
		public int UnitCnt;
		public int Result;
		public int Maphashkey;
	}
}
