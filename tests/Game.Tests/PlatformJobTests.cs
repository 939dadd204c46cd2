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
	/// The started program goes with the test: its scene, its game-server link and its patch.
	/// </summary>
	public void Dispose()
	{
		PROTOCOL.BaseNet_Game.GetInstance().Quit();
		EngineLoop.Reset();
		MonoPatch.patch_completed = false;
	}

	internal static string Start( int frames, List<string> dataErrors, string id = "tester", string password = "1111" )
	{
		EngineLoop.Reset();
		// As in a new process: an earlier login's tables, territory and installation help gone.
		new LoginJobTests().Dispose();
		string data = Path.Combine( Path.GetTempPath(), "platform-test-" + Guid.NewGuid().ToString( "N" ) );
		Directory.CreateDirectory( data );
		// The patch's local root, which the game reads from persistentDataPath once a process.
		DEFINE.PatchDefine.localRoot = data;
		File.WriteAllText( Path.Combine( data, NPatch.Launcher.PATCH_LIST_NAME ), "ndt/audio_bgm_set.txt\t0\t0\n" );
		Application.RegisterLogCallback( ( text, stack, type ) => { if ( type != LogType.Log && text.Contains( Path.Combine( data, "ndt" ) ) ) dataErrors.Add( text ); } );
		Assert.Equal( 0, Program.Main( new[] { "--frames", frames.ToString(), "--data", data, "--server", StandInServers.RootUrl, "--id", id, "--password", password } ) );
		Application.RegisterLogCallback( null );
		return data;
	}

	internal static void Run( int frames )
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
	public void TheTerritoryPlaysItsBackgroundMusicSetAndItsAmbience()
	{
		Start( 150, new List<string>() );

		// As the mode choice's territory button does; the set's cross-fade streams its track in
		// and fades it up to 0.4 (the title music has no clip here).
		StageSystem.ReserveMoveStage( new TerritoryStage() );
		Run( 60 );

		Assert.Equal( Scene.Type.TERRITORY, Scene.CurScene );
		AudioSource[] music = GameObject.Find( "@AudioManager" ).GetComponentsInChildren<AudioSource>();
		AudioSource bgm = Array.Find( music, source => source.isPlaying && source.clip != null && source.clip == AudioManager.Instance.PlayingBGM );
		Assert.Equal( 0.4f, bgm.volume );
		// Its ambience plays too, with no sound pack to wait for (no clip: no art here).
		Assert.True( Array.Exists( music, source => source.name == "AudioAMB" && source.isPlaying ) );
	}

	/// <summary>
	/// The cash shop's pack -> GS_ITEM_PURCHASE_INFO_GET_REQ -> Billing_Base.PurchaseItem, billing
	/// set up as the territory loaded: the billing server refuses it unpaid, and the billing code
	/// takes its error path (OnError).
	/// </summary>
	[Fact]
	public void APurchaseIsStartedAndRefusedUnpaid()
	{
		// The GM account, of master level 100, the level that may pay.
		Start( 150, new List<string>(), "gm", "gm" );

		List<string> errors = new List<string>();
		Application.RegisterLogCallback( ( text, stack, type ) => { if ( type == LogType.Error && text.StartsWith( "빌링" ) ) errors.Add( text ); } );

		GameObject cash = GameObject.Find( "UIEventCash" );
		cash.SendMessage( "OnClickBuyCash04900", cash );
		UIFormManager.Instance.FindUIForm<MessageBoxDlg>( "CommonPanel_New" ).GetControl<UIButton>( "Button_Yes" ).SendMessage( "OnClick" );
		Run( 30 );
		Application.RegisterLogCallback( null );

		Assert.Equal( new[] { "빌링 - 에러 [0] - unpaid" }, errors );
	}

	/// <summary>
	/// Once billing is set up (the store supported, the billing server's item list read), a listed
	/// item's purchase asks the billing server for its key, which refuses it unpaid, and the billing
	/// code takes its error path (OnError); an item not on the list is refused before that.
	/// </summary>
	[Fact]
	public void AListedItemIsRefusedUnpaidByTheBillingServerAndAnUnlistedOneBeforeIt()
	{
		EngineLoop.Reset();
		Program.BuildFirstScene();
		EngineLoop.Step();
		List<string> errors = new List<string>();
		Application.RegisterLogCallback( ( text, stack, type ) => { if ( type == LogType.Error && text.StartsWith( "빌링" ) ) errors.Add( text ); } );
		Billing_Base billing = BillingManager.Instance.getBillingBase();
		BillingManager.Instance.InitPass = true;
		Assert.True( billing.NServerToItemList( "[Table]\n1\tcom.example.projecttt.cash.1100\n" ) );
		Assert.Equal( "com.example.projecttt.cash.1100", billing.findITEMINFO( 1 ).getITEMID() );

		billing.PurchaseItem( 1, "tester", 10001, "0_0", 2 );
		billing.PurchaseItem( 1, "tester", 10001, "0_0", 1 );
		EngineLoop.Step();
		Application.RegisterLogCallback( null );

		Assert.Equal( 2, errors.Count );
		Assert.StartsWith( "빌링 - 에러 [303]", errors[ 0 ] );
		Assert.False( BillingManager.Instance.isBS );
	}
}
