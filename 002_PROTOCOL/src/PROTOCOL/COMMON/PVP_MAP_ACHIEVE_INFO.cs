/*
 * Counts wins and plays for one map kind under a byte battle type.
 */
namespace PROTOCOL.COMMON
{
	public class PVP_MAP_ACHIEVE_INFO
	{
		public byte byBattleType;
		public int i32MapKind;
		public int i32WinCount;
		public int i32PlayCount;
	}
}
