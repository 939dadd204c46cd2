using UnityEngine;

/// <summary>
/// "UpdateNotify_New": the client has been updated; OK ends the application so that the new one
/// starts.
/// </summary>
public class UpdateNoticeDlg : UIForm
{
	UIButtonEx _buttonOk;

	public override void BindUIControls()
	{
		this.BindControl<UIButtonEx>(UIObject.transform, ref _buttonOk, "Button_OK");
	}

	public override void BindUIEvents()
	{
		BindEvent(_buttonOk, OnClickOk);
	}

	void OnClickOk()
	{
		Close();
		Application.Quit();
	}
}
