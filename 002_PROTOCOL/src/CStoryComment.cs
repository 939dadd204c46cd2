/*
 * Plain data record for one comment on a chat: its ID, author nickname and level, text and time.
 * CStoryChat stores these keyed by CommentID and treats the largest ID as the latest comment.
 */
using UnityEngine;

public class CStoryComment
{
	#region Field
	private long commentid = 0;				
	private string nickname;				
	private string commentmsg;				
	private short userlevel = 0;
	private long commenttime = 0;
	#endregion

	#region GetSet Function

	public long CommentID
	{
		get { return commentid; }
		set { commentid = value; }
	}
	
	public string NickName
	{
		get { return nickname; }
		set { nickname = value; }
	}

	public string CommentMsg
	{
		get { return commentmsg; }
		set { commentmsg = value; }
	}

	public short UserLevel
	{
		get { return userlevel; }
		set { userlevel = value; }
	}

	public long CommentTime
	{
		get { return commenttime; }
		set { commenttime = value; }
	}

	#endregion
	
	#region Functions
	
	/// <summary>
	/// Resets the ID, level and time to zero and the strings to empty.
	/// </summary>
	public void Clear()
	{
        CommentID = 0;
        NickName = string.Empty;
        CommentMsg = string.Empty;				
		UserLevel = 0;
        CommentTime = 0;
	}
	#endregion
}
