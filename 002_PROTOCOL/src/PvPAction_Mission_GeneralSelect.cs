/*
 * Asks the player to click a general of UnitCode. Init picks a player by UserNumber, finds that
 * player's general and spawns a scaled arrow prefab under a persistent holder object. Execute
 * checks the camera's selected object and moves the arrow onto the general. When the selected
 * unit's kind matches, the text is marked done and IsNext hides it after PlayTime; OnDeActive
 * hands the arrow back to InstantObjectManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using BaseTable;

/// <summary>
/// PvP 장수선택 미션
/// </summary>
public class PvPAction_Mission_GeneralSelect : EventTriggerSystem.Action
{
	public string UnitCode = string.Empty;
	public string TextKey_Info = string.Empty;
	public int UserNumber = 1;
	public bool Info_Active;

	private Simulator.BattleUnit general;
	private GameObject gameobj_general;
	private Simulator.BattlePlayer player;

	private GameObject _Arrow = null;
	private string _ArrowPath = "Interface/tuto_arrow_object";
	private int UnitKind;

	private AttackMainPvPDlg dlg;
	private MainCameraController cam;
	private NrUnitInfo info;

	// 일정시간 Text출력을 위함
	private float _StartTime;
	private bool isComplete = false;
	private float PlayTime = 0.8f; 	// 0.8초 유지

	private string TextMsgInfo;

    
	public override void OnDeActive()
	{
		if (null != _Arrow)
		{
			// Removal goes through InstantObjectManager with the same path that was used to load
			// the prefab.
			InstantObjectManager.Remove(_ArrowPath, _Arrow);
			_Arrow = null;
		}
	}

	public override void OnActive()
	{
		cam = GlobalFunc.GetCamera();
		UnitKind = NrTSingleton<TableUnitInfo>.Instance.FindKindByCode(UnitCode, NrUnitInfoType.RTS);
		dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10");
		info = NrTSingleton<TableUnitInfo>.Instance.Get(UnitKind, NrUnitInfoType.RTS);

		TextMsgInfo = ValtaNix.NTextManager.Instance.GetText("PvP", TextKey_Info);
	}

	public override void Init()
	{
		// UserNumber 1 maps to the local user's UID, and 2 to 4 map to -2 to -4; any other value
		// leaves uid at 1.
		long uid = 1;
		switch (UserNumber)
		{
			case 1:	uid = NrTSingleton<CUser>.Instance.UID;
				break;
			case 2: uid = -2;
				break;
			case 3: uid = -3;
				break;
			case 4: uid = -4;
				break;
		}

		player = SimBattleStage.battleRoom.GetPlayer(uid);
		general = player.GetGeneral(UnitKind);

		// The holder is reused if it is present; otherwise it is created and kept across scene
		// loads, so the arrow parented under it survives them.
		GameObject _InstantObject = GameObject.Find("@InstantObject");
		if (null == _InstantObject)
		{
			_InstantObject = new GameObject("@InstantObject");
			GameObject.DontDestroyOnLoad(_InstantObject);
		}

		UnityEngine.Object eff_click = UIFormManager.Instance.__uiForm_Load_Non_Instantiate(_ArrowPath);

		_Arrow = (UnityEngine.Object.Instantiate(eff_click) as GameObject);
		if (null != _Arrow)
		{
			_Arrow.transform.localScale = new Vector3(10,10,10);
			_Arrow.transform.parent = _InstantObject.transform;
			_Arrow.SetActive(true);
		}

		dlg.set_mission_info_text(TextMsgInfo, Info_Active);
	}

	public override bool Execute()
	{
		string msg;

        if (cam.SelectGameObject != null)
        {
			UnitController controller = cam.SelectGameObject.GetComponent<UnitController>();
			// Matching is by kind only, so selecting any unit of UnitKind completes the mission,
			// not just the general found in Init.
			if (controller.obj.kind == UnitKind)
			{
				isComplete = true;
				_StartTime = Time.realtimeSinceStartup;
				msg = string.Format("[00FF00]{0} 선택", info.Name);

				dlg.set_mission_text(msg);
				dlg.Show_mission_success_eff();

				return false;
			}
		}

		isComplete = false;
		msg = string.Format("{0} 선택", info.Name);
		dlg.set_mission_text(msg);

		// The arrow follows the general on every call until selection succeeds; with no general,
		// it stays at its last position.
		if (null != general)
		{
			_Arrow.transform.position = general.Pos;
		}

		return true;
	}

	public override bool IsNext()
	{
		if (isComplete && Math.Abs(_StartTime - Time.realtimeSinceStartup) >= PlayTime)
		{
			dlg.inactive_mission_text();
			return true;
		}
		return false;
	}

	public override string GetComment()
	{
		return string.Format("{0}를 클릭 하는 미션을 추가한다", UnitCode);
	}
}
