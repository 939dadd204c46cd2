/*
 * Opens the PvP battle dialog from its prefab in Resources through the form manager. It then
 * presses the bottom-left buttons by sending OnClick, and checks the auto-production sprite's
 * alpha, the dialog's click counter and the smart-ping choice panel.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The PvP battle dialog over its prefab, in the PvP scene's objects (the main camera, UIEventPvp).
/// </summary>
[Collection( "Stages" )]
public class AttackMainPvPDlgTests
{
	[Fact]
	public void TheBottomLeftButtonsTurnAutomaticProductionOnAndOffAndOpenTheSmartPingChoice()
	{
		UIFormManagerTests.BuildUIRoot();
		// Each object is made only when absent, because tests in the Stages collection share one
		// scene and may have left it there.
		if ( GameObject.Find( "UIEventPvp" ) == null )
			new GameObject( "UIEventPvp" ).AddComponent<UIEventPvp>();
		if ( GameObject.Find( "Main Camera" ) == null )
			new GameObject( "Main Camera" ).AddComponent<MainCameraController>();

		AttackMainPvPDlg dlg = UIFormManager.Instance.OpenUIForm<AttackMainPvPDlg>( "AttackMain_PVP10", TsLoadRequest.LoadType.Resources );
		AttackMainPvPDlg.BottomLeftCtrl ctrl = dlg._bottomLeftCtrl;

		ctrl.Button_AutoMake.SendMessage( "OnClick" );
		Assert.Equal( 1f, ctrl.Sprite_AutoMake.alpha );
		// The second click turns the sprite back off, and the counter counts both clicks, so it
		// reads 2.
		ctrl.Button_AutoMake.SendMessage( "OnClick" );
		Assert.Equal( 0f, ctrl.Sprite_AutoMake.alpha );
		Assert.Equal( 2, dlg.quest_ClickCount_AutoMake );

		Assert.False( ctrl.Trans_SelectSmartPing.gameObject.activeSelf );
		ctrl.Button_SmartPing.SendMessage( "OnClick" );
		Assert.True( dlg.IsSmartPing );
		Assert.True( ctrl.Trans_SelectSmartPing.gameObject.activeSelf );
	}
}
