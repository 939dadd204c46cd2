using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The guild jobs, from the main screen's guild button in the territory the login reaches, to the game
/// stand-in's guild (Riverguard: its master and, once joined, the player).
/// </summary>
[Collection( "Stages" )]
public class GuildJobTests : IClassFixture<SocialJobTests.Territory>, IDisposable
{
	/// <summary> Each test starts out of the guild (left at the game server too), on a new guild view. </summary>
	public void Dispose()
	{
		if ( NrTSingleton<NewGuildManager>.Instance.GetGuildID() != 0 )
		{
			PROTOCOL.SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_NEWGUILD_MEMBER_LEAVE_REQ, new PROTOCOL.GAME.GS_NEWGUILD_MEMBER_LEAVE_REQ() );
			SocialJobTests.Run( () => NrTSingleton<NewGuildManager>.Instance.GetGuildID() == 0 );
		}
		NrTSingleton<NewGuildManager>.Instance.Clear();
		UIFormManager.Instance.CloseUIForm( "Guild_MemberNews2" );
		UIFormManager.Instance.CloseUIForm( "Guild_New4" );
		UIFormManager.Instance.RemoveUIForm<GuildDlg>();
		UIFormManager.Instance.CloseUIForm( ChatDlg.UI_NAME );
	}

	static GuildDlg OpenGuild()
	{
		SocialJobTests.Press( SocialJobTests.Main, "Button_Guild" );
		return UIFormManager.Instance.FindUIForm<GuildDlg>( "Guild_New4" );
	}

	static Transform Child( UIForm form, params string[] path )
	{
		Transform found = form.UIObject.transform;
		foreach ( string name in path )
			found = NkUtil.GetChild( found, name );
		return found;
	}

	static string Text( UIForm form, params string[] path )
	{
		return Child( form, path ).GetComponent<UILabel>().text;
	}

	/// <summary> The yes of the question the game asks; the question's words. </summary>
	static string Yes()
	{
		MessageBoxDlg box = null;
		SocialJobTests.Run( () => ( box = UIFormManager.Instance.FindUIForm<MessageBoxDlg>( "CommonPanel_New" ) ) != null && box.Visible );
		string question = box.GetControl<UILabel>( "Label_Contents" ).text;
		box.GetControl<UIButton>( "Button_Yes" ).SendMessage( "OnClick" );
		return question;
	}

	/// <summary> The list's first guild, its More (the guild's details) and the join button there; the stand-in's master takes the player in at once. </summary>
	static GuildDlg Join()
	{
		GuildDlg guild = OpenGuild();
		SocialJobTests.Run( () => Text( guild, "GuildList01", "OtherGuild", "Label_Name" ) == "Riverguard" );
		Child( guild, "GuildList01", "OtherGuild", "Button_More" ).gameObject.SendMessage( "OnClick" );
		SocialJobTests.Run( () => Text( guild, "Label_bossName" ) == "neighbour" );
		Child( guild, "btn_enter" ).gameObject.SendMessage( "OnClick" );
		Assert.Equal( "Apply to join Riverguard?", Yes() );
		SocialJobTests.Run( () => NrTSingleton<NewGuildManager>.Instance.GetMemberCount() == 2 );
		return guild;
	}

	/// <summary> The guild button lists the stand-in's three guilds; the first one's More shows its details; each asks once. </summary>
	[Fact]
	public void AGuildIsListedAndItsMoreShowsItsDetails()
	{
		GuildDlg guild = null;
		Assert.Equal( 1, SocialJobTests.Sent( "GS_NEWGUILD_LIST_REQ", () => guild = OpenGuild() ) );
		SocialJobTests.Run( () => Text( guild, "GuildList01", "OtherGuild", "Label_Name" ) == "Riverguard" );
		Assert.Equal( "2", Text( guild, "GuildList01", "OtherGuild", "MemeberNum", "Label_Num" ) );
		Assert.False( Child( guild, "GuildList04" ).gameObject.activeSelf );

		Assert.Equal( 1, SocialJobTests.Sent( "GS_NEWGUILD_DETAILINFO_REQ", () => Child( guild, "GuildList01", "OtherGuild", "Button_More" ).gameObject.SendMessage( "OnClick" ) ) );
		SocialJobTests.Run( () => Text( guild, "Label_bossName" ) == "neighbour" );
		Assert.Equal( "2/30", Text( guild, "Label_guildMemberNum" ) );
		Assert.True( Child( guild, "btn_enter" ).gameObject.activeSelf );
	}

	/// <summary> The guild's join button and its question's yes: the player is in the guild, with its master; the join
	/// pressed again is refused with its message. </summary>
	[Fact]
	public void AGuildIsJoinedFromItsDetails()
	{
		GuildDlg guild = Join();
		Assert.Equal( 501L, NrTSingleton<NewGuildManager>.Instance.GetGuildID() );
		Assert.Equal( GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK.MEMBER_MASTER, NrTSingleton<NewGuildManager>.Instance.GetMemberInfoFromPersonID( 10002L ).GetRank() );

		Child( guild, "btn_enter" ).gameObject.SendMessage( "OnClick" );
		Yes();
		SocialJobTests.Run( () => SocialJobTests.SystemMessageLabel().text == "The request to join could not be sent." );
		Assert.Equal( 501L, NrTSingleton<NewGuildManager>.Instance.GetGuildID() );
	}

	/// <summary> Joined, the guild button again, and its members' tab: the master (his news first), then the player. </summary>
	static Transform Members( GuildDlg guild )
	{
		SocialJobTests.Press( guild, "Button_Close" );
		OpenGuild();
		SocialJobTests.Press( guild, "Checkbox_memberList" );
		ScrollGrid.CustomGrid grid = Child( guild, "GuildMemberListGrid" ).GetComponent<ScrollGrid.CustomGrid>();
		SocialJobTests.Run( () => grid._dataManager != null && grid._dataManager._TotalDataCount == 2 );
		return grid.transform;
	}

	/// <summary> Once in the guild, the guild button opens its members' tab (again on a third opening, which asks the
	/// guild's info once), and the player's own card leaves the guild. </summary>
	[Fact]
	public void TheMembersAreListedAndThePlayerLeavesTheGuild()
	{
		GuildDlg guild = Join();
		Members( guild );
		Transform members = null;
		Assert.Equal( 1, SocialJobTests.Sent( "GS_NEWGUILD_INFO_REQ", () => members = Members( guild ) ) );
		Transform mine = NkUtil.GetChild( NkUtil.GetChild( members, "GuildMemberList_New2_1" ), "MyInfo" );
		Assert.True( mine.gameObject.activeInHierarchy );

		NkUtil.GetChild( mine, "Btn_News" ).gameObject.SendMessage( "OnClick" );
		SocialJobTests.Press( UIFormManager.Instance.FindUIForm<GuildMemberNewsDlg>( "Guild_MemberNews2" ), "btn_out" );
		MessageBoxDlg box = UIFormManager.Instance.FindUIForm<MessageBoxDlg>( "CommonPanel_New" );
		Assert.Equal( "Guild", box.GetControl<UILabel>( "Label_Title" ).text );
		Assert.Equal( "Leave the guild?", box.GetControl<UILabel>( "Label_Contents" ).text );
		Yes();
		SocialJobTests.Run( () => NrTSingleton<NewGuildManager>.Instance.GetGuildID() == 0 );
		Assert.False( guild.Visible );
	}

	/// <summary> Once in the guild, the chat's guild tab lists the guild board's post. </summary>
	[Fact]
	public void TheGuildBoardsPostIsListedInTheChatsGuildTab()
	{
		Join();
		SocialJobTests.Press( SocialJobTests.Main, "Button_OpenChat" );
		ChatDlg chat = UIFormManager.Instance.FindUIForm<ChatDlg>( ChatDlg.UI_NAME );
		SocialJobTests.Press( chat, "Checkbox_ChatGuild" );
		ScrollGrid.CustomGrid grid = Child( chat, "GuildChatGrid" ).GetComponent<ScrollGrid.CustomGrid>();
		SocialJobTests.Run( () => grid._dataManager != null && grid._dataManager._TotalDataList.Exists( row => TKString.NEWString( ( (ChatManager.tChatInfo)row ).szMsg ) == "Meet at the river at dawn." ) );
	}

	/// <summary> The master's card in the members' tab shows his greeting and his news; the news's reward adds its rice. </summary>
	[Fact]
	public void TheMastersCardShowsHisNewsAndItsRewardIsClaimed()
	{
		Transform master = NkUtil.GetChild( NkUtil.GetChild( Members( Join() ), "GuildMemberList_New2_0" ), "OtherInfo" );
		NkUtil.GetChild( master, "Btn_News" ).gameObject.SendMessage( "OnClick" );
		GuildMemberNewsDlg card = UIFormManager.Instance.FindUIForm<GuildMemberNewsDlg>( "Guild_MemberNews2" );
		SocialJobTests.Run( () => Text( card, "Label_Greeting" ) == "Hold the ford, friends." );
		ScrollGrid.CustomGrid grid = Child( card, "Grid_NewsPanel" ).GetComponent<ScrollGrid.CustomGrid>();
		SocialJobTests.Run( () => grid._dataManager != null && grid._dataManager._TotalDataCount == 1 );
		Transform news = NkUtil.GetChild( grid.transform, "Guild_Newslist_0" );
		Assert.Equal( "neighbour took a castle and shares the spoils.", NkUtil.GetChild( news, "Label_News" ).GetComponent<UILabel>().text );
		int rice = NrTSingleton<CTerritory>.Instance.GetRice();

		NkUtil.GetChild( news, "Btn_Reward" ).gameObject.SendMessage( "OnClick" );
		SocialJobTests.Run( () => NrTSingleton<CTerritory>.Instance.GetRice() == rice + 100 );
	}
}
