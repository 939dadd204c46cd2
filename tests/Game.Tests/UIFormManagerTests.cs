using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection( "Stages" )]
public class UIFormManagerTests
{
	/// <summary> The part of the first scene that dialogs hang under. </summary>
	internal static void BuildUIRoot()
	{
		if ( GameObject.Find( "UI Root (2D)" ) != null )
			return;

		GameObject uiRoot = new GameObject( "UI Root (2D)" );
		GameObject camera = new GameObject( "Cam05_NGUI" );
		camera.transform.parent = uiRoot.transform;
		new GameObject( "Anchor" ).transform.parent = camera.transform;
	}

	[Fact]
	public void ADialogOpensOverItsPrefabAndItsBoundButtonRunsTheCallbackAndClosesIt()
	{
		BuildUIRoot();
		var answers = new List<string>();

		SpecialMsgBoxDlg dlg = UIFormManager.Instance.GetUIForm<SpecialMsgBoxDlg>( "SpecialPanel" );
		dlg.Set_StrData( "guild" );
		dlg.Set_Delegate( data => answers.Add( "yes " + data ), data => answers.Add( "no " + data ), "user data" );
		dlg.Open( 6 );

		Assert.True( dlg.Visible );
		Assert.Same( UIFormManager.Instance.uiAnchor.transform, dlg.transform.parent );
		// Type 6's own contents carry the string.
		Assert.Equal( "guild", NkUtil.GetChild( NkUtil.GetChild( dlg.UIObject.transform, "Contents_Type6" ), "Label_Contents" ).GetComponent<UILabel>().text );

		dlg.GetControl<UIButtonEx>( "Button_Yes" ).SendMessage( "OnClick" );

		Assert.Equal( new[] { "yes user data" }, answers );
		Assert.False( dlg.Visible );
	}

	[Fact]
	public void AMessageBoxOpensAndItsOkRunsTheBoundCallbackWithItsUserDataAndClosesIt()
	{
		BuildUIRoot();
		var answers = new List<string>();

		NrTSingleton<MessageBox>.Instance.SetMessage( MessageBox.Type.MESSAGEBOX_TYPE2, data => answers.Add( data ), null, "title", "contents", "user data" );
		MessageBoxDlg box = UIFormManager.Instance.FindUIForm<MessageBoxDlg>( "CommonPanelOneButton_New" );

		Assert.True( box.Visible );
		Assert.Equal( "contents", box.GetControl<UILabel>( "Label_Contents" ).text );

		box.GetControl<UIButton>( "Button_Yes" ).SendMessage( "OnClick" );

		Assert.Equal( new[] { "user data" }, answers );
		Assert.False( box.Visible );
	}

	[Fact]
	public void EscapeClosesOnlyTheNewestFormAndOnlyWhenItIsAPopupAndTheClosedFormGoesInactive()
	{
		BuildUIRoot();
		UIFormManager manager = UIFormManager.Instance;
		manager.CloseUIFormAll();

		SpecialMsgBoxDlg main = manager.OpenUIForm<SpecialMsgBoxDlg>( "SpecialPanel" );
		FindingEnemyDlg popup = manager.OpenUIForm<FindingEnemyDlg>( "FindingEnemy_NEW2" );
		main.UIType = UIForm.eUIType.UT_MAIN;
		popup.UIType = UIForm.eUIType.UI_POPUP;
		Assert.Equal( 1, manager.GetPopUpUICount() );

		manager.GetKeyDown_Escape();
		Assert.False( popup.Visible );
		Assert.False( popup.UIObject.activeSelf );
		Assert.True( main.Visible );

		manager.GetKeyDown_Escape();
		Assert.True( main.Visible );

		Assert.Same( main, manager.CloseUIForm( "specialpanel" ) );
		Assert.False( main.Visible );
		Assert.Null( manager.CloseUIForm( "NoSuchPanel" ) );
		Assert.Equal( 0, manager.GetOpenListCount() );
	}
}
