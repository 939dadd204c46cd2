/*
 * Describes one territory: guard time, current and next map IDs as shorts, four resource counts,
 * horses, prisoners, score and deposited resource.
 */
namespace PROTOCOL.COMMON
{
	public class TERRITORY_INFO
	{
		public long i64GuardTime;
		public short i16MapUniq;
		public int i32Rice;
		public int i32Tree;
		public int i32Stone;
		public int i32Iron;
		/// <summary>
		/// Declared byte, so this value can only range from 0 to 255.
		/// </summary>
		public byte i8TerritoryChange;
		public int HorseNum;
		public int isDestory;
		public int i32Score;
		public short i16NextMapUniq;
		public short i16Prisoner;
		public int deposit_resource;
	}
}
