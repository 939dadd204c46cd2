using System;
using System.IO;
using Teldetec.Framework.Stage;
using UnityEngine;
using ValtaNix;
using Xunit;

/// <summary>
/// The login as a new user does it: the Player started against the stand-ins, with the player at
/// the device (--id, --password) agreeing to the terms and logging in on the login panel.
/// </summary>
[Collection( "Stages" )]
public class LoginJobTests
{
	static void Start( string password, int frames )
	{
		EngineLoop.Reset();
		string data = Path.Combine( Path.GetTempPath(), "login-test-" + Guid.NewGuid().ToString( "N" ) );
		Assert.Equal( 0, Program.Main( new[] { "--frames", frames.ToString(), "--data", data, "--server", StandInServers.RootUrl, "--id", "tester", "--password", password } ) );
	}

	[Fact]
	public void TheLoginGoesThroughTheAuthAndGameServersToThePatchAndTheTableLoad()
	{
		MonoPatch.patch_completed = false;

		Start( "1111", 240 );

		Assert.True( MonoPatch.patch_completed );
		Assert.Equal( "10001", NrTSingleton<LoginStageWorker>.Instance.GetUserSN() );
	}

	[Fact]
	public void AWrongPasswordIsRefusedWithTheLoginFailedMessageAndTheLoginPanelWaitsAgain()
	{
		Start( "wrong", 60 );

		MessageBoxDlg box = UIFormManager.Instance.FindUIForm<MessageBoxDlg>( "CommonPanelOneButtonL_New" );
		Assert.Equal( NTextManager.Instance.GetText( "Systemlogin", "22" ), box.GetControl<UILabel>( "Label_Title" ).text );
		Assert.Equal( Scene.Type.LOGIN, Scene.CurScene );
		Assert.Equal( string.Empty, NrTSingleton<LoginStageWorker>.Instance.GetAuthKey() );
	}
}
