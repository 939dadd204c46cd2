/*
 * Tracks which PvP entries of the main UI the user has unlocked and promotes the newly unlocked
 * ones. InitOldEncounters records the entries whose action flags are already set. It must run
 * before UpdateNewArrivals, which queues only flags set since then. UpdatePromotion runs at most
 * once every two seconds and holds back while blocking dialogs are up. It hands the queue to
 * PVP_MainUIDlg to get the matching buttons and places a circle effect at each one; on its next
 * pass it makes those buttons fully opaque.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Teldetec.Framework.Stage;

public class PvPMainDlgButtonManager : NrTSingleton<PvPMainDlgButtonManager>
{
	/// <summary>
	/// Time of the last UpdatePromotion pass that got past the throttle. Initialize sets it, so the
	/// first pass waits two seconds.
	/// </summary>
	private DateTime	lastUpdated;
	
	/// <summary>
	/// _oldEncounters holds entry types already seen, _newArrivals holds types waiting to be shown,
	/// and _goNewArrivals holds the buttons shown on the last pass.
	/// </summary>
	private List<string> _oldEncounters = new List<string> ();
	private List<string> _newArrivals = new List<string> ();
	private List<UnityEngine.GameObject> _goNewArrivals = new List<UnityEngine.GameObject> ();
	
	private PvPMainDlgButtonManager()
	{
	}

	public bool Initialize()
	{
		lastUpdated = DateTime.Now;
		return true;
	}

	public void InitOldEncounters()
	{
		_oldEncounters.Clear ();
		_newArrivals.Clear ();
		
		int grade = NrTSingleton<CUser>.Instance.Grade;
		string uiLocation = "MAIN";
		// Entries come from the table for the user's grade at the MAIN location.
		SortedDictionary<int, NrPvPUILevel> pvpUIList = NrTSingleton<TablePvPUILevel>.Instance.GetList (grade, uiLocation);
		
		foreach ( NrPvPUILevel info in pvpUIList.Values ) {
			if ( info == null) {
				continue;
			}
			
			// 이미 발견한 것만 검사
			bool alreadyFound = false;
			alreadyFound = NrTSingleton<CUser>.Instance.GetActionFlag (info.ConditionFlag);
			if ( false == alreadyFound ) {
				continue;
			}
			
			if ( false == _oldEncounters.Contains (info.Type) ) {
				_oldEncounters.Add (info.Type);
			}
		}
	}
	
	public void UpdateNewArrivals()
	{
		int grade = NrTSingleton<CUser>.Instance.Grade;
		string uiLocation = "MAIN";
		SortedDictionary<int, NrPvPUILevel> pvpUIList = NrTSingleton<TablePvPUILevel>.Instance.GetList (grade, uiLocation);
		
		foreach ( NrPvPUILevel info in pvpUIList.Values ) {
			if ( info == null) {
				continue;
			}
			
			// 이미 발견한 것만 검사
			bool alreadyFound = false;
			alreadyFound = NrTSingleton<CUser>.Instance.GetActionFlag (info.ConditionFlag);
			if ( false == alreadyFound ) {
				continue;
			}
			
			// 지난 번은 감지 안된 상태 : 이번에 처음 감지된 PvP 발견 모드
			if ( false == _oldEncounters.Contains (info.Type) ) {
				_oldEncounters.Add (info.Type);
				if ( false == _newArrivals.Contains (info.Type) ) {
					_newArrivals.Add (info.Type);
				}
			}
		}
	}

	public void UpdatePromotion()
	{
		if(Scene.CurScene == Scene.Type.BATTLE)
			return;

		// Ticks / 10000 is milliseconds. With lastUpdated at 10,000 ms, a call at 11,500 ms
		// returns, while one at 12,000 ms goes on.
		if ( DateTime.Now.Ticks / 10000 < lastUpdated.Ticks / 10000 + 2000) {
			return;
		}
		// Updated before the dialog checks, so a pass blocked by one of them still waits another
		// two seconds.
		lastUpdated = DateTime.Now;
		
		// Each return from here on leaves both queues as they are, so pending arrivals wait for a
		// later pass.
		LoadingDlg tempLoadingDlg = UIFormManager.Instance.FindUIForm<LoadingDlg> ("LoadingNew");
		if (null != tempLoadingDlg && true == tempLoadingDlg.IsShow ()) {
			return;
		}
		
		if (NrTSingleton<NpcGuide>.Instance.IsUse == true) {
			return;
		}
		
		PVP_MainUIDlg tempDlg6 = UIFormManager.Instance.FindUIForm<PVP_MainUIDlg> ("PVP_MainUI6");
		if (null != tempDlg6) {
			if (NrTSingleton<PVP_ButtonManager>.Instance.Is_ButtonCheck ((int)PVP_ButtonManager.PvP_BtnType.MISSION_BUTTON)) {
				return;
			}
			
			return;
		}
		
		QuestSelectDlg tempDlg = UIFormManager.Instance.FindUIForm<QuestSelectDlg> ("QuestSelect_New7");
		if (null != tempDlg && true == tempDlg.IsShow ()) {
			return;
		}
		
		FirstBattleRecordDlg tempFirstBattleRecordDlg = UIFormManager.Instance.FindUIForm<FirstBattleRecordDlg> ("First_BattleRecord_New2");
		if (null != tempFirstBattleRecordDlg && true == tempFirstBattleRecordDlg.Visible) {
			return;
		}
		
		// Buttons from the previous pass get alpha 1 in the default colour of both button types.
		if (0 < _goNewArrivals.Count) {
			foreach ( UnityEngine.GameObject pvpButton in _goNewArrivals ) {
				// 새로운 버튼 보여줌 (프로모션용 homu1~15 )
				UIButton btn = pvpButton.GetComponent<UIButton> ();
				if (null != btn ) {
					Color newColor = btn.defaultColor;
					newColor.a = 1.0f;
					btn.defaultColor = newColor;
				}
				
				UIButtonEx buttonEx = pvpButton.GetComponent<UIButtonEx> ();
				if (null != buttonEx ) {
					Color newColor = buttonEx.defaultColor;
					newColor.a = 1.0f;
					buttonEx.defaultColor = newColor;
				}
			}
			
			_goNewArrivals.Clear ();
		}
		
		// 첫 감지 버튼들 보여 주기
		if (0 < _newArrivals.Count) {
		
			PVP_MainUIDlg tempMainDlg = UIFormManager.Instance.GetUIForm<PVP_MainUIDlg> ("PVP_MainUI6", "UI Root (2D)");
			if (null != tempMainDlg) {
				// UpdateUILevel fills _goNewArrivals, passed by ref, with the buttons for the
				// queued types.
				tempMainDlg.UpdateUILevel (_newArrivals, ref _goNewArrivals);
			}
			
			// 버튼 뒤에 원형 이펙트 set
			foreach ( UnityEngine.GameObject pvpButton in _goNewArrivals ) {
				if (null == pvpButton ) {
					continue;
				}
				
				Vector3 pos = pvpButton.transform.position;
				
				// 이펙트 겹쳐 보이라고
				InstantObjectManager.Make("Prefabs/Effects/eff_ui_buttoncircle", pos, 5.0f, 0.0f, pvpButton, 1.0f, true);
			}
			
			// Clearing here means each type is promoted once. _oldEncounters still holds it, so
			// UpdateNewArrivals will not queue it again.
			_newArrivals.Clear ();
		}
	}
}
