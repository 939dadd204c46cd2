/*
 * Holds comment, chat and user ids, a level, a Length(21) nickname and Length(201) comment text.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_STORYCOMMENT_SET_REQ
	{
		public long CommentID;
		public long ChatID;
		public long UserID;
		public short UserLevel;
		[Length(21)]
		public char[] szNickName;
		[Length(201)]
		public char[] szCommentMsg;
	}
}
