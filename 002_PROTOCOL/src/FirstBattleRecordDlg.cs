using System.Collections.Generic;
using PROTOCOL.COMMON;
using UnityEngine;

/// <summary>
/// "First_BattleRecord_New2": the battle record shown after the first battle: the bonus rice and a
/// row for each battle ("Record1", ...: the attacker's name, level and score, victory or defeat);
/// while it is visible the main screens hold back their promotion highlights.
/// </summary>
public class FirstBattleRecordDlg : UIForm
{
	UIButtonEx _buttonClose;
	UILabel _labelBonusRice;

	public override void BindUIControls()
	{
		this.BindControl<UIButtonEx>(UIObject.transform, ref _buttonClose, "CloseButton");
		this.BindControl<UILabel>(UIObject.transform, ref _labelBonusRice, "Label_BonusRice");
	}

	public override void BindUIEvents()
	{
		BindEvent(_buttonClose, Close);
	}

	public void SetRecord(long bonusRice, List<PLUNDER_RESULT_INFO> infos)
	{
		if (null != _labelBonusRice)
		{
			_labelBonusRice.text = bonusRice.ToString("N0");
		}

		for (int i = 0; i < infos.Count; i++)
		{
			Transform row = NkUtil.GetChildNoRecursive(UIObject.transform, "Record" + (i + 1));
			if (null == row)
			{
				continue;
			}
			SetLabel(row, "Label_Name", TKString.NEWString(infos[i].ID));
			SetLabel(row, "Label_Level", infos[i].Level.ToString());
			SetLabel(row, "Label_Score", infos[i].Score.ToString("N0"));
			Transform victory = NkUtil.GetChildNoRecursive(row, "TextBox_Victory");
			Transform defeat = NkUtil.GetChildNoRecursive(row, "TextBox_Defeat");
			if (null != victory && null != defeat)
			{
				victory.gameObject.SetActive(infos[i].IsWinner != 0);
				defeat.gameObject.SetActive(infos[i].IsWinner == 0);
			}
		}
	}

	void SetLabel(Transform row, string name, string text)
	{
		UILabel label = UITool.GetControl<UILabel>(row, name);
		if (null != label)
		{
			label.text = text;
		}
	}
}
