/*
 * Map kind, battle type, reward type, current value and UI index.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_MAP_ACHIEVE_COMPLETE_REQ
	{
		public int i32UsemapKind;
		public byte byBattleType;
		public byte byRewardType;
		public int i32CurrValue;
		public int i32UIIndex;
	}
}
