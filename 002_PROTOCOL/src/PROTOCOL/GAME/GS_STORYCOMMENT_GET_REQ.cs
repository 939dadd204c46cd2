namespace PROTOCOL.GAME
{
	public class GS_STORYCOMMENT_GET_REQ
	{
		public int UID;
		public long ChatID;
		public long LastCommentID;
		public int LoadCount;
	}
}
