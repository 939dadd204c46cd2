/*
 * Holds user and chat ids, the last comment id and a load count.
 */
namespace PROTOCOL.GAME
{
	public class GS_STORYCOMMENT_GET_REQ
	{
		public long UID;
		public long ChatID;
		public long LastCommentID;
		public int LoadCount;
	}
}
