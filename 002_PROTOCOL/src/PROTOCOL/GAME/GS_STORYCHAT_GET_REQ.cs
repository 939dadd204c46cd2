/*
 * Holds a user id, byte type, page and page size, first and last chat ids, and NextRequest.
 */
namespace PROTOCOL.GAME
{
	public class GS_STORYCHAT_GET_REQ
	{
		public long UID;
		public byte Type;
		public int Page;
		public int PageSize;
		public long FirstChatID;
		public long LastChatID;
		public int NextRequest;
	}
}
