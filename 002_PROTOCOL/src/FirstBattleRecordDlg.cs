using UnityEngine;

/// <summary>
/// "First_BattleRecord_New2": the battle record shown after the first battle; while it is visible
/// the main screens hold back their promotion highlights.
/// </summary>
public class FirstBattleRecordDlg : UIForm
{
	UIButtonEx _buttonClose;

	public override void BindUIControls()
	{
		this.BindControl<UIButtonEx>(UIObject.transform, ref _buttonClose, "CloseButton");
	}

	public override void BindUIEvents()
	{
		BindEvent(_buttonClose, Close);
	}
}
