/*
 * Data record for the chat whose comments are being viewed. It holds the author, message, time,
 * counters and latest-comment ID and time, but no user level. CStoryChat keeps one instance,
 * overwrites every field through SetStoryCommentOwnerInfo and increments CommentCount in
 * SetCommentCount. There is no Clear, so values persist until they are overwritten.
 */
using UnityEngine;

public class CStoryComment_OwnerInfo
{
	#region Field

	private long chatid = 0;				
	private string nickname;				
	private string chatmsg;				
	private long chattime = 0;
	private short likecount = 0;
	private short commentcount = 0;
	private long latelycommentid = 0;
	private long latelycommenttime = 0;
	#endregion

	#region GetSet Function

	public long LatelyCommentTime
	{
		get { return latelycommenttime; }
		set { latelycommenttime = value; }
	}
	
	public long LatelyCommentID
	{
		get { return latelycommentid; }
		set { latelycommentid = value; }
	}

	public string ChatMsg
	{
		get { return chatmsg; }
		set { chatmsg = value; }
	}

	public string NickName
	{
		get { return nickname; }
		set { nickname = value; }
	}

	public long ChatID
	{
		get { return chatid; }
		set { chatid = value; }
	}
	
	public long ChatTime
	{
		get { return chattime; }
		set { chattime = value; }
	}
	
	public short LikeCount
	{
		get { return likecount; }
		set { likecount = value; }
	}

	public short CommentCount
	{
		get { return commentcount; }
		set { commentcount = value; }
	}
	
	#endregion
}
