using System;
using System.Threading;
using Teldetec.Framework.Stage;
using UnityEngine;
using Xunit;

/// <summary>
/// PvP as the logged-in player reaches it (the Player's start against the stand-ins): the game
/// server's quest states end the tutorial, whose quest opens PvP and its free and ranking battles
/// (contents_constant rows 10000-10003).
/// </summary>
[Collection( "Stages" )]
public class PvpJobTests : IDisposable
{
	/// <summary>
	/// Also the installation help of this login, released (its battle gone) with the PvP stage: the
	/// next start sets up its own.
	/// </summary>
	public void Dispose()
	{
		new LoginJobTests().Dispose();
		typeof( NrTSingleton<LoginStageGameHelp> ).GetField( "instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static ).SetValue( null, null );
	}

	static MainDlg Login()
	{
		// The tables come with the patch, as on a first start.
		MonoPatch.patch_completed = false;
		new LoginJobTests().Dispose();
		LoginJobTests.Start( "1111", 400 );
		return UIFormManager.Instance.FindUIForm<MainDlg>( "yMainUI_New6" );
	}

	/// <summary> Frames as the Player runs them, whose device ends a movie at once. </summary>
	internal static bool Run( Func<bool> done, int frames )
	{
		for ( int i = 0; i < frames && !done(); i++ )
		{
			EngineLoop.Step();
			if ( NrTSingleton<MoviePlayer>.Instance.IsPlaying() )
			{
				GameObject.Find( "@MainFrameWork" ).SendMessage( "AudioPlay", "0" );
			}
			Thread.Sleep( 2 );
		}
		return done();
	}

	static PVP_MainUIDlg Lobby()
	{
		return UIFormManager.Instance.FindUIForm<PVP_MainUIDlg>( "PVP_MainUI6" );
	}

	static void Press( UIForm form, string control )
	{
		NkUtil.GetChild( form.UIObject.transform, control ).gameObject.SendMessage( "OnClick" );
	}

	/// <summary>
	/// The main screen's PvP button enters PvPStage and its lobby, whose unlock effect opens the free
	/// battle (GS_USER_ACTION_FLAG_SET_REQ, flag 41); that is the beginner task, whose reward is taken
	/// from its guide (GS_PVP_ACHIEVEMENT_BASIC_COMPLETE_REQ); the lobby's Territory button returns.
	/// </summary>
	[Fact]
	public void TheMainScreensPvPButtonEntersTheLobbyItsBeginnerRewardIsTakenAndItsTerritoryButtonReturns()
	{
		Press( Login(), "Button_PVP" );
		Assert.True( Run( () => Lobby() != null && NrTSingleton<CUser>.Instance.GetActionFlag( 41 ), 600 ) );
		Assert.Equal( Scene.Type.PVP, Scene.CurScene );
		Assert.True( Lobby().Visible );

		Press( Lobby(), "RewardGet_Button1" );
		NpcGuideDlg guide = UIFormManager.Instance.FindUIForm<NpcGuideDlg>( "SoldierMakeGuide_New" );
		Assert.Equal( "Open the free battle and take 10 jade.", guide.GetControl<UILabel>( "Label_Info" ).text );
		guide.GetControl<UIButtonEx>( "Button_RewardGet" ).SendMessage( "OnClick" );
		Assert.True( Run( () => NrTSingleton<CPvPAchievementBasic>.Instance.IsComplete( 1 ), 300 ) );

		Press( Lobby(), "Button_Territory" );
		Assert.True( Run( () => Scene.CurScene == Scene.Type.TERRITORY, 600 ) );
	}

	/// <summary> The mode choice's PvP side (as the table load opens the choice) opens the lobby. </summary>
	[Fact]
	public void TheModeChoicesPvPSideOpensTheLobby()
	{
		Login();
		SelectModeDlg mode = UIFormManager.Instance.GetUIForm<SelectModeDlg>( "SelectMode_New" );
		mode.Open();
		mode.GetControl<UIButton>( "Sprite_R" ).SendMessage( "OnClick" );
		Assert.True( Run( () => Lobby() != null && Lobby().Visible, 300 ) );
	}
}
