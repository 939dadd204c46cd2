using UnityEngine;

/// <summary>
/// "GameSetting_New4": the settings screen, with the player's introduction, the logout and the
/// quality choice (low, medium, high: QualitySettingStage loads the chosen tier's packages).
/// </summary>
public class GameSetting_NewDlg : UIForm
{
	UILabel _labelIntroduction;
	UIButtonEx _buttonLogout;
	UIButtonEx _buttonClose;
	UIButtonEx[] _buttonQuality = new UIButtonEx[(int)QualityManager.eQualityType.QT_MAX];

	public override void BindUIControls()
	{
		this.BindControl<UILabel>(UIObject.transform, ref _labelIntroduction, "Label_Introduction");
		this.BindControl<UIButtonEx>(UIObject.transform, ref _buttonLogout, "Button_Logout");
		this.BindControl<UIButtonEx>(UIObject.transform, ref _buttonClose, "CloseButton");
		for (int i = 0; i < _buttonQuality.Length; i++)
		{
			this.BindControl<UIButtonEx>(UIObject.transform, ref _buttonQuality[i], "Button_Quality" + i);
		}
	}

	public override void BindUIEvents()
	{
		BindEvent(_buttonLogout, logout_clear);
		BindEvent(_buttonClose, Close);
		for (int i = 0; i < _buttonQuality.Length; i++)
		{
			QualityManager.eQualityType type = (QualityManager.eQualityType)i;
			BindEvent(_buttonQuality[i], () => OnClickQuality(type));
		}
	}

	/// <summary>
	/// A tier other than the one in use is kept in the settings (saved once its packages have
	/// loaded) and entered through QualitySettingStage.
	/// </summary>
	void OnClickQuality(QualityManager.eQualityType type)
	{
		if (type == QualityManager.Instance.GetQualityType())
		{
			return;
		}
		Close();
		NrTSingleton<GameSetting>.Instance.set_quality(type);
		QualityManager.Instance.ChagneQualityType(type);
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
