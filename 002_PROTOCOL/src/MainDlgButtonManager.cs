/*
 * Tracks which MAIN-group UI-level entries the user has unlocked and highlights the ones that
 * became available after a baseline was taken. InitOldEncounters records the types that are
 * already unlocked. UpdateNewArrivals moves any later unlocks into a pending list.
 * UpdatePromotion, polled repeatedly, hands that list to the main dialog and plays a circle effect
 * on the button objects the dialog returns. Those objects are kept until the next pass, which
 * first sets their default colour alpha back to 1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Teldetec.Framework.Stage;

public class MainDlgButtonManager : NrTSingleton<MainDlgButtonManager>
{
	/// <summary>
	/// Time of the last pass that got past the throttle in UpdatePromotion; Initialize sets it, and
	/// if Initialize is never called it keeps DateTime's default, which lets the first pass
	/// through.
	/// </summary>
	DateTime lastUpdated;

	/// <summary>
	/// Every type seen unlocked so far; a type in here is never reported as new again.
	/// </summary>
	List<string> _oldEncounters = new List<string>();
	List<string> _newArrivals = new List<string>();
	/// <summary>
	/// Button objects the main dialog filled on the previous highlight pass.
	/// </summary>
	List<GameObject> _goNewArrivals = new List<GameObject>();

	private MainDlgButtonManager() {}

	public bool Initialize()
	{
		lastUpdated = DateTime.Now;

		return true;
	}

	/// <summary>
	/// Must run before UpdateNewArrivals: it resets the baseline to what is unlocked now, and
	/// without it every unlocked entry would count as new.
	/// </summary>
	public void InitOldEncounters()
	{
		_oldEncounters.Clear();
		_newArrivals.Clear();

		int nPalaceLv = NrTSingleton<CTerritory>.Instance.GetPalaceLevel();
		string strGroup = "MAIN";

		SortedDictionary<int, NrUILevel> tableUILevel = NrTSingleton<TableUILevel>.Instance.GetList(nPalaceLv,
		                                                                                            strGroup);
		if (null != tableUILevel) {
			foreach (NrUILevel uiLevel in tableUILevel.Values) {
				if (null == uiLevel) continue;

				bool bAction = NrTSingleton<CUser>.Instance.GetActionFlag(uiLevel.ConditionFlag);
				if (false == bAction) continue;

				if (false == _oldEncounters.Contains(uiLevel.Type)) {
					_oldEncounters.Add(uiLevel.Type);
				}
			}
		}
	}

	public void UpdateNewArrivals()
	{
		int nPalaceLv = NrTSingleton<CTerritory>.Instance.GetPalaceLevel();
		string strGroup = "MAIN";

		SortedDictionary<int, NrUILevel> tableUILevel = NrTSingleton<TableUILevel>.Instance.GetList(nPalaceLv,
		                                                                                            strGroup);
		if (null == tableUILevel) return;
		foreach (NrUILevel uiLevel in tableUILevel.Values) {
			if (null == uiLevel) continue;

			bool bAction = NrTSingleton<CUser>.Instance.GetActionFlag(uiLevel.ConditionFlag);
			if (false == bAction) continue;

			// Only a type missing from the baseline counts as new, and it is added to the baseline
			// at once, so a later call won't report it twice.
			if (false == _oldEncounters.Contains(uiLevel.Type)) {
				_oldEncounters.Add(uiLevel.Type);

				if (false == _newArrivals.Contains(uiLevel.Type)) {
					_newArrivals.Add(uiLevel.Type);
				}
			}
		}
	}

	public void UpdatePromotion()
	{
		if (Scene.CurScene != Scene.Type.MAIN) return;

		// Ticks are 100 ns, so dividing by 10000 gives milliseconds. Example: with the last pass
		// at 10,000 ms, a call at 11,500 ms returns because 11,500 < 12,000; a call at 12,000 ms
		// goes on.
		Int64 ticksTime = DateTime.Now.Ticks / 10000;
		Int64 ticksOldTime = lastUpdated.Ticks / 10000;
		if (ticksTime < ticksOldTime + 2000) {
			return;
		}
		// The timestamp is taken before the dialog checks below, so a pass blocked by the loading
		// screen, the NPC guide or the battle record dialog still waits another 2 seconds.
		lastUpdated = DateTime.Now;

		LoadingDlg loadingDlg = UIFormManager.Instance.FindUIForm<LoadingDlg>("LoadingNew");
		if (null != loadingDlg && loadingDlg.IsShow()) {
			return;
		}

		if (NrTSingleton<NpcGuide>.Instance.IsUse == true) {
			return;
		}

		FirstBattleRecordDlg dlgFirstBattleRecord = UIFormManager.Instance.FindUIForm<FirstBattleRecordDlg>("First_BattleRecord_New2");
		if (null != dlgFirstBattleRecord && dlgFirstBattleRecord.Visible)
		{
			return;
		}

		// Buttons from the previous pass get their default colour alpha set back to fully opaque,
		// on both UIButton and UIButtonEx, before the list is emptied.
		if (_goNewArrivals.Count > 0) {
			foreach (GameObject goNewArrival in (_goNewArrivals)) {
				if (null == goNewArrival) continue;
				UIButton btn = goNewArrival.GetComponent<UIButton>();
				if (null != btn) {
					Color defcol = btn.defaultColor;
					defcol.a = 1f;
					btn.defaultColor = defcol;
				}
				UIButtonEx btnEx = goNewArrival.GetComponent<UIButtonEx>();
				if (null != btnEx) {
					Color defcol = btnEx.defaultColor;
					defcol.a = 1f;
					btnEx.defaultColor = defcol;
				}
			}
			_goNewArrivals.Clear();
		}

		if (_newArrivals.Count > 0) {
			MainDlg dlgMainUI = UIFormManager.Instance.GetUIForm<MainDlg>("yMainUI_New6", "UI Root (2D)", TsLoadRequest.LoadType.None);
			if (null != dlgMainUI) {
				// The main dialog fills _goNewArrivals through the ref argument, and the effects
				// below are placed on those objects.
				dlgMainUI.UpdateUILevel(_newArrivals, ref _goNewArrivals);
			}

			foreach (GameObject goNewArrival in (_goNewArrivals)) {
				if (null == goNewArrival) continue;
				Vector3 effBtnPos = goNewArrival.transform.position;
				InstantObjectManager.Make("Prefabs/Effects/eff_ui_buttoncircle", effBtnPos, 5f, 0f, goNewArrival, 1, true);
			}
			// Pending types are dropped even when the main dialog was not found.
			_newArrivals.Clear();
		}
	}
}
