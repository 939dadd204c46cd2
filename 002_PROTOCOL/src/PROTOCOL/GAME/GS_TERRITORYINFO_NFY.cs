/*
 * Holds map id, score, rice, tree, stone and iron, prisoners, guard time, destroy flag, horses,
 * deposit, change byte and daily play minutes.
 */
namespace PROTOCOL.GAME
{
	public class GS_TERRITORYINFO_NFY
	{
		public short MapUniq;
		public int Score;
		public int Rice;
		public int Tree;
		public int Stone;
		public int Iron;
		public short Prisoner;
		public int GuardTime;
		public int IsDestroy;
		public int HorseNum;
		public int deposit_resource;
		public byte i8TerritoryChange;
		public int DayPlayTimeMinute;
	}
}
