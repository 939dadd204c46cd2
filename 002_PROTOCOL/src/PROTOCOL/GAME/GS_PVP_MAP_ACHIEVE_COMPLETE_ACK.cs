/*
 * Result, exploit and cash amounts, plus battle type, map kind, reward type, completion flag and
 * UI index.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_MAP_ACHIEVE_COMPLETE_ACK
	{
		public int i32Result;
		public int i32Exploit;
		public int i32Cash;
		public byte byBattleType;
		public int i32UsemapKind;
		public byte byRewardType;
		public byte byIsComplete;
		public int i32UIIndex;
	}
}
