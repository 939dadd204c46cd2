/*
 * Singleton cache for a story chat view. It holds four chat slots, a comment table keyed by
 * comment ID, an owner record for the chat whose comments are shown, and paging and flag values.
 * Initialize must run before ClearAll or any slot lookup, because the array starts with null
 * elements. Comment count updates touch both the matching slots and the owner record, while like
 * updates touch only the slots.
 */
using UnityEngine;
using System.Collections.Generic;

public class CStoryChat : NrTSingleton<CStoryChat>
{
	#region Field
	private int	page = 0;
	private bool isupdate = false;
	private byte tabtype = 0;
	private byte canlike = 0;				
	private long latelyCommentid = 0;					

	/// <summary>
	/// The array has exactly four slots, and FirstChatID and LastChatID read slot 0 and slot 3.
	/// </summary>
	CStoryChatInfo[]	StoryCharInfo	= new CStoryChatInfo[4];
	Dictionary<long, CStoryComment> StoryCommentInfo = new Dictionary<long, CStoryComment>();
	CStoryComment_OwnerInfo StoryCommentOwnerInfo = new CStoryComment_OwnerInfo();
	#endregion

	private CStoryChat()
	{ }

	#region GetSet Function
	public byte TabType 
	{		
		get { return tabtype; }
		set { tabtype = value; }
	}

	public void SetStoryCommentOwnerInfo(long ChatID, string NickName, string ChatMsg, long ChatTime, short LikeCount, short CommentCount, long LatelyCommentID, long LatelyCommentTime)
	{
		StoryCommentOwnerInfo.ChatID = ChatID;
		StoryCommentOwnerInfo.NickName = NickName;
		StoryCommentOwnerInfo.ChatMsg = ChatMsg;
		StoryCommentOwnerInfo.ChatTime = ChatTime;
		StoryCommentOwnerInfo.LikeCount = LikeCount;
		StoryCommentOwnerInfo.CommentCount = CommentCount;
		StoryCommentOwnerInfo.LatelyCommentID = LatelyCommentID;
		StoryCommentOwnerInfo.LatelyCommentTime = LatelyCommentTime;
	}
	

	public CStoryComment_OwnerInfo GetStoryCommentOwnerInfo()
	{
		return StoryCommentOwnerInfo;
	}

	public bool Initialize()
	{
		for ( int count = 0; count < 4; ++count )
			StoryCharInfo[count] = new CStoryChatInfo();

		// The entries added here are removed by the Clear that follows, so the table ends up
		// empty.
		for (int count = 0 ; count < 8 ; ++count)
			StoryCommentInfo[count] = new CStoryComment();

		StoryCommentInfo.Clear();

		ClearAll();

		return true;
	}

	public long LatelyCommentID
	{
		get { return latelyCommentid; }
		set { latelyCommentid = value; }
	}

	public byte CanLike
	{
		get { return canlike; }
		set { canlike = value; }
	}
	
	public int Page
	{
		get { return page; }
		set { page = value; }
	}

	public void ClearAll()
	{
		for ( int count = 0; count < 4; ++count )
			StoryCharInfo[count].Clear();

		ClearStoryComment();
	}

	public void ClearStoryComment()
	{
		StoryCommentInfo.Clear();
	}

	public bool IsUpdate
	{
		get { return isupdate; }
		set { isupdate = value; }
	}

	public long FirstChatID()
	{
		return StoryCharInfo[0].ChatID;
	}

	public long LastChatID()
	{
		return StoryCharInfo[3].ChatID;
	}

	/// <summary>
	/// Only the upper bound is checked, so a negative index throws. The slot on the singleton
	/// instance is replaced by reference.
	/// </summary>
	public void SetStoryChatInfo(CStoryChatInfo storyinfo, int ArrayIndex)
	{
		if (ArrayIndex >= 4)
			return;

		NrTSingleton<CStoryChat>.Instance.StoryCharInfo[ArrayIndex] = storyinfo;
	}

	public void DeleteComment(long CommentID)
	{
		if (StoryCommentInfo.ContainsKey(CommentID))
		{
			StoryCommentInfo.Remove(CommentID);
			NDebug.Log("StoryCommentInfo.Remove");
		}
		else
		{
			NDebug.Log("!StoryCommentInfo.ContainsKey(CommentID)");
		}
	}

	public CStoryChatInfo GetStoryChatInfo(int ArrayIndex)
	{
		if (ArrayIndex >= 4)
			return null;

		return NrTSingleton<CStoryChat>.Instance.StoryCharInfo[ArrayIndex];
	}

	/// <summary>
	/// Returns the first slot with that ID, or null if none matches.
	/// </summary>
	public CStoryChatInfo GetStoryChatInfo(long ChatID)
	{
		for (int i = 0; i < 4; ++i)
		{
			if (StoryCharInfo[i].ChatID == ChatID)
				return StoryCharInfo[i];
		}

		return null;
	}

	/// <summary>
	/// Every slot with a matching ID is incremented, and the owner count rises even when no slot
	/// matches. The counters are short, so past 32767 they wrap to negative under unchecked
	/// arithmetic.
	/// </summary>
	public void SetCommentCount(long ChatID)
	{
		for (int i = 0; i < 4; ++i)
		{
			if (StoryCharInfo[i].ChatID == ChatID)
				StoryCharInfo[i].CommentCount++;
		}

		StoryCommentOwnerInfo.CommentCount++;
	}

	public void SetLikeCount(long ChatID)
	{
		for (int i = 0; i < 4; ++i)
		{
			if (StoryCharInfo[i].ChatID == ChatID)
				StoryCharInfo[i].LikeCount++;
		}
	}

	public int GetCommentTotalCnt()
	{
		return StoryCommentInfo.Count;
	}

	/// <summary>
	/// Returns the largest comment ID, or 0 when the table is empty. For example, IDs 5, 12 and 9
	/// give 12.
	/// </summary>
	public long GetLatelyCommentID()
	{
		long latelyID = 0;

		foreach(CStoryComment commentInfo in StoryCommentInfo.Values)
		{
			if (latelyID < commentInfo.CommentID)
				latelyID = commentInfo.CommentID;
		}

		return latelyID;
	}

	/// <summary>
	/// A duplicate ID keeps the existing comment and only logs.
	/// </summary>
	public void SetStoryCommentInfo(CStoryComment commentinfo, long CommentID)
	{
		if (false == StoryCommentInfo.ContainsKey(CommentID))
		{
			StoryCommentInfo.Add(CommentID, commentinfo);
		}
		else
		{
			NDebug.Log("!StoryCommentInfo.ContainsKey");
		}
	}

	/// <summary>
	/// The live dictionary is returned, so callers see later changes and their own edits change the
	/// cache.
	/// </summary>
	public Dictionary<long, CStoryComment> GetStoryCommentList()
	{
		return StoryCommentInfo;
	}
	#endregion
}
