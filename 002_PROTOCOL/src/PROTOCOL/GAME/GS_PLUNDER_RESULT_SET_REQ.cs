/*
 * Four resource gains, the destroy percent, win and annul bytes, the elapsed time, a frame sync
 * value, and arrays of collected loot, used generals and destroy and loot results.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_PLUNDER_RESULT_SET_REQ
	{
		public int AddRice;
		public int AddTree;
		public int AddStone;
		public int AddIron;
		public int DestroyPercent;
		public byte IsWinner;
		public float EndTimeElapsed;
		public long i64FrameSync;
		public byte byAnnul;
		/// <summary>
		/// Every array is allocated at its declared Length of 10 or 5, so a new instance starts
		/// with zero-filled arrays rather than nulls.
		/// </summary>
		[Length(10)]
		public long[] CollectBIDX = new long[10];
		[Length(10)]
		public int[] CollectLootCnt = new int[10];
		[Length(10)]
		public int[] UsedGeneralKind = new int[10];
		[Length(10)]
		public float[] UsedGeneralHP = new float[10];
		[Length(5)]
		public int[] ResultDestroyTID = new int[5];
		[Length(5)]
		public int[] ResultDestroyCnt = new int[5];
		[Length(5)]
		public int[] ResultLootUserID = new int[5];
		[Length(5)]
		public int[] ResultLootAmount = new int[5];
	}
}
