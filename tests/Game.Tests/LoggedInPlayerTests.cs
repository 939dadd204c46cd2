using System;
using System.Collections.Generic;
using System.Threading;
using Teldetec.Framework.Stage;
using UnityEngine;
using ValtaNix.AuthServer.PROTOCOL;
using Xunit;

/// <summary>
/// A logged-in player's jobs (the stand-in's guest account, a new player, logged in once for
/// these tests): the auth server's answers (the web pages' keys, the region school, the push
/// token, the guest's switch to an account) and the PvP modes' locks.
/// </summary>
[Collection( "Stages" )]
public class LoggedInPlayerTests : IClassFixture<LoggedInPlayerTests.Session>
{
	public class Session : IDisposable
	{
		public Session()
		{
			LoginJobTests.FirstStart( "guest", "guest" );
		}

		public void Dispose()
		{
			NrTSingleton<LocalCommunityManager>.Instance.SetLocalID( 0 );
			new LoginJobTests().Dispose();
		}
	}

	/// <summary>
	/// Presses, then runs frames until the game logs a line that holds the text (the auth server's
	/// answer comes in on the link's own thread); that line, or null.
	/// </summary>
	static string RunUntilLogged( string text, Action press )
	{
		List<string> log = new List<string>();
		Application.RegisterLogCallback( ( line, stack, type ) => { lock ( log ) log.Add( line ); } );
		press();
		string found = null;
		for ( int frame = 0; frame < 400 && found == null; frame++ )
		{
			Thread.Sleep( 5 );
			EngineLoop.Step();
			lock ( log ) found = log.Find( line => line.Contains( text ) );
		}
		Application.RegisterLogCallback( null );
		return found;
	}

	/// <summary>
	/// The game server's news notice at login shows the main screen's news button; pressed, it asks
	/// the auth server for the page's key, and the news page opens in the web view with it.
	/// </summary>
	[Fact]
	public void TheNewsButtonOpensTheNewsPageWithTheKeyTheAuthServerGives()
	{
		GameObject news = NkUtil.GetChild( UIFormManager.Instance.FindUIForm<MainDlg>( "yMainUI_New6" ).UIObject.transform, "Button_News" ).gameObject;
		Assert.True( news.activeSelf );

		string page = RunUntilLogged( "mobilenotice/default.aspx?OTP=", () => news.SendMessage( "OnClick" ) );
		Assert.Matches( "OpenURL http://127.0.0.1:[0-9]+/mobilenotice/default.aspx\\?OTP=[0-9a-f-]{36} ", page );
	}

	/// <summary>
	/// The main screen's Menu, then its school button, open the player's own community (7); its
	/// board button sets the player's school on the auth server and opens the school's board with
	/// the key it gives.
	/// </summary>
	[Fact]
	public void TheMenusCommunityBoardButtonSetsThePlayersSchoolAndOpensItsBoard()
	{
		NrTSingleton<LocalCommunityManager>.Instance.SetLocalID( 7 );
		NkUtil.GetChild( UIFormManager.Instance.FindUIForm<MainDlg>( "yMainUI_New6" ).UIObject.transform, "Button_Menu" ).gameObject.SendMessage( "OnClick" );
		NkUtil.GetChild( UIFormManager.Instance.FindUIForm<SubMainDlg>( "Menu" ).UIObject.transform, "Button_School" ).gameObject.SendMessage( "OnClick" );
		LocalCommunityDlg community = UIFormManager.Instance.FindUIForm<LocalCommunityDlg>( "LocalCommunity3" );
		Assert.True( community.Visible );

		string page = RunUntilLogged( "SchoolBoard/List.aspx?sid=7&otp=", () => community.GetControl<UIButtonEx>( "btn_Board" ).SendMessage( "OnClick" ) );
		Assert.Matches( "OpenURL http://127.0.0.1:[0-9]+/SchoolBoard/List.aspx\\?sid=7&otp=[0-9a-f-]{36} ", page );
	}

	/// <summary>
	/// The territory asked the device to register for pushes; the device's push plug-in hands the
	/// token to @MainFrameWork (as Unity's SendMessage), which sets it on the auth server.
	/// </summary>
	[Fact]
	public void TheDevicesPushTokenIsSetOnTheAuthServer()
	{
		string set = RunUntilLogged( "Push token set", () => GameObject.Find( "@MainFrameWork" ).SendMessage( "_OnReceivePushToken", "device-token-1" ) );
		Assert.Equal( "Push token set device-token-1", set );
	}

	/// <summary>
	/// The main screen's Play Games button, pressed by a guest (not signed in to Play Games): the
	/// login starts with the guest's switch to the device's Play Games player (its id as id and
	/// password). An id that another account has is refused with the game's message; a free one is
	/// taken, and the next start logs in with it.
	/// </summary>
	[Fact]
	public void AGuestsPlayGamesButtonSwitchesToAnAccountThatLogsInNextStartAndATakenIdIsRefused()
	{
		Action press = () => NkUtil.GetChild( UIFormManager.Instance.FindUIForm<MainDlg>( "yMainUI_New6" ).UIObject.transform, "Gplay_Main_btn" ).gameObject.SendMessage( "OnClick" );
		try
		{
			PlayGameServices.devicePlayerId = "tester";
			Assert.Equal( "LoginInfo Change Failed !!!!!", TerritoryTrainTests.SystemMessage( () =>
			{
				RunUntilLogged( "LoginInfo_Change result 2", press );
				TerritoryMenuJobTests.Frames( 3 );
			} ) );

			LoginJobTests.FirstStart( "guest", "guest" );
			PlayGameServices.devicePlayerId = "player-g";
			Assert.NotNull( RunUntilLogged( "LoginInfo_Change result 0", press ) );
			// The login goes on with the new id, through the Play Games sign-in, to the server choice.
			Func<SelectServerDlg> servers = () => UIFormManager.Instance.FindUIForm<SelectServerDlg>( "SelectServer_New" );
			for ( int frame = 0; frame < 400 && ( servers() == null || !servers().Visible ); frame++ )
			{
				TerritoryMenuJobTests.Frames( 1 );
			}
			Assert.True( servers().Visible );
			Assert.Equal( "player-g", NrTSingleton<LoginStageWorker>.Instance.GetUserLoginID() );
			Assert.Equal( eAuthPlatformType.AUTH_PLATFORMTYPE_GOOGLEPLAY, NrTSingleton<LoginStageWorker>.Instance.GetLoginTryType() );
		}
		finally
		{
			PlayGameServices.devicePlayerId = null;
			PlayGameServices.signOut();
		}

		LoginJobTests.FirstStart( "player-g", "player-g" );
		Assert.Equal( "10002", NrTSingleton<LoginStageWorker>.Instance.GetUserSN() );
		Assert.Equal( Scene.Type.TERRITORY, Scene.CurScene );
	}

	/// <summary>
	/// The PvP main screen's ranking and free battle cards, locked for a new player (the game
	/// server set neither's action flag), refuse the press with their messages.
	/// </summary>
	[Fact]
	public void TheLockedRankingAndFreeBattlesRefuseThePressWithTheirMessages()
	{
		PVP_MainUIDlg main = UIFormManager.Instance.OpenUIForm<PVP_MainUIDlg>( "PVP_MainUI6", TsLoadRequest.LoadType.None );

		Assert.Equal( "Ranking battle is not open yet.", TerritoryTrainTests.SystemMessage( () => main.GetControl<UIButtonEx>( "PVP_MainUI_SelectRanking" ).SendMessage( "OnClick" ) ) );
		Assert.Equal( "Free battle is not open yet.", TerritoryTrainTests.SystemMessage( () => main.GetControl<UIButtonEx>( "PVP_MainUI_SelectFree" ).SendMessage( "OnClick" ) ) );
		main.Close();
	}
}
