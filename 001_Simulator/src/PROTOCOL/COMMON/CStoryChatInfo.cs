using UnityEngine;

namespace PROTOCOL.COMMON
{
	public class STORYCHAT_INFO
	{
		public long						i64ChatID;															//	ChatID
		public char[]					szNickName = new char[21];											//	닉네임
		/// <summary>
		/// 201 chars hold a 200-character post plus the NULL; comments get only 51.
		/// </summary>
		public char[]					szChatMsg = new char[201];											//	채팅 내용
		public short					i16UserLevel;														//	레벨
		public long						i64ChatTime;														//	채팅시간
		public short					i16LikeCount;														//	Like 갯수
		public short					i16CommentCount;													//	코멘트 갯수
		public long						i64LatelyCommentID;													//	가장 최근 등록된 코멘트의 ID
		public long						i64LatelyCommentTime;												//	가장 최근 코멘트의 시간
	}

	public class STORYCOMMENT_INFO
	{
		public long						i64CommentID;														//	CommentID
		public char[]					szNickName = new char[21];											//	닉네임
		public char[]					szCommentMsg = new char[51];										//	커멘트 내용
		public short					i16UserLevel;														//	레벨
		public long						i64CommentTime;														//	채팅시간
	}
}
