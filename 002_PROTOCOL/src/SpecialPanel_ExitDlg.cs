using UnityEngine;

/// <summary>
/// "SpecialPanel_Exit": asks whether to leave the game; Yes saves the sound settings and quits.
/// </summary>
public class SpecialPanel_ExitDlg : UIForm
{
	UIButtonEx _buttonYes;
	UIButtonEx _buttonNo;

	public override void BindUIControls()
	{
		var transButtonType = NkUtil.GetChildNoRecursive(UIObject.transform, "Button_Type2");
		if (null != transButtonType)
		{
			this.BindControl<UIButtonEx>(transButtonType, ref _buttonYes, "Button_Yes");
			this.BindControl<UIButtonEx>(transButtonType, ref _buttonNo, "Button_No");
		}
	}

	public override void BindUIEvents()
	{
		BindEvent(_buttonYes, OnClickYes);
		BindEvent(_buttonNo, Close);
	}

	void OnClickYes()
	{
		Close();
		NrTSingleton<GameSetting>.Instance.save_music_sfx();
		Application.Quit();
	}
}
