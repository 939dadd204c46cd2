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
	/// <summary> One login for the class's tests; the login test's cleanup after them, with a new installation help. </summary>
	public class Territory : IDisposable
	{
		public Territory()
		{
			LoginJobTests.Start( "tester", "1111", 400 );
		}

		public void Dispose()
		{
			new LoginJobTests().Dispose();
			// The installation help, which runs once a process, made anew.
			typeof( NrTSingleton<LoginStageGameHelp> ).GetField( "instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static ).SetValue( null, null );
		}
	}

	static MainDlg Main
	{
		get { return UIFormManager.Instance.FindUIForm<MainDlg>( "yMainUI_New6" ); }
	}

	static void Press( UIForm form, string control )
	{
		NkUtil.GetChild( form.UIObject.transform, control ).gameObject.SendMessage( "OnClick" );
	}

	/// <summary> Runs frames (the main loop takes in the stand-in's answers) until done. </summary>
	static void Run( Func<bool> done )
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
}
