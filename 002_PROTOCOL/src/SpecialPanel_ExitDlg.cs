using UnityEngine;

/// <summary>
/// The exit prompt that the back key opens when no other prompt applies: Yes quits the
/// application, No closes the prompt.
/// </summary>
public class SpecialPanel_ExitDlg : UIForm
{
	UIButtonEx _buttonYes;
	UIButtonEx _buttonNo;

	public override void BindUIControls()
	{
		this.BindControl<UIButtonEx>( UIObject.transform, ref _buttonYes, "Button_Yes" );
		this.BindControl<UIButtonEx>( UIObject.transform, ref _buttonNo, "Button_No" );
	}

	public override void BindUIEvents()
	{
		BindEvent( _buttonYes, OnClickYes );
		BindEvent( _buttonNo, OnClickNo );
	}

	void OnClickYes()
	{
		Application.Quit();
	}

	void OnClickNo()
	{
		Close();
	}
}
