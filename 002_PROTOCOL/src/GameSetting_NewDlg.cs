using UnityEngine;

/// <summary>
/// "GameSetting_New4": the settings screen, with the player's introduction and the logout.
/// </summary>
public class GameSetting_NewDlg : UIForm
{
	UILabel _labelIntroduction;
	UIButtonEx _buttonLogout;
	UIButtonEx _buttonClose;

	public override void BindUIControls()
	{
		this.BindControl<UILabel>(UIObject.transform, ref _labelIntroduction, "Label_Introduction");
		this.BindControl<UIButtonEx>(UIObject.transform, ref _buttonLogout, "Button_Logout");
		this.BindControl<UIButtonEx>(UIObject.transform, ref _buttonClose, "CloseButton");
	}

	public override void BindUIEvents()
	{
		BindEvent(_buttonLogout, logout_clear);
		BindEvent(_buttonClose, Close);
	}

	public override void Open()
	{
		base.Open();
		UpdateIntroduction();
	}

	/// <summary> Shows the introduction the user has now. </summary>
	public void UpdateIntroduction()
	{
		if (null != _labelIntroduction)
		{
			_labelIntroduction.text = NrTSingleton<CUser>.Instance.Introduction;
		}
	}

	/// <summary> Closes the screen and logs out: the saved login is cleared and the login stage follows. </summary>
	public void logout_clear()
	{
		Close();
		NrTSingleton<LoginStageWorker>.Instance.LogoutProgress();
	}
}
