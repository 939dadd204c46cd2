/*
 * Reports battle progress: added rice, tree, stone and iron, score, destroy percent, a winner
 * byte, collect slots and remaining seconds.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_BATTLE_SYNC_NFY
	{
		public int AddRice;
		public int AddTree;
		public int AddStone;
		public int AddIron;
		public int UpdateScore;
		public int DestroyPercent;
		public byte IsWinner;
		/// <summary>
		/// Both collect arrays are preallocated to 10 zeroed entries, matching their declared
		/// length.
		/// </summary>
		[Length(10)]
		public long[] CollectBIDX = new long[10];
		[Length(10)]
		public int[] CollectLootCnt = new int[10];
		public int LastSec;
	}
}
