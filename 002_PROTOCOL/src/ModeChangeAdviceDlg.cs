using UnityEngine;

/// <summary>
/// "ModeChangeAdvice": advises the player of a mode that has opened (auto war, PvP).
/// </summary>
public class ModeChangeAdviceDlg : UIForm
{
	UIButtonEx _buttonOk;

	public override void BindUIControls()
	{
		this.BindControl<UIButtonEx>(UIObject.transform, ref _buttonOk, "Button_OK");
	}

	public override void BindUIEvents()
	{
		BindEvent(_buttonOk, Close);
	}
}
