using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Teldetec.Framework.Stage;
using UnityEngine;
using Xunit;

/// <summary>
/// The platform jobs as the program runs them: the Player started against the stand-ins on a data
/// folder patched before (so this start is an update and the patch runs without the first start's
/// installation help), logged in as the stand-in's account.
/// </summary>
[Collection( "Stages" )]
public class PlatformJobTests : IDisposable
{
	/// <summary>
	/// The started program's scene goes with the test.
	/// </summary>
	public void Dispose()
	{
		EngineLoop.Reset();
	}

	static string Start( int frames, List<string> dataErrors )
	{
		EngineLoop.Reset();
		MonoPatch.patch_completed = false;
		string data = Path.Combine( Path.GetTempPath(), "platform-test-" + Guid.NewGuid().ToString( "N" ) );
		Directory.CreateDirectory( data );
		// The patch's local root, read once a process from persistentDataPath, as a new start has it.
		DEFINE.PatchDefine.localRoot = data;
		File.WriteAllText( Path.Combine( data, NPatch.Launcher.PATCH_LIST_NAME ), "ndt/audio_bgm_set.txt\t0\t0\n" );
		Application.RegisterLogCallback( ( text, stack, type ) => { if ( type != LogType.Log && text.Contains( Path.Combine( data, "ndt" ) ) ) dataErrors.Add( text ); } );
		Assert.Equal( 0, Program.Main( new[] { "--frames", frames.ToString(), "--data", data, "--server", StandInServers.RootUrl, "--id", "tester", "--password", "1111" } ) );
		Application.RegisterLogCallback( null );
		return data;
	}

	static void Run( int frames )
	{
		for ( int frame = 0; frame < frames; frame++ )
		{
			EngineLoop.Step();
			Thread.Sleep( 5 );
		}
	}

	/// <summary>
	/// GS_PATCH_START_NFY -> MonoPatch.OnPatch -> the patch from the patch root -> DataLoadLoop.Load.
	/// </summary>
	[Fact]
	public void ThePatchFetchesTheTablesAndTheTableLoadReadsEveryOneItNames()
	{
		List<string> dataErrors = new List<string>();
		string data = Start( 150, dataErrors );

		Assert.True( MonoPatch.patch_completed );
		Assert.Empty( dataErrors );
		Assert.True( File.Exists( Path.Combine( data, "ndt", "audio_bgm_set.txt" ) ) );
		Assert.Contains( "14_village_01", NrTSingleton<TableAudioBgmSet>.Instance.GetList( "territory" ) );
	}

	[Fact]
	public void TheTerritoryPlaysItsBackgroundMusicSet()
	{
		Start( 150, new List<string>() );

		// As the mode choice's territory button does.
		StageSystem.ReserveMoveStage( new TerritoryStage() );
		Run( 30 );

		Assert.Equal( Scene.Type.TERRITORY, Scene.CurScene );
		AudioSource[] music = GameObject.Find( "@AudioManager" ).GetComponentsInChildren<AudioSource>();
		Assert.Contains( music, source => source.isPlaying && source.clip == AudioManager.Instance.PlayingBGM );
	}

	/// <summary>
	/// The cash shop's pack -> GS_ITEM_PURCHASE_INFO_GET_REQ -> Billing_Base.PurchaseItem: no store
	/// was set up with the billing server (its stand-in offers nothing), so the purchase ends in the
	/// billing code's own error box.
	/// </summary>
	[Fact]
	public void APurchaseIsStartedAndRefusedUnpaid()
	{
		Start( 150, new List<string>() );
		// An account of master level 100, the level that may pay.
		NrTSingleton<CUser>.Instance.MasterLevel = 100;

		GameObject cash = GameObject.Find( "UIEventCash" );
		cash.SendMessage( "OnClickBuyCash04900", cash );
		UIFormManager.Instance.FindUIForm<MessageBoxDlg>( "CommonPanel_New" ).GetControl<UIButton>( "Button_Yes" ).SendMessage( "OnClick" );
		Run( 30 );

		MessageBoxDlg box = UIFormManager.Instance.FindUIForm<MessageBoxDlg>( "CommonPanelOneButtonL_New" );
		Assert.True( box.Visible );
		Assert.Equal( ValtaNix.NTextManager.Instance.GetText( "Interface", 2106 ), box.GetControl<UILabel>( "Label_Contents" ).text );
		Assert.False( BillingManager.Instance.InitPass );
	}
}
