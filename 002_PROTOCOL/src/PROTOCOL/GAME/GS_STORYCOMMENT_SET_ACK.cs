/*
 * Holds a single long CommentID.
 */
namespace PROTOCOL.GAME
{
	public class GS_STORYCOMMENT_SET_ACK
	{
		public long CommentID;
	}
}
