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

	/// <summary> The menu's coupon button: a right code is taken without a word, a wrong one refused with its message. </summary>
	[Fact]
	public void ACouponIsClaimedFromTheMenuAndAWrongOneIsRefusedWithItsMessage()
	{
		// As the menu's Button_Coupon does (SubMainDlg.OnClickCoupon): the menu opens over uilevel.txt's SUB entries.
		CouponInputDlg coupon = UIFormManager.Instance.OpenUIForm<CouponInputDlg>( "couponinput" );
		NkUtil.GetChild( coupon.UIObject.transform, "InputText1" ).GetComponent<UIInput>().value = "WELCOME";
		Press( coupon, "Button_Yes" );
		coupon.Open();
		NkUtil.GetChild( coupon.UIObject.transform, "InputText1" ).GetComponent<UIInput>().value = "WRONG";
		Press( coupon, "Button_Yes" );

		// The answers come in order: the first message shown is the wrong code's.
		string refused = ValtaNix.NTextManager.Instance.GetText( "System", 417 );
		Assert.NotEmpty( refused );
		UILabel shown = null;
		Run( () => ( shown = SystemMessageLabel() ) != null && shown.text.Length > 0 );
		Assert.Equal( refused, shown.text );
	}

	static UILabel SystemMessageLabel()
	{
		SystemMessageDlg dlg = UIFormManager.Instance.FindUIForm<SystemMessageDlg>( "SystemMessage_New3" );
		return ( dlg == null ) ? null : NkUtil.GetChild( dlg.UIObject.transform, "Label_SystemMessage1" ).GetComponent<UILabel>();
	}
}
