/*
 * Guides the player through a tech upgrade. OnActive resolves the player, dialog, tech entry and
 * building kind. Init places an arrow on a UI panel and sets quest_limit_techcancel_btn on the
 * dialog. Execute removes the arrow once the selected building shows upgrade time for TechKind,
 * and checks completion either player-wide or for every building of UpgradeBuilding. IsNext waits
 * PlayTime, hides the text and clears that flag, and OnDeActive destroys any arrow left.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using BaseTable;

public class PvPAction_Mission_TechUpgarde : EventTriggerSystem.Action
{
	/// <summary>
	/// Selects the offset and rotation that MakeArrow gives the arrow relative to the target's
	/// collider.
	/// </summary>
	public enum _DIRECTON
	{
		LEFT = 0,
		RIGHT = 1,
		UP = 2,
		DOWN = 3,
	}
	public int TechKind = 7004;
	public string TextKey_Info = string.Empty;
	public string UpgradeBuilding = "farm";
	
	public bool isCommonUpgrade;
	public bool Info_Active;

	/// <summary>
	/// Path to the target UI: the first segment names a UI form and later segments name successive
	/// direct children. An empty value means no arrow is made.
	/// </summary>
	public string PanelName = string.Empty;
	public _DIRECTON Direction = _DIRECTON.RIGHT;

	private string _ArrowPath = "Interface/tuto_arrow";

	private Simulator.BattlePlayer player;

	private AttackMainPvPDlg dlg;

	private NrPvpTech info;

	private GameObject _Arrow = null;
	private int buildingkind;
	
	// 일정시간 Text출력을 위함
	private float _StartTime;
	private bool isComplete = false;
	private float PlayTime = 0.8f; 	// 0.8초 유지

	private string TextMsgInfo;
	
	public override void OnDeActive()
	{
		DestroyArrow();
	}

	public override void OnActive()
	{
		player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
		dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10");
		info = NrTSingleton<TablePvpTech>.Instance.Get(TechKind, SimBattleStage.battleRoom.Type);

		TextMsgInfo = ValtaNix.NTextManager.Instance.GetText("PvP", TextKey_Info);

		buildingkind = NrTSingleton<TableBuildingInfo>.Instance.FindBuildingKIndByCode(UpgradeBuilding, NrBuildingInfoType.RTS);
	}

	public override void Init()
	{
		MakeArrow();

		dlg.quest_limit_techcancel_btn = true;
		dlg.set_mission_info_text(TextMsgInfo, Info_Active);
	}

	public override bool Execute()
	{
		string msg;

		TBaseObj Object = NrTSingleton<TSelectBuildingManager>.Instance.SelectObj;
		// upgrade_time is keyed by building ID and then by tech kind; a positive entry for the
		// selected building and TechKind removes the arrow.
		if(null != Object && player.upgrade_time.ContainsKey((int)Object.ID) && player.upgrade_time[(int)Object.ID].ContainsKey(TechKind) && 0 < player.upgrade_time[(int)Object.ID][TechKind])
		{
			DestroyArrow();
		}

		isComplete = false;

		msg = string.Format("{0} 업그레이드 ", info.techName);
		dlg.set_mission_text(msg);
		// Player-wide mode needs upgrade_IsComplete[TechKind] to be true; a missing key counts as
		// not done.
		if (isCommonUpgrade)
		{
			if (false == player.upgrade_IsComplete.ContainsKey(TechKind) || false == player.upgrade_IsComplete[TechKind])
			{
				return true;
			}
		}
		else
		{
			// Every building of buildingkind must report the tech complete; with no such
			// buildings, the loop is skipped and the mission completes.
			List<Simulator.BattleUnit> buildingList = player.GetBuildingList(buildingkind);
			for (int i = 0; i < buildingList.Count; ++i)
			{
				if (false == buildingList[i].upgradeComplete.ContainsKey(TechKind) || false == buildingList[i].upgradeComplete[TechKind])
				{
					return true;
				}
			}
		}

        isComplete = true;
		_StartTime = Time.realtimeSinceStartup;
		msg = string.Format("[00FF00]{0} 업그레이드 ", info.techName);

		dlg.set_mission_text(msg);
        dlg.Show_mission_success_eff();

		return false;
	}

	public override bool IsNext()
	{		
		if (isComplete && Math.Abs(_StartTime - Time.realtimeSinceStartup) >= PlayTime)
		{
			dlg.inactive_mission_text();
			dlg.quest_limit_techcancel_btn = false;

			return true;
		}
		return false;
	}

	public override string GetComment()
	{
		// Falls back to the PVP room type when GetComment runs before OnActive has loaded info.
		if (null == info)
		{
			info = NrTSingleton<TablePvpTech>.Instance.Get(TechKind, Simulator.SimBattleRoom.eType.PVP);
		}

		return string.Format("{0} 를 업그레이드 하는 미션 ", info.techName);
	}

	private void MakeArrow()
	{
		if (string.IsNullOrEmpty(PanelName))
		{
			return;
		}

		UnityEngine.Object eff_click = UIFormManager.Instance.__uiForm_Load_Non_Instantiate(_ArrowPath);
		if (null == eff_click)
		{
			return;
		}

		Transform findTransform = null;
		// Walks one level per segment with GetChildNoRecursive, so each name must be a direct
		// child of the previous one.
		string[] token = PanelName.Split('/');
		if (null != token)
		{
			UIForm form = UIFormManager.Instance.FindUIForm(token[0]);
			findTransform = form.transform;

			for (int i = 1; i < token.Length; ++i)
			{
				findTransform = NkUtil.GetChildNoRecursive(findTransform, token[i]);
			}
		}

		_Arrow = (UnityEngine.Object.Instantiate(eff_click) as GameObject);
		if (null == _Arrow)
		{
			return;
		}

		_Arrow.transform.parent = findTransform;

		// If neither the target nor its children have a BoxCollider, the method returns with the
		// arrow parented but not positioned or activated here.
		BoxCollider bs = findTransform.gameObject.GetComponent<BoxCollider>();
		if (null == bs)
		{
			bs = findTransform.gameObject.GetComponentInChildren<BoxCollider>();
			if (null == bs)
			{
				return;
			}
		}

		float x = 0f;
		float y = 0f;
		float z = -10f;
		float scale = 1f;
		float dir = 0f;

		// Offsets from the collider center are as follows: DOWN is y + 85 with no rotation, UP is
		// y - 85 at 180, LEFT is x + 100 at 270, and RIGHT or any other value is x - 100 at 90.
		// For example, a center of (0, 20) with RIGHT gives a local position of (-100, 20, -10).
		if (null != bs)
		{
			switch (Direction)
			{
				case _DIRECTON.DOWN:
					x = bs.center.x;
					y = bs.center.y + 85f;
					dir = 0f;
					break;

				case _DIRECTON.UP:
					x = bs.center.x;
					y = bs.center.y - 85f;
					dir = 180f;
					break;

				case _DIRECTON.LEFT:
					y = bs.center.y;
					x = bs.center.x + 100f;
					dir = 270f;
					break;

				case _DIRECTON.RIGHT:
				default:
					y = bs.center.y;
					x = bs.center.x - 100f;
					dir = 90f;
					break;
			}
		}

		Vector3 scaleTmp = new Vector3();

		scaleTmp.x = scale;
		scaleTmp.y = scale;
		scaleTmp.z = scale;
		_Arrow.transform.localScale = scaleTmp;

		Vector3 posTmp = new Vector3();

		posTmp.x = x;
		posTmp.y = y;
		posTmp.z = z;
		_Arrow.transform.localPosition = posTmp;

		Vector3 rotTmp = new Vector3();

		rotTmp.x = 0f;
		rotTmp.y = 0f;
		rotTmp.z = dir;
		_Arrow.transform.localEulerAngles = rotTmp;

		_Arrow.GetComponent<UIPanel>().depth = 80;
		_Arrow.SetActive(true);
	}

	private void DestroyArrow()
	{
		if (null == _Arrow)
		{
			return;
		}

		// Destroy takes effect later in the frame, but clearing _Arrow right away makes any later
		// call a no-op.
		GameObject.Destroy(_Arrow);
		_Arrow = null;
	}
}
