using System;
using System.Collections.Generic;
using Teldetec.Framework.Stage;
using UnityEngine;
using Xunit;

/// <summary>
/// The PvP lobby's menus as the logged-in player presses them (the Player's start against the
/// stand-ins, the lobby entered from the main screen's PvP button).
/// </summary>
[Collection( "Stages" )]
public class PvpMenuJobTests : IDisposable
{
	/// <summary> The login's and the lobby's state go, with the rankings, records, guild league and generals had. </summary>
	public void Dispose()
	{
		new PvpJobTests().Dispose();
		NrTSingleton<PVP_RankingManager>.Instance.Clear();
		NrTSingleton<MyInfoManager>.Instance.Clear();
		NrTSingleton<PVP_BattleRecordManager>.Instance.clear();
		NrTSingleton<PVP_GuildBattleManager>.Instance.ClearAll();
	}

	/// <summary>
	/// The lobby's ranking opens on the player's own bracket; its top grade tab
	/// (GS_PVP_TOP_GRADE_REQ) and its top 200 tab (GS_PVP_TOP_RANKING_REQ) show the stand-in's three
	/// players, the first in the grade's order.
	/// </summary>
	[Fact]
	public void TheRankingsTopTabsShowTheStandInsRanking()
	{
		PvpJobTests.EnterLobby();
		PvpJobTests.Press( PvpJobTests.Lobby(), "Button_Ranking" );
		PvP_RankingDlg ranking = UIFormManager.Instance.FindUIForm<PvP_RankingDlg>( "PvP_Ranking2" );
		Assert.True( ranking.Visible );
		ranking.GetControl<UIToggle>( "Checkbox_TopRanking" ).SendMessage( "OnClick" );
		Assert.True( PvpJobTests.Run( () => NrTSingleton<PVP_RankingManager>.Instance.Get_TopGrade_UserCount() == 3, 300 ) );
		Assert.Equal( "warden", Row( ranking, "DragPanel_TopRank/TopGrid/PvP_Ranking_List_Top201/OtherInfo" ) );
		Assert.Equal( "tester", Row( ranking, "DragPanel_TopRank/TopGrid/PvP_Ranking_List_Top203/MyInfo" ) );

		ranking.GetControl<UIToggle>( "Checkbox_Top200" ).SendMessage( "OnClick" );
		Assert.True( PvpJobTests.Run( () => NrTSingleton<PVP_RankingManager>.Instance.Get_TopRanking_UserCount() == 3, 300 ) );
		Assert.Equal( "1/1", ranking.GetControl<UILabel>( "Label_Page" ).text );
		Assert.Equal( "tester", Row( ranking, "DragPanel_Top200/Top200Grid/PvP_Ranking_List_Top202/MyInfo" ) );
	}

	/// <summary> The name a ranking row shows, where the row's half is shown. </summary>
	static string Row( UIForm form, string half )
	{
		Transform row = form.UIObject.transform.Find( half );
		Assert.True( row.gameObject.activeSelf );
		return row.Find( "UserInfo/Label_Name" ).GetComponent<UILabel>().text;
	}

	/// <summary>
	/// The PvP shop's general (pvp_unit_basic) is bought for its jade from the cash box's yes
	/// (GS_PVP_GENERAL_BUY_REQ): the player has it and the jade is taken.
	/// </summary>
	[Fact]
	public void TheShopsGeneralIsBoughtForItsJade()
	{
		PvpJobTests.EnterLobby();
		PvpJobTests.Press( PvpJobTests.Lobby(), "Button_Market" );
		PVP_BuildSelectDlg shop = UIFormManager.Instance.FindUIForm<PVP_BuildSelectDlg>( "PVP_BuildSelect_New2" );
		shop.GetControl<UIButtonEx>( "GeneralButton01" ).SendMessage( "OnClick" );
		int cash = NrTSingleton<CUser>.Instance.Cash;
		UIFormManager.Instance.FindUIForm<CashNoticeDlg>( "CashNotice_New" ).GetControl<UIButton>( "Button_Yes" ).SendMessage( "OnClick" );
		Assert.True( PvpJobTests.Run( () => NrTSingleton<MyInfoManager>.Instance.GetGeneralInfo( GameDef.KIND_GENERAL001 ) != null, 300 ) );
		Assert.Equal( cash - 50, NrTSingleton<CUser>.Instance.Cash );
	}

	/// <summary>
	/// The lobby's battle record (GS_PLUNDER_RESULT_GET_REQ of a PvP page) lists the stand-in's PvP
	/// battle: its map and the player's kills.
	/// </summary>
	[Fact]
	public void TheBattleRecordListsThePvPBattle()
	{
		PvpJobTests.EnterLobby();
		PvpJobTests.Press( PvpJobTests.Lobby(), "Button_BattleRecord" );
		PVP_BattleRecordDlg records = UIFormManager.Instance.FindUIForm<PVP_BattleRecordDlg>( "PVP_BattleRecord_New" );
		Assert.True( PvpJobTests.Run( () => Shows( records, "Label_KillCount", "12" ), 300 ) );
		Assert.True( Shows( records, "Label_Map", "The plain" ) );
	}

	/// <summary>
	/// Two CPU battles of a player (not the tester), each ended by its finish button: each is the
	/// player's, and each is listed in the battle record under its own room id, newest first. The
	/// lobby the first returns to (action flag 41 set) finds its free battle tutorial's opening
	/// quest (contents_constant 10008, no "NrContentsConstant is null" logged) and, its entry
	/// done, points at the free battle (tutorial 2), completed by the second's free battle press.
	/// </summary>
	[Fact]
	public void TwoCpuBattlesAreRecordedEachUnderItsOwnRoomId()
	{
		PvpJobTests.EnterLobby( "guest", "guest" );
		List<string> missing = new List<string>();
		Application.RegisterLogCallback( ( text, stack, type ) => { if ( text.Contains( "NrContentsConstant is null" ) ) lock ( missing ) missing.Add( text ); } );
		int first = PlayACpuBattle();
		PVP_UITutorial_Manager tutorial = NrTSingleton<PVP_UITutorial_Manager>.Instance;
		Assert.True( PvpJobTests.Run( () => tutorial.Get_Tutorial_Type() == 2, 300 ) );
		int second = PlayACpuBattle();
		Application.RegisterLogCallback( null );
		Assert.Empty( missing );
		Assert.True( tutorial.Get_IsComplete( 2 ) );
		Assert.NotEqual( first, second );

		PvpJobTests.Press( PvpJobTests.Lobby(), "Button_BattleRecord" );
		PVP_BattleRecordDlg records = UIFormManager.Instance.FindUIForm<PVP_BattleRecordDlg>( "PVP_BattleRecord_New" );
		UIButtonEx[] details = null;
		Assert.True( PvpJobTests.Run( () => ( details = Array.FindAll( records.UIObject.GetComponentsInChildren<UIButtonEx>(), button => button.name == "Btn_Detail" && button.data != null ) ).Length >= 2, 300 ) );
		Assert.Equal( second, ( (PROTOCOL.COMMON.PVP_BATTLE_RECORD_INFO)details[0].data ).PlunderID );
		Assert.Equal( first, ( (PROTOCOL.COMMON.PVP_BATTLE_RECORD_INFO)details[1].data ).PlunderID );
	}

	/// <summary> A CPU battle from the lobby, ended by its finish button back to the lobby; its room id. </summary>
	static int PlayACpuBattle()
	{
		PvpBattleJobTests.StartTheCpuBattle();
		Simulator.SimBattleRoom battle = SimBattleStage.battleRoom;
		Assert.NotNull( battle.GetPlayer( NrTSingleton<CUser>.Instance.UID ).playerPalace );
		PvpJobTests.Press( UIFormManager.Instance.FindUIForm<AttackMainPvPDlg>( "AttackMain_PVP10" ), "Button_finishbattle" );
		TerritoryMenuJobTests.Yes();
		PVP_BattleResultDlg result = null;
		Assert.True( PvpJobTests.Run( () => ( result = UIFormManager.Instance.FindUIForm<PVP_BattleResultDlg>( "PVP_BattleResult6" ) ) != null && result.Visible, 300 ) );
		PvpJobTests.Press( result, "Button_OK" );
		PVP_BattleResultAllDlg summary = UIFormManager.Instance.FindUIForm<PVP_BattleResultAllDlg>( "PVP_BattleResultAll" );
		Assert.True( Shows( summary, "Label_Name", "guest" ) );
		PvpJobTests.Press( summary, "Btn_Ok" );
		Assert.True( PvpJobTests.Run( () => PvpJobTests.Lobby() != null && PvpJobTests.Lobby().Visible, 600 ) );
		return battle.RoomID;
	}

	internal static bool Shows( UIForm form, string label, string text )
	{
		return Array.Exists( form.UIObject.GetComponentsInChildren<UILabel>(), shown => shown.name == label && shown.text == text );
	}

	/// <summary>
	/// The lobby's PvP contents show the guild league's state that the stand-in tells
	/// (GS_PVP_GUILDBATTLE_LEAGUEINFO_GET_REQ: ended).
	/// </summary>
	[Fact]
	public void TheContentsMenuShowsTheGuildLeaguesState()
	{
		PvpJobTests.EnterLobby();
		PvpJobTests.Press( PvpJobTests.Lobby(), "Button_PvpContents" );
		PVPContentsMenuDlg menu = UIFormManager.Instance.FindUIForm<PVPContentsMenuDlg>( "PvpContents" );
		Assert.True( PvpJobTests.Run( () => Shows( menu, "Label_ContentsCondition", "League results" ), 300 ) );
		Assert.True( Shows( menu, "Label_ContentsTitle", "Guild league" ) );
	}

	/// <summary>
	/// The lobby's guild war shows the ended league (GS_PVP_GUILDBATTLE_LEAGUEINFO_GET_REQ); its
	/// result button opens the day's result (GS_PVP_GUILDBATTLE_RESULT_GUILD_INFO_GET_REQ) with its
	/// members; the best matches tab lists the stand-in's match
	/// (GS_PVP_GUILDBATTLE_BESTMATCH_LIST_GET_REQ), the league table its pair of guilds
	/// (GS_PVP_GUILDBATTLE_LEAGUETABLE_GET_REQ) and the records the guild's past league
	/// (GS_PVP_GUILDBATTLE_RESULT_LIST_GET_REQ).
	/// </summary>
	[Fact]
	public void TheGuildWarShowsTheEndedLeagueItsResultBestMatchTableAndRecords()
	{
		PvpJobTests.EnterLobby();
		PROTOCOL.GAME.GS_NEWGUILD_INFO_ACK guild = new PROTOCOL.GAME.GS_NEWGUILD_INFO_ACK();
		guild.GuildInfo.i64GuildID = 501;
		NrTSingleton<NewGuildManager>.Instance.AddGuildInfo( guild );
		PvpJobTests.Press( PvpJobTests.Lobby(), "Button_PVPGuildWar" );
		PVP_GuildBattleDlg war = UIFormManager.Instance.FindUIForm<PVP_GuildBattleDlg>( "pvp_guildwar" );
		Assert.True( PvpJobTests.Run( () => Shows( war, "Label_BattleTime", "The league of 1:00:00 has ended." ), 300 ) );

		war.UIObject.transform.Find( "Progress/PreparingBattle/Button_Enter" ).SendMessage( "OnClick" );
		PVP_GuildBattle_ResultDlg result = null;
		Assert.True( PvpJobTests.Run( () => ( result = UIFormManager.Instance.FindUIForm<PVP_GuildBattle_ResultDlg>( "PVP_GuildWar_BattleResult" ) ) != null && result.Visible, 300 ) );
		Assert.True( Shows( result, "Label_UserName", "warden" ) );

		war.GetControl<UIToggle>( "Checkbox_BestMatches" ).SendMessage( "OnClick" );
		Assert.True( PvpJobTests.Run( () => Shows( war, "Label_GuildNameA", "Riders" ), 300 ) );

		war.GetControl<UIToggle>( "Checkbox_BattleProgram" ).SendMessage( "OnClick" );
		Assert.True( PvpJobTests.Run( () => Shows( war, "Label_GuildName_Right", "Wardens" ), 300 ) );
		war.GetControl<UIToggle>( "Checkbox_BattleRecords" ).SendMessage( "OnClick" );
		Assert.True( PvpJobTests.Run( () => Shows( war, "Label_GuildName", "Hillmen" ), 300 ) );
	}

	/// <summary>
	/// The guild war's records asked for by a guild the player leaves for another before they come
	/// (GS_PVP_GUILDBATTLE_RESULT_LIST_GET_REQ): its rows, not the player's guild's, fill no row.
	/// </summary>
	[Fact]
	public void TheRecordsOfAGuildLeftBeforeTheyComeFillNoRow()
	{
		PvpJobTests.EnterLobby();
		NrTSingleton<NewGuildManager>.Instance.AddGuildInfo( Guild( 501 ) );
		PvpJobTests.Press( PvpJobTests.Lobby(), "Button_PVPGuildWar" );
		PVP_GuildBattleDlg war = UIFormManager.Instance.FindUIForm<PVP_GuildBattleDlg>( "pvp_guildwar" );
		Assert.True( PvpJobTests.Run( () => Shows( war, "Label_BattleTime", "The league of 1:00:00 has ended." ), 300 ) );
		Assert.Empty( AttackJobTests.Errors( () =>
		{
			war.GetControl<UIToggle>( "Checkbox_BattleRecords" ).SendMessage( "OnClick" );
			NrTSingleton<NewGuildManager>.Instance.AddGuildInfo( Guild( 502 ) );
			PvpJobTests.Run( () => false, 100 );
		} ) );
		Assert.False( Shows( war, "Label_GuildName", "Hillmen" ) );
	}

	/// <summary> The game server's snapshot of the player's guild of that id. </summary>
	static PROTOCOL.GAME.GS_NEWGUILD_INFO_ACK Guild( long id )
	{
		PROTOCOL.GAME.GS_NEWGUILD_INFO_ACK guild = new PROTOCOL.GAME.GS_NEWGUILD_INFO_ACK();
		guild.GuildInfo.i64GuildID = id;
		return guild;
	}

	/// <summary>
	/// The league's exclusion of another guild (GS_PVP_GUILDBATTLE_EXCEPT_GUILD_NFY) leaves the
	/// player's matched guild in its battle.
	/// </summary>
	[Fact]
	public void AnotherGuildsExclusionLeavesTheGuildMatched()
	{
		EngineLoop.Reset();
		Program.BuildFirstScene();
		EngineLoop.Step();
		NrTSingleton<NewGuildManager>.Instance.AddGuildInfo( Guild( 501 ) );
		NrTSingleton<PVP_GuildBattleManager>.Instance.IsGuildMatched = true;
		PROTOCOL.GAME.GS_PVP_GUILDBATTLE_EXCEPT_GUILD_NFY excluded = new PROTOCOL.GAME.GS_PVP_GUILDBATTLE_EXCEPT_GUILD_NFY();
		excluded.i64GuildID = 502;
		TerritoryTrainTests.Receive( PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_GUILDBATTLE_EXCEPT_GUILD_NFY, excluded );
		Assert.True( NrTSingleton<PVP_GuildBattleManager>.Instance.IsGuildMatched );
		Assert.False( NrTSingleton<PVP_GuildBattleManager>.Instance.IsExit );
	}

	/// <summary>
	/// The guild list's second guild, joined from its details, whose master makes the player an
	/// officer; its league signs guilds up (GS_PVP_GUILDBATTLE_LEAGUEINFO_GET_REQ after the guild's
	/// GS_PVP_GUILDBATTLE_MYGUILD_ISJOIN_REQ: matching), and the guild is signed up from the guild
	/// war's join (GS_PVP_GUILDBATTLE_JOIN_REQ): the join turns to its cancel, the title to the
	/// signed-up league, and the banner names the guild.
	/// </summary>
	[Fact]
	public void AnOfficerSignsTheGuildUpForTheLeague()
	{
		PVP_GuildBattleDlg war = JoinTheGuildAndOpenItsWar( "GuildList02", "Wardens" );
		Transform preparing = war.UIObject.transform.Find( "Progress/PreparingBattle" );
		Assert.True( PvpJobTests.Run( () => Shows( war, "Label_BattleTime", "Guilds sign up for the league of 1:00:00." ), 300 ) );
		Assert.True( PvpJobTests.Run( () => preparing.Find( "Button_Enter" ).gameObject.activeSelf, 300 ) );

		preparing.Find( "Button_Enter" ).SendMessage( "OnClick" );
		Assert.True( PvpJobTests.Run( () => preparing.Find( "Button_Cancel" ).gameObject.activeSelf, 300 ) );
		Assert.False( preparing.Find( "Button_Enter" ).gameObject.activeSelf );
		Assert.True( Shows( war, "Label_BattleTime", "Signed up for the league of 1:00:00." ) );
		Assert.True( PvpJobTests.Run( () => SocialJobTests.SystemMessageLabel().text == "Wardens signed up for the guild league.", 300 ) );
	}

	/// <summary>
	/// The main screen's guild button, the list's guild of that row, its details' join and the
	/// question's yes, until the player is in it; then the lobby, and its guild league's war.
	/// </summary>
	internal static PVP_GuildBattleDlg JoinTheGuildAndOpenItsWar( string row, string name )
	{
		MainDlg main = PvpJobTests.Login();
		PvpJobTests.Press( main, "Button_Guild" );
		GuildDlg guild = UIFormManager.Instance.FindUIForm<GuildDlg>( "Guild_New4" );
		Transform listed = null;
		Assert.True( PvpJobTests.Run( () => ( listed = NkUtil.GetChild( NkUtil.GetChild( guild.UIObject.transform, row ), "OtherGuild" ) ) != null && NkUtil.GetChild( listed, "Label_Name" ).GetComponent<UILabel>().text == name, 300 ) );
		NkUtil.GetChild( listed, "Button_More" ).SendMessage( "OnClick" );
		Assert.True( PvpJobTests.Run( () => guild.UIObject.transform.Find( "InfoDetail/Left/Label_Name" ).GetComponent<UILabel>().text == name, 300 ) );
		PvpJobTests.Press( guild, "btn_enter" );
		MessageBoxDlg box = null;
		Assert.True( PvpJobTests.Run( () => ( box = UIFormManager.Instance.FindUIForm<MessageBoxDlg>( "CommonPanel_New" ) ) != null && box.Visible, 60 ) );
		PvpJobTests.Press( box, "Button_Yes" );
		Assert.True( PvpJobTests.Run( () => NrTSingleton<NewGuildManager>.Instance.GetMemberCount() == 2, 300 ) );
		Assert.Equal( name, NrTSingleton<NewGuildManager>.Instance.GetGuildName() );
		PvpJobTests.Press( guild, "Button_Close" );
		PvpJobTests.Press( main, "Button_PVP" );
		Assert.True( PvpJobTests.Run( () => PvpJobTests.Lobby() != null && NrTSingleton<CUser>.Instance.GetActionFlag( 41 ), 600 ) );
		return PvpJobTests.GuildWar();
	}

	/// <summary>
	/// A member of a signed-up guild (the guild list's third, joined from its details) in the league's call to arms (GS_PVP_GUILDBATTLE_LEAGUEINFO_GET_REQ
	/// after the guild's GS_PVP_GUILDBATTLE_MYGUILD_ISJOIN_REQ: joined) picks a general in the general
	/// choice the guild war's general opens, whose start joins with it
	/// (GS_PVP_GUILDBATTLE_USERJOIN_REQ): the guild war shows the general and its enter turns to its
	/// cancel; the list button shows the joined members (GS_PVP_GUILDBATTLE_JOINUSER_LIST_GET_REQ).
	/// </summary>
	[Fact]
	public void AMemberJoinsTheGuildsBattleWithAGeneralAndTheJoinedMembersAreListed()
	{
		PVP_GuildBattleDlg war = JoinTheGuildAndOpenItsWar( "GuildList03", "Hillmen" );
		Transform join = war.UIObject.transform.Find( "Progress/JoinBattle" );
		Assert.True( PvpJobTests.Run( () => join.gameObject.activeSelf && join.Find( "Button_Enter" ).gameObject.activeSelf, 300 ) );
		join.Find( "GeneralSelected" ).SendMessage( "OnClick" );
		PVP_RankingStartDlg choice = UIFormManager.Instance.FindUIForm<PVP_RankingStartDlg>( "pvp_rankingstart" );
		PvpJobTests.Press( choice, "General02" );
		PvpJobTests.Press( choice, "Btn_Start" );
		Assert.True( PvpJobTests.Run( () => join.Find( "Button_Join" ).gameObject.activeSelf, 300 ) );
		Assert.False( join.Find( "Button_Enter" ).gameObject.activeSelf );
		Assert.True( Shows( war, "Label_UnitName", "Yuri" ) );

		join.Find( "Button_List" ).SendMessage( "OnClick" );
		PVP_GuildBattle_ParticipateDlg list = UIFormManager.Instance.FindUIForm<PVP_GuildBattle_ParticipateDlg>( "pvp_guildwar_participantlist" );
		Assert.True( PvpJobTests.Run( () => Shows( list, "Label_Count", "Joined 2 / 3" ), 300 ) );
		Assert.True( Shows( list, "Label_UserName", "tester" ) );
	}

	/// <summary>
	/// The lobby's day achievements (their button shown once the beginner task is done) open on the
	/// PvP tab; the battles row, whose three battles the stand-in counted, takes its five jade
	/// (GS_DAY_ACHIEVEMENT_COMPLETE_REQ).
	/// </summary>
	[Fact]
	public void ADayAchievementsRewardIsTakenFromTheLobby()
	{
		PvpJobTests.EnterLobby();
		PvpJobTests.Press( PvpJobTests.Lobby(), "RewardGet_Button1" );
		UIFormManager.Instance.FindUIForm<NpcGuideDlg>( "SoldierMakeGuide_New" ).GetControl<UIButtonEx>( "Button_RewardGet" ).SendMessage( "OnClick" );
		GameObject button = NkUtil.GetChild( PvpJobTests.Lobby().UIObject.transform, "Button_DayAchievement" ).gameObject;
		Assert.True( PvpJobTests.Run( () => button.activeSelf, 300 ) );
		button.SendMessage( "OnClick" );
		DayAchievementDlg day = UIFormManager.Instance.FindUIForm<DayAchievementDlg>( "DayAchievement" );
		Transform row = NkUtil.GetChild( day.UIObject.transform, "DayAchievementContent_New01" );
		Assert.Equal( "Play three battles", NkUtil.GetChild( row, "Label_Title" ).GetComponent<UILabel>().text );

		int cash = NrTSingleton<CUser>.Instance.Cash;
		NkUtil.GetChild( row, "RewardGet_Button" ).gameObject.SendMessage( "OnClick" );
		Assert.True( PvpJobTests.Run( () => NrTSingleton<CDayAchievement>.Instance.GetStep( 1001 ) == 1, 300 ) );
		Assert.Equal( cash + 5, NrTSingleton<CUser>.Instance.Cash );
	}
}
