/*
 * Feeds a guild news list packet, a head followed by three member records, to its receive handler.
 * It then checks the manager's per-member and total counts and how delete answers use up the day's
 * rewards.
 */
using System.IO;
using PROTOCOL;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using Xunit;

public class GuildNewsTests
{
	[Fact]
	public void TheNewsListCountsEachMembersNewsAndOnlyAClaimThatWentThroughUsesADaysReward()
	{
		GS_NEWGUILD_NEWS_LIST_GET_ACK head = new GS_NEWGUILD_NEWS_LIST_GET_ACK();
		head.reward_baseTime = (int)PublicMethod.time();
		head.reward_count = 1;
		head.reward_max = 3;
		head.num = 3;
		MemoryStream stream = new MemoryStream();
		PacketSerializationTests.Write(stream, head);
		foreach (long target in new long[] { 11L, 12L, 11L })
		{
			NEWGUILD_MEMBER_NEWS_LIST_INFO info = new NEWGUILD_MEMBER_NEWS_LIST_INFO();
			info.targetID = target;
			PacketSerializationTests.Write(stream, info);
		}

		NrReceiveGame.GS_NEWGUILD_NEWS_LIST_GET_ACK(new NkDeserializePacket(stream.ToArray(), 0));
		NewGuildNewsManager manager = NrTSingleton<NewGuildNewsManager>.Instance;
		// Targets 11, 12 and 11 give member 11 two items and three in all, and 1 of 3 rewards used
		// leaves 2.
		Assert.Equal(2, manager.GetNewsNum(11L));
		Assert.Equal(3, manager.GetNewsNum());
		Assert.Equal(2, manager.GetRemainedRewardCount());

		GS_NEWGUILD_MEMBER_NEWS_DEL_ACK failed = new GS_NEWGUILD_MEMBER_NEWS_DEL_ACK();
		failed.result = 1;
		Assert.False(manager.OnNewsRemoved(failed));
		// A result of 1 is a failed delete and keeps the reward, while the default result of 0
		// goes through and uses one.
		Assert.True(manager.OnNewsRemoved(new GS_NEWGUILD_MEMBER_NEWS_DEL_ACK()));
		Assert.Equal(1, manager.GetRemainedRewardCount());
	}
}
