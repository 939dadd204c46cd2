/*
 * Plain data record for one story chat post. It holds the author, message, level, time, like and
 * comment counters, and the ID and time of the post's latest comment. The nickname and message
 * start null and become empty only after Clear. CStoryChat keeps four of these as slots and
 * increments their counters in place.
 */
using UnityEngine;

public class CStoryChatInfo
{
	#region Field
	private long chatid = 0;				
	private string szNickName;				
	private string szChatMsg;				
	private short userlevel = 0;
	private long chattime = 0;
	private short likecount = 0;
	private short commentcount = 0;	
	private long latelycommentid = 0;				
	private long latelycommenttime = 0;				

	#endregion

	#region GetSet Function

	public long ChatID
	{
		get { return chatid; }
		set { chatid = value; }
	}

	public string NickName
	{
		get { return szNickName; }
		set { szNickName = value; }
	}
	
	public string ChatMsg
	{
		get { return szChatMsg; }
		set { szChatMsg = value; }
	}

	public short UserLevel
	{
		get { return userlevel; }
		set { userlevel = value; }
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

	public long LatelyCommentID
	{
		get { return latelycommentid; }
		set { latelycommentid = value; }
	}
	
	public long LatelyCommentTime
	{
		get { return latelycommenttime; }
		set { latelycommenttime = value; }
	}



	#endregion
	
	#region Functions
	
	/// <summary>
	/// Resets every value so the slot reads as empty. A cleared ChatID is 0, so lookups for chat ID
	/// 0 will match it.
	/// </summary>
	public void Clear()
	{		
		ChatID = 0;				
		NickName = string.Empty;				
		ChatMsg = string.Empty;				
		UserLevel = 0;
		ChatTime = 0;
		LikeCount = 0;
		CommentCount = 0;
		LatelyCommentID = 0;				
		// Writes the field directly, which has the same effect as the property.
		latelycommenttime = 0;
	}
	#endregion
}
