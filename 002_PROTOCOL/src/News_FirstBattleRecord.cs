/*
 * News item that, when shown, opens the first battle record dialog with the bonus rice and the
 * plunder results given at construction.
 */
using System.Collections.Generic;
using PROTOCOL.COMMON;

/// <summary>
/// The battle record shown after the first battles (First_BattleRecord_New2).
/// </summary>
public class News_FirstBattleRecord : News
{
	long bonusRice;
	List<PLUNDER_RESULT_INFO> infos;

	public News_FirstBattleRecord(long bonusRice, List<PLUNDER_RESULT_INFO> infos)
	{
		this.bonusRice = bonusRice;
		this.infos = infos;
	}

	public override bool Show()
	{
		FirstBattleRecordDlg dlg = UIFormManager.Instance.GetUIForm<FirstBattleRecordDlg>("First_BattleRecord_New2", "UI Root (2D)", TsLoadRequest.LoadType.None);
		// If no dialog is returned, Show reports false and nothing is opened.
		if (null == dlg)
			return false;

		// The record is set before Open, and form keeps the dialog once it is open.
		dlg.SetRecord(bonusRice, infos);
		dlg.Open();
		form = dlg;
		return true;
	}
}
