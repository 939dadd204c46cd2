/*
 * Carries a chief UID, room ID, server and client frame numbers, then a group of hash fields: one
 * float, five ints and one long.
 */
namespace PROTOCOL.GAME
{
	public class CLIENT_GS_FRAME_SYNC_NFY
	{
		public long i64ChiefUID;
		public int i32RoomID;
		public int i32SrvFrame;
		public int i32ClientFrame;
		public float fHashPos;
		public int i32HashAmount;
		public int i32HashMsgcnt;
		public int i32HashRandNum;
		public int i32HashState;
		public int i32HashUsemap;
		public long i64HashValue;
	}
}
