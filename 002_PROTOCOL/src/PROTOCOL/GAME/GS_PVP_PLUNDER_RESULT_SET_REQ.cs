/*
 * Holds a room's final battle report: map, winner, elapsed time, hash key, result type and frame,
 * followed by nine arrays allocated at five entries to match their Length(5).
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_PVP_PLUNDER_RESULT_SET_REQ
	{
		public int i32RoomID;
		public int i32PVPGroundMapID;
		public byte byWinnerTeam;
		public long i64EndTimeElapsed;
		/// <summary>
		/// Declared long here, while GS_PVP_PLUNDER_RESULT_HASHKEY_NFY carries its key as int.
		/// </summary>
		public long i64ResultHaskKey;
		public byte byResultType;
		public int i32FrameSync;
		[Length(5)]
		public long[] i64UIDs = new long[5];
		[Length(5)]
		public int[] i32UsersTeamID = new int[5];
		[Length(5)]
		public int[] i32UsersUnitKillCnt = new int[5];
		[Length(5)]
		public int[] i32UpdateLeaguePoint = new int[5];
		/// <summary>
		/// Allocating the array gives five empty slots; the constructor then places a NICKNAME in
		/// each.
		/// </summary>
		[Length(5)]
		public PROTOCOL.COMMON.NICKNAME[] NickName = new PROTOCOL.COMMON.NICKNAME[5];
		[Length(5)]
		public int[] ResultDestroyTID = new int[5];
		[Length(5)]
		public int[] ResultDestroyCnt = new int[5];
		[Length(5)]
		public int[] ResultLootUserID = new int[5];
		[Length(5)]
		public int[] ResultLootAmount = new int[5];

		/// <summary>
		/// Every slot holds a NICKNAME, since BattleViewer writes the names straight into the
		/// slots' character arrays.
		/// </summary>
		public GS_PVP_PLUNDER_RESULT_SET_REQ()
		{
			// Bounded by NickName.Length rather than a literal five, so every slot stays filled if
			// the array size changes.
			for (int i = 0; i < NickName.Length; i++)
			{
				NickName[i] = new PROTOCOL.COMMON.NICKNAME();
			}
		}
	}
}
