/*
 * Tests the form manager against a small scene hierarchy built in code. Each test first builds or
 * reuses the UI root chain. It then opens forms through the manager singleton or the message box
 * singleton and drives them by sending "OnClick" or calling their handlers directly. Finally it
 * asserts on visibility, parent, label text and the calls its callbacks recorded. The singletons
 * and scene objects outlive each test, so forms opened by one test are still held when the next
 * one runs.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit runs the tests of one collection one at a time, which keeps these tests from touching the
/// shared singletons and scene at once.
/// </summary>
[Collection( "Stages" )]
public class UIFormManagerTests
{
	/// <summary> The part of the first scene that dialogs hang under. </summary>
	internal static void BuildUIRoot()
	{
		// Returning early on an existing root means repeated calls across tests reuse one
		// hierarchy rather than stacking duplicate roots under the same name.
		if ( GameObject.Find( "UI Root (2D)" ) != null )
			return;

		// Builds the chain root, then Cam05_NGUI, then Anchor; the first test expects an opened
		// dialog to end up under the manager's anchor.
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
		// Type 6 must match the Contents_Type6 child that the label check below reads the string
		// from.
		dlg.Open( 6 );

		Assert.True( dlg.Visible );
		Assert.Same( UIFormManager.Instance.uiAnchor.transform, dlg.transform.parent );
		// Type 6's own contents carry the string.
		Assert.Equal( "guild", NkUtil.GetChild( NkUtil.GetChild( dlg.UIObject.transform, "Contents_Type6" ), "Label_Contents" ).GetComponent<UILabel>().text );

		// Unity's SendMessage calls OnClick on the button object's components, much as a real
		// click would.
		dlg.GetControl<UIButtonEx>( "Button_Yes" ).SendMessage( "OnClick" );

		// Only the yes delegate may run, and it must receive the user data bound with
		// Set_Delegate.
		Assert.Equal( new[] { "yes user data" }, answers );
		Assert.False( dlg.Visible );
	}

	[Fact]
	public void AMessageBoxOpensAndItsOkRunsTheBoundCallbackWithItsUserDataAndClosesIt()
	{
		BuildUIRoot();
		var answers = new List<string>();

		NrTSingleton<MessageBox>.Instance.SetMessage( MessageBox.Type.MESSAGEBOX_TYPE2, data => answers.Add( data ), null, "title", "contents", "user data" );
		// The box is found by the prefab name of the one-button panel that a TYPE2 message opens.
		MessageBoxDlg box = UIFormManager.Instance.FindUIForm<MessageBoxDlg>( "CommonPanelOneButton_New" );

		Assert.True( box.Visible );
		Assert.Equal( "contents", box.GetControl<UILabel>( "Label_Contents" ).text );

		box.GetControl<UIButton>( "Button_Yes" ).SendMessage( "OnClick" );

		Assert.Equal( new[] { "user data" }, answers );
		Assert.False( box.Visible );
	}

	/// <summary> A box opened without a close callback does not run the one of the box before it when closed. </summary>
	[Fact]
	public void AMessageBoxsCloseRunsNoCloseCallbackOfAnEarlierBox()
	{
		BuildUIRoot();
		var answers = new List<string>();

		NrTSingleton<MessageBox>.Instance.SetMessage( MessageBox.Type.MESSAGEBOX_TYPE2, null, null, data => answers.Add( data ), "title", "first", "first", TsLoadRequest.LoadType.None );
		MessageBoxDlg box = UIFormManager.Instance.FindUIForm<MessageBoxDlg>( "CommonPanelOneButton_New" );
		box.OnClick_Yes();
		// The second message opens on the same form object, so closing it shows whether the first
		// message's delegate is still bound.
		NrTSingleton<MessageBox>.Instance.SetMessage( MessageBox.Type.MESSAGEBOX_TYPE2, null, null, "title", "second", "second" );
		box.OnClick_Close();

		Assert.Empty( answers );
		Assert.False( box.Visible );
	}

	[Fact]
	public void EscapeClosesOnlyTheNewestFormAndOnlyWhenItIsAPopupAndTheClosedFormGoesInactive()
	{
		BuildUIRoot();
		UIFormManager manager = UIFormManager.Instance;
		// Clears forms left open by earlier tests, so the counts below start from zero.
		manager.CloseUIFormAll();

		SpecialMsgBoxDlg main = manager.OpenUIForm<SpecialMsgBoxDlg>( "SpecialPanel" );
		FindingEnemyDlg popup = manager.OpenUIForm<FindingEnemyDlg>( "FindingEnemy_NEW2" );
		main.UIType = UIForm.eUIType.UT_MAIN;
		popup.UIType = UIForm.eUIType.UI_POPUP;
		// Only the form marked as a popup is counted.
		Assert.Equal( 1, manager.GetPopUpUICount() );

		manager.GetKeyDown_Escape();
		Assert.False( popup.Visible );
		Assert.False( popup.UIObject.activeSelf );
		Assert.True( main.Visible );

		// The newest remaining form is a main form, so Escape leaves it open.
		manager.GetKeyDown_Escape();
		Assert.True( main.Visible );

		// The lower-case name still finds the form, so the lookup here ignores case.
		Assert.Same( main, manager.CloseUIForm( "specialpanel" ) );
		Assert.False( main.Visible );
		Assert.Null( manager.CloseUIForm( "NoSuchPanel" ) );
		Assert.Equal( 0, manager.GetOpenListCount() );
	}

	[Fact]
	public void DeletingOneFormOfATypeLeavesTheOtherFormOfThatTypeFindable()
	{
		BuildUIRoot();
		UIFormManager manager = UIFormManager.Instance;
		MessageBoxDlg kept = manager.GetUIForm<MessageBoxDlg>( "CommonPanelOneButton_New" );
		MessageBoxDlg deleted = manager.GetUIForm<MessageBoxDlg>( "CommonPanel_New" );

		var others = new List<string>();
		// Lists every form except the one to delete; DeleteAllForm treats these names as forms to
		// keep.
		foreach ( KeyValuePair<System.Type, List<UIForm>> pair in manager.hash_UIFormInst )
			foreach ( UIForm form in pair.Value )
				if ( form != deleted )
					others.Add( form.UIObject.name );
		manager.DeleteAllForm( others.ToArray() );

		Assert.Null( manager.FindUIForm<MessageBoxDlg>( "CommonPanel_New" ) );
		Assert.Same( kept, manager.FindUIForm<MessageBoxDlg>( "CommonPanelOneButton_New" ) );
	}

	/// <summary> A handler object under the event root; it records the calls it gets. </summary>
	public class ClickRecorder : MonoBehaviour
	{
		/// <summary>
		/// Each handler appends its own tag, so a doubled or missing call shows up in the asserts.
		/// </summary>
		public List<string> Calls = new List<string>();
		public void OnFirst() { Calls.Add( "first" ); }
		public void OnSecond() { Calls.Add( "second" ); }
	}

	[Fact]
	public void AButtonWithTwoStoredHandlersRunsBothAfterItsEventDataRebindsThem()
	{
		GameObject handlers = new GameObject( "Handlers" );
		GameObject first = new GameObject( "First" );
		first.transform.parent = handlers.transform;
		GameObject second = new GameObject( "Second" );
		second.transform.parent = handlers.transform;
		ClickRecorder firstRecorder = first.AddComponent<ClickRecorder>();
		ClickRecorder secondRecorder = second.AddComponent<ClickRecorder>();

		GameObject panel = new GameObject( "Panel" );
		GameObject buttonObject = new GameObject( "Button" );
		buttonObject.transform.parent = panel.transform;
		UIButton button = buttonObject.AddComponent<UIButton>();
		button.onClick.Add( new EventDelegate( firstRecorder, "OnFirst" ) );
		button.onClick.Add( new EventDelegate( secondRecorder, "OnSecond" ) );

		UIEventData data = panel.AddComponent<UIEventData>();
		data.Set_UITarget( panel );
		// After the event data points at the handler root, one click must reach each stored
		// handler exactly once.
		data.Set_EventData( handlers.transform );
		button.SendMessage( "OnClick" );

		Assert.Equal( new[] { "first" }, firstRecorder.Calls );
		Assert.Equal( new[] { "second" }, secondRecorder.Calls );
	}
}
