using System;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The social and event jobs, each from the control a person presses in the territory that the
/// login reaches (LoginJobTests), to the game stand-in's answer and what it shows.
/// </summary>
[Collection( "Stages" )]
public class SocialJobTests : IClassFixture<SocialJobTests.Territory>
{
	/// <summary> One login on an Android phone for the class's tests; the login test's cleanup after them, and today's attendance not taken. </summary>
	public class Territory : IDisposable
	{
		public Territory()
		{
			// The game's phone: the menu's coupon entry is Android's (MainDlg's menu map).
			EngineLoop.Platform = RuntimePlatform.Android;
			LoginJobTests.FirstStart( "tester", "1111" );
		}

		public void Dispose()
		{
			new LoginJobTests().Dispose();
			EngineLoop.Platform = RuntimePlatform.LinuxPlayer;
			NrTSingleton<CUser>.Instance.Attandence_Reward_Count = 0;
			NrTSingleton<CUser>.Instance.Is_Daily_Attendence_Reward_Complete = false;
		}
	}

	internal static MainDlg Main
	{
		get { return UIFormManager.Instance.FindUIForm<MainDlg>( "yMainUI_New6" ); }
	}

	internal static void Press( UIForm form, string control )
	{
		NkUtil.GetChild( form.UIObject.transform, control ).gameObject.SendMessage( "OnClick" );
	}

	/// <summary> Runs frames (the main loop takes in the stand-in's answers) until done. </summary>
	internal static void Run( Func<bool> done )
	{
		for ( int frame = 0; frame < 300 && !done(); frame++ )
		{
			EngineLoop.Step();
			Thread.Sleep( 5 );
		}
		Assert.True( done() );
	}

	[Fact]
	public void AChatLineIsSentFromTheChatViewAndComesBackInTheList()
	{
		Press( Main, "Button_OpenChat" );
		ChatDlg chat = UIFormManager.Instance.FindUIForm<ChatDlg>( ChatDlg.UI_NAME );
		NkUtil.GetChild( chat.UIObject.transform, "Input" ).GetComponent<CustomUIInput>().value = "hello";
		Press( chat, "Button_ChatEnter" );

		ScrollGrid.CustomGrid grid = NkUtil.GetChild( chat.UIObject.transform, "ChatGrid" ).GetComponent<ScrollGrid.CustomGrid>();
		Run( () => grid._dataManager._TotalDataCount == 1 );
		Assert.Equal( "hello", TKString.NEWString( ( (ChatManager.tChatInfo)grid._dataManager._TotalDataList[0] ).szMsg ) );
	}

	/// <summary> The menu's coupon button: a right code is taken without a word, a wrong one refused with its message. </summary>
	[Fact]
	public void ACouponIsClaimedFromTheMenuAndAWrongOneIsRefusedWithItsMessage()
	{
		Press( Main, "Button_Menu" );
		SubMainDlg menu = UIFormManager.Instance.FindUIForm<SubMainDlg>( "Menu" );
		Assert.True( NkUtil.GetChild( menu.UIObject.transform, "Button_Coupon" ).gameObject.activeSelf );
		Press( menu, "Button_Coupon" );
		CouponInputDlg coupon = UIFormManager.Instance.FindUIForm<CouponInputDlg>( "couponinput" );
		NkUtil.GetChild( coupon.UIObject.transform, "InputText1" ).GetComponent<UIInput>().value = "WELCOME";
		Press( coupon, "Button_Yes" );
		Press( menu, "Button_Coupon" );
		NkUtil.GetChild( coupon.UIObject.transform, "InputText1" ).GetComponent<UIInput>().value = "WRONG";
		Press( coupon, "Button_Yes" );

		// The answers come in order: the first message shown is the wrong code's.
		string refused = ValtaNix.NTextManager.Instance.GetText( "System", 417 );
		Assert.NotEmpty( refused );
		UILabel shown = null;
		Run( () => ( shown = SystemMessageLabel() ) != null && shown.text.Length > 0 );
		Assert.Equal( refused, shown.text );
	}

	internal static UILabel SystemMessageLabel()
	{
		SystemMessageDlg dlg = UIFormManager.Instance.FindUIForm<SystemMessageDlg>( "SystemMessage_New3" );
		return ( dlg == null ) ? null : NkUtil.GetChild( dlg.UIObject.transform, "Label_SystemMessage1" ).GetComponent<UILabel>();
	}

	/// <summary> The main screen's mail button, the receive tab: the stand-in's four mails are listed once each. A row
	/// pressed is read once; the mail's receive button takes its swordmen, and the jade mail's row button its jade;
	/// each taken mail leaves the list and its count (the tab's and the main screen's badges) for the history tab,
	/// where its row reads it and its OK closes it. </summary>
	[Fact]
	public void AMailIsReadAndTwoMailsAttachmentsAreTakenEachIntoItsTotalAndItsHistory()
	{
		Press( Main, "Button_Mail" );
		MailBoxDlg mail = UIFormManager.Instance.FindUIForm<MailBoxDlg>( "Mail_New" );
		Press( mail, "01.Checkbox_receive" );
		ScrollGrid.CustomGrid grid = NkUtil.GetChild( mail.UIObject.transform, "MailListgrid" ).GetComponent<ScrollGrid.CustomGrid>();
		Run( () => grid._dataManager._TotalDataCount == 4 );
		Func<int, Transform> row = n => NkUtil.GetChild( NkUtil.GetChild( grid.transform, "MailListContent_New_" + n ), "btnReceiveMail" );
		Assert.Equal( 1, Sent( "GS_MAILBOX_GET_REQ", () => row( 0 ).gameObject.SendMessage( "OnClick" ) ) );
		MailBoxContentsDlg contents = UIFormManager.Instance.FindUIForm<MailBoxContentsDlg>( "MailContents_New" );
		Assert.True( contents.Visible );
		Press( contents, "btn_receiveItem" );
		Run( () => NrTSingleton<CTerritory>.Instance.GetUnitCount( GameDef.KIND_SWORDMAN ) == 11 && grid._dataManager._TotalDataCount == 3 );

		int cash = NrTSingleton<CUser>.Instance.Cash;
		Assert.Equal( 10L, row( 2 ).GetComponent<UIButtonEx>().data );
		Assert.Equal( 1, Sent( "GS_MAILBOX_APPENDING_GET_REQ", () => NkUtil.GetChild( row( 2 ), "Btn_ReceiveItem" ).gameObject.SendMessage( "OnClick" ) ) );
		Assert.Equal( cash + 50, NrTSingleton<CUser>.Instance.Cash );
		Assert.Equal( 2, grid._dataManager._TotalDataCount );
		Assert.Equal( "2[-]", NkUtil.GetChild( NkUtil.GetChild( mail.UIObject.transform, "01.Checkbox_receive" ), "Label_number" ).GetComponent<UILabel>().text );
		Assert.Equal( "2[-]", NkUtil.GetChild( NkUtil.GetChild( Main.UIObject.transform, "Button_Mail" ), "Label_Complete" ).GetComponent<UILabel>().text );

		Press( mail, "03.Checkbox_history" );
		Run( () => grid._dataManager._TotalDataCount == 2 && NkUtil.GetChild( NkUtil.GetChild( grid.transform, "MailListContent_New_1" ), "btnHistoryMail" ).gameObject.activeSelf );
		Transform history = NkUtil.GetChild( NkUtil.GetChild( grid.transform, "MailListContent_New_1" ), "btnHistoryMail" );
		Assert.Equal( 10L, history.GetComponent<UIButtonEx>().data );
		history.gameObject.SendMessage( "OnClick" );
		UILabel read = NkUtil.GetChild( NkUtil.GetChild( contents.UIObject.transform, "Item" ), "Label_mail" ).GetComponent<UILabel>();
		Run( () => contents.Visible && read.text == "Fifty jade for the new season." );
		Assert.Empty( AttackJobTests.Errors( () => Press( contents, "btn_ok" ) ) );
		Assert.False( contents.Visible );
	}

	/// <summary> How many times the game stand-in received the request over the press and the frames after it. </summary>
	internal static int Sent( string request, Action press )
	{
		System.IO.TextWriter console = Console.Out;
		System.IO.StringWriter heard = new System.IO.StringWriter();
		Console.SetOut( System.IO.TextWriter.Synchronized( heard ) );
		try
		{
			press();
			for ( int frame = 0; frame < 40; frame++ )
			{
				EngineLoop.Step();
				Thread.Sleep( 5 );
			}
		}
		finally
		{
			Console.SetOut( console );
		}
		return Array.FindAll( heard.ToString().Split( '\n' ), line => line.Trim() == "GameServer received " + request ).Length;
	}

	/// <summary> The main screen's protection reward button: the jade the login's connect time built up (ten, one a
	/// 140 seconds) comes into the player's cash; pressed again right after, it gives nothing more. </summary>
	[Fact]
	public void TheProtectionRewardIsClaimedIntoTheCashOnce()
	{
		int cash = NrTSingleton<CUser>.Instance.Cash;
		Press( Main, "Button_GiveJade" );
		Run( () => NrTSingleton<CUser>.Instance.ProtectReceivedCash >= 10 );
		Assert.Equal( cash + NrTSingleton<CUser>.Instance.ProtectReceivedCash, NrTSingleton<CUser>.Instance.Cash );
		cash = NrTSingleton<CUser>.Instance.Cash;
		Assert.Equal( 1, Sent( "GS_PROTECT_CASH_REWARD_GET_REQ", () => Press( Main, "Button_GiveJade" ) ) );
		Assert.Equal( cash, NrTSingleton<CUser>.Instance.Cash );
	}

	/// <summary> The main screen's board button, its write button and the write box's confirm: the post goes to the
	/// stand-in, whose acceptance closes the box and lists the board again, the written post first. </summary>
	[Fact]
	public void ABoardPostIsWrittenAndTheBoardListedAgain()
	{
		Press( Main, "Button_Board" );
		BoardDlg board = UIFormManager.Instance.FindUIForm<BoardDlg>( "Board_New" );
		Run( () => NrTSingleton<CStoryChat>.Instance.GetStoryChatInfo( 1L ) != null );
		NrTSingleton<CStoryChat>.Instance.ClearAll();
		Press( board, "Button_Write" );
		BoardWriteDlg write = UIFormManager.Instance.FindUIForm<BoardWriteDlg>( "Board_Write_New" );
		NkUtil.GetChild( write.UIObject.transform, "Input_Content" ).GetComponent<UIInput>().value = "Hello, neighbours.";
		Press( write, "Button_Confirm" );

		Run( () => !write.Visible && NrTSingleton<CStoryChat>.Instance.GetStoryChatInfo( 1L ) != null );
		Assert.Equal( "Hello, neighbours.", NrTSingleton<CStoryChat>.Instance.GetStoryChatInfo( 0 ).ChatMsg );
		Assert.Equal( "Good harvest this week.", NrTSingleton<CStoryChat>.Instance.GetStoryChatInfo( 1 ).ChatMsg );
	}

	/// <summary> The friend list's invite button lists the stand-in's recommended player; its request button asks them,
	/// and the answer leaves the row's cancel button in its place; the cancel, answered, gives the request button back. </summary>
	[Fact]
	public void ARecommendedPlayerIsAskedFromTheFriendListsInviteAndTheRequestCancelled()
	{
		Press( Main, "Button_Friend" );
		FriendListDlg friends = UIFormManager.Instance.FindUIForm<FriendListDlg>( "FriendList_New" );
		NkUtil.GetChild( NkUtil.GetChild( friends.UIObject.transform, "MyInfo" ), "Btn_Invite" ).gameObject.SendMessage( "OnClick" );
		FriendInviteDlg invite = null;
		Run( () => ( invite = UIFormManager.Instance.FindUIForm<FriendInviteDlg>( "FriendInvite_New" ) ) != null && invite.Visible );
		Transform row = NkUtil.GetChild( invite.UIObject.transform, "List01" );
		Assert.Equal( "newcomer", NkUtil.GetChild( NkUtil.GetChild( row, "UserInfo" ), "Label_Name" ).GetComponent<UILabel>().text );

		NkUtil.GetChild( row, "Button_FriendRequest" ).gameObject.SendMessage( "OnClick" );
		Run( () => NkUtil.GetChild( row, "Button_FriendRequestCancel" ).gameObject.activeSelf );
		Assert.False( NkUtil.GetChild( row, "Button_FriendRequest" ).gameObject.activeSelf );

		NkUtil.GetChild( row, "Button_FriendRequestCancel" ).gameObject.SendMessage( "OnClick" );
		Run( () => NkUtil.GetChild( row, "Button_FriendRequest" ).gameObject.activeSelf );
		Assert.False( NkUtil.GetChild( row, "Button_FriendRequestCancel" ).gameObject.activeSelf );
	}

	/// <summary> The board's write box (the one a friend's board opens too), cancelled: UIEventFriend closes the panel its
	/// button is on, the box's. </summary>
	[Fact]
	public void TheWriteBoxClosesOnItsCancel()
	{
		Press( Main, "Button_Board" );
		Press( UIFormManager.Instance.FindUIForm<BoardDlg>( "Board_New" ), "Button_Write" );
		BoardWriteDlg write = UIFormManager.Instance.FindUIForm<BoardWriteDlg>( "Board_Write_New" );
		Press( write, "Button_Cancel" );
		Assert.False( write.Visible );
	}

	/// <summary> The attendance book (as the nickname's answer opens it) and the first day's button: the stand-in's
	/// answer counts the day, marks today's reward taken and adds the day's jade to the cash. </summary>
	[Fact]
	public void TodaysAttendanceIsClaimedFromTheAttendanceBook()
	{
		NrTSingleton<CUser>.Instance.Attandence_Reward_Count = 0;
		NrTSingleton<CUser>.Instance.Is_Daily_Attendence_Reward_Complete = false;
		AttendanceDlg book = UIFormManager.Instance.GetUIForm<AttendanceDlg>( AttendanceDlg.PREFABNAME, "UI Root (2D)" );
		book.Open();
		int cash = NrTSingleton<CUser>.Instance.Cash;
		NkUtil.GetChild( NkUtil.GetChild( book.UIObject.transform, "Day1" ), "Button_Ok" ).gameObject.SendMessage( "OnClick" );

		Run( () => NrTSingleton<CUser>.Instance.Attandence_Reward_Count == 1 && NrTSingleton<CUser>.Instance.Cash == cash + 1 );
		Assert.True( NrTSingleton<CUser>.Instance.Is_Daily_Attendence_Reward_Complete );
		Assert.False( NkUtil.GetChild( NkUtil.GetChild( book.UIObject.transform, "Day2" ), "Button_Ok" ).GetComponent<UIButtonEx>().enabled );
	}

	/// <summary> The main menu's ranking button and each category's tab: the battlefield, the whole ranking and the
	/// friends' ranking list the stand-in's rows (three, three and two). </summary>
	[Fact]
	public void EachRankingListsTheStandInsRows()
	{
		Press( Main, "Button_Ranking" );
		RankingDlg ranking = UIFormManager.Instance.FindUIForm<RankingDlg>( "Ranking_New_New" );
		Transform common = NkUtil.GetChild( NkUtil.GetChild( ranking.UIObject.transform, "DragPanel_Common" ), "CommonGrid" );
		Run( () => Rows( common, "Ranking_List_One_New" ) == 3 );
		Transform top = NkUtil.GetChild( NkUtil.GetChild( ranking.UIObject.transform, "DragPanel_TopRank" ), "TopGrid" );
		Press( ranking, "Checkbox_TopRanking" );
		Run( () => Rows( top, "Ranking_List_All_New" ) == 3 );
		Press( ranking, "Checkbox_FriendRanking" );
		Run( () => Rows( top, "Ranking_List_All_New" ) == 2 );
	}

	/// <summary> The battlefield ranking's rows give the player (10001) its place, second; a user not on them (20001)
	/// has no place (0), not the first. </summary>
	[Fact]
	public void AUserOffTheBattlefieldRankingHasNoPlace()
	{
		Press( Main, "Button_Ranking" );
		Run( () => NrTSingleton<RankingManager>.Instance.GetRanking( 10001 ) == 2 );
		Assert.Equal( 0, NrTSingleton<RankingManager>.Instance.GetRanking( 20001 ) );
	}

	static int Rows( Transform grid, string prefix )
	{
		int shown = 0;
		for ( int i = 1; i <= RankingDlg.RANKING_NUM_PER_PAGE; i++ )
			shown += NkUtil.GetChildNoRecursive( grid, string.Format( "{0}{1:D2}", prefix, i ) ).gameObject.activeSelf ? 1 : 0;
		return shown;
	}

	/// <summary> The event the login told of shows the main screen's event button; the events' ranking card shows the
	/// player's ranks, its backdrop gone, and opens the ranking event, whose ranking tab lists the hall of fame's two
	/// rows and whose whole-ranking button the stand-in's three. </summary>
	[Fact]
	public void TheRankingEventListsItsRows()
	{
		Assert.True( NkUtil.GetChild( Main.UIObject.transform, "Button_Event" ).gameObject.activeInHierarchy );
		Press( Main, "Button_Event" );
		EngineLoop.Step();
		Transform card = NkUtil.GetChild( UIFormManager.Instance.FindUIForm<EventDlg>( "Events2" ).UIObject.transform, "EventContentsMenu01" );
		Run( () => NkUtil.GetChild( card, "Label_DayRankingNum" ).GetComponent<UILabel>().text == "2" );
		Assert.Equal( "3", NkUtil.GetChild( card, "Label_TotalRankingNum" ).GetComponent<UILabel>().text );
		Assert.False( UIFormManager.Instance.GetUIForm<LoadingAniDlg>( "LoadingSpin_New" ).Visible );
		// The card's title (the event's row) and description (today's event's row), the screen's title and its event tab's description.
		Transform ranking = NkUtil.GetChild( card, "WeeklyRanking" );
		Assert.Equal( "Ranking event", NkUtil.GetChild( ranking, "Label_ContentsTitle" ).GetComponent<UILabel>().text );
		Assert.Equal( "Score the most in exploration today.", NkUtil.GetChild( ranking, "Label_ContentsInfo" ).GetComponent<UILabel>().text );
		NkUtil.GetChild( ranking, "Button_Join" ).gameObject.SendMessage( "OnClick" );
		RankingEventDetailDlg detail = UIFormManager.Instance.FindUIForm<RankingEventDetailDlg>( RankingEventDetailDlg.FORM_NAME );
		EngineLoop.Step();
		Assert.Equal( "Exploration", NkUtil.GetChild( detail.UIObject.transform, "Label_Title" ).GetComponent<UILabel>().text );
		Assert.Equal( "Score the most in exploration today.", NkUtil.GetChild( detail.UIObject.transform, "Label_EventInfo" ).GetComponent<UILabel>().text );
		Press( detail, "Checkbox_RankingInfo" );
		ScrollGrid.CustomGrid grid = NkUtil.GetChild( detail.UIObject.transform, "EventRankingGrid" ).GetComponent<ScrollGrid.CustomGrid>();
		Run( () => grid._dataManager._TotalDataCount == 2 );
		Press( detail, "Sprite_ContentsFrame2" );
		Run( () => grid._dataManager._TotalDataCount == 3 );
	}
	/// <summary> The main screen's school button and the choice's yes; the city, its district and the district's schools
	/// list the stand-in's rows (the cities and the schools each asked once), the name search the schools whose names
	/// hold the typed text (none with the no-result notice, then one); the found school is joined and the community
	/// view shows its info. </summary>
	[Fact]
	public void ACommunityIsChosenFromItsListsAndItsInfoShown()
	{
		Press( Main, "Button_School" );
		Assert.Equal( 1, Sent( "GS_LOCAL_COMMUNITY_SI_LIST_REQ", () => Press( UIFormManager.Instance.FindUIForm<SelectCommunityDlg>( "SelectCommunity" ), "Button_Yes" ) ) );
		SelectSchoolDlg school = UIFormManager.Instance.FindUIForm<SelectSchoolDlg>( "Select_School" );
		PressRow( school, "Grid_CityList", "1" );
		Press( school, "Button_City_OK" );
		PressRow( school, "Grid_DetailAddress", "1_2" );
		Assert.Equal( 1, Sent( "GS_LOCAL_COMMUNITY_SCHOOL_LIST_REQ", () => Press( school, "Button_DetailAddressOK" ) ) );
		PressRow( school, "Grid_SchoolList", "1_2_1_3" );
		Press( school, "Checkbox_Search" );
		Transform search = NkUtil.GetChild( school.UIObject.transform, "SearchSchool" );
		NkUtil.GetChild( search, "Input" ).GetComponent<UIInput>().value = "Zzyzx";
		NkUtil.GetChild( search, "Button" ).gameObject.SendMessage( "OnClick" );
		Run( () => SystemMessageLabel() != null && SystemMessageLabel().text == ValtaNix.NTextManager.Instance.GetText( "Notify", 199 ) );
		Assert.Equal( 0, Shown( school, "DragGrid_SchoolList" ) );
		NkUtil.GetChild( search, "Input" ).GetComponent<UIInput>().value = "Hill";
		NkUtil.GetChild( search, "Button" ).gameObject.SendMessage( "OnClick" );
		Run( () => Shown( school, "DragGrid_SchoolList" ) > 0 );
		Assert.Equal( 1, Shown( school, "DragGrid_SchoolList" ) );
		PressRow( school, "DragGrid_SchoolList", "1_2_3_4" );
		Press( school, "Button_SchoolOK" );
		UIFormManager.Instance.FindUIForm<MessageBoxDlg>( "CommonPanel_New" ).GetControl<UIButton>( "Button_Yes" ).SendMessage( "OnClick" );

		LocalCommunityDlg community = null;
		Run( () => ( community = UIFormManager.Instance.FindUIForm<LocalCommunityDlg>( "LocalCommunity3" ) ) != null
			&& community.GetControl<UILabel>( "Label_CommunityName" ).text == "Hill High School" );
		Assert.Equal( 7, NrTSingleton<LocalCommunityManager>.Instance.GetLocalID() );
	}

	/// <summary> The rows a list shows (each a row the list made, whose button carries an entry). </summary>
	static int Shown( UIForm form, string grid )
	{
		int shown = 0;
		foreach ( Transform child in NkUtil.GetChild( form.UIObject.transform, grid ) )
			shown += ( child.gameObject.activeSelf && child.GetComponent<UIButtonEx>() != null && child.GetComponent<UIButtonEx>().data != null ) ? 1 : 0;
		return shown;
	}

	/// <summary> Presses a list's row once the stand-in's answer has shown it (a row the list made, whose button carries the entry). </summary>
	static void PressRow( UIForm form, string grid, string entry )
	{
		Transform list = NkUtil.GetChild( form.UIObject.transform, grid );
		Func<Transform> shown = () =>
		{
			foreach ( Transform child in list )
				if ( child.gameObject.activeSelf && child.GetComponent<UIButtonEx>() != null && Convert.ToString( child.GetComponent<UIButtonEx>().data ) == entry )
					return child;
			return null;
		};
		Run( () => shown() != null );
		shown().gameObject.SendMessage( "OnClick" );
	}
}
