using System.Collections.Generic;
using PROTOCOL;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;

/// <summary>
/// The guild members' unclaimed news counts and the day's news rewards. Claims are counted from
/// the reward base time; a day after it the count starts again from 0.
/// </summary>
public class NewGuildNewsManager : NrTSingleton<NewGuildNewsManager>
{
	const int DAY_SECONDS = 60 * 60 * 24;

	Dictionary<long, int> newsNums = new Dictionary<long, int>();

	int rewardBaseTime = 0;
	int rewardCount = 0;
	int rewardMax = 0;

	NewGuildNewsManager()
	{
	}

	/// <summary>
	/// The unclaimed news of every member together.
	/// </summary>
	public int GetNewsNum()
	{
		int total = 0;
		foreach (int num in newsNums.Values)
		{
			total += num;
		}
		return total;
	}

	public int GetNewsNum(long targetID)
	{
		int num;
		return newsNums.TryGetValue(targetID, out num) ? num : 0;
	}

	public int GetRewardBaseTime()
	{
		return rewardBaseTime;
	}

	public int GetRewardCount()
	{
		return rewardCount;
	}

	public int GetRemainedRewardCount()
	{
		return System.Math.Max(rewardMax - rewardCount, 0);
	}

	/// <summary>
	/// One member's news page came: its unread count replaces the one kept.
	/// </summary>
	public void OnReceived_targetNews(long targetID, int unreadNewsNum, NkDeserializePacket kDeserializePacket)
	{
		newsNums[targetID] = unreadNewsNum;
	}

	/// <summary>
	/// The whole list: the counts are made again from it, one per news item of a member.
	/// </summary>
	public void OnReceived_NewsLists(NkDeserializePacket kDeserializePacket)
	{
		GS_NEWGUILD_NEWS_LIST_GET_ACK packet = kDeserializePacket.GetPacket<GS_NEWGUILD_NEWS_LIST_GET_ACK>();

		rewardBaseTime = packet.reward_baseTime;
		rewardCount = packet.reward_count;
		rewardMax = packet.reward_max;

		newsNums.Clear();
		for (int i = 0; i < packet.num; ++i)
		{
			NEWGUILD_MEMBER_NEWS_LIST_INFO info = kDeserializePacket.GetPacket<NEWGUILD_MEMBER_NEWS_LIST_INFO>();
			newsNums[info.targetID] = GetNewsNum(info.targetID) + 1;
		}
	}

	/// <summary>
	/// A claim went through: one more of the day's rewards is used. True when the counts changed.
	/// </summary>
	public bool OnNewsRemoved(GS_NEWGUILD_MEMBER_NEWS_DEL_ACK ACK)
	{
		if (ACK.result != 0)
			return false;

		++rewardCount;
		return true;
	}

	/// <summary>
	/// Starts the day's reward count again once a day has passed since the base time.
	/// </summary>
	public void Update()
	{
		if (0 == rewardBaseTime)
			return;

		long now = PublicMethod.time();
		if (now - rewardBaseTime < DAY_SECONDS)
			return;

		rewardBaseTime += (int)((now - rewardBaseTime) / DAY_SECONDS) * DAY_SECONDS;
		rewardCount = 0;
	}
}
