/*
 * Holds a single long LastCommentID.
 */
namespace PROTOCOL.GAME
{
	public class GS_STORYCOMMENT_LASTCOMMENTID_GET_NFY
	{
		public long LastCommentID;
	}
}
