/*
 * Lists the territory tasks that can take a time reduction (building work, unit and siege
 * upgrades, general treatment, unit training) and lets the player spend a mail's reduction on one
 * of them. BindUIControls binds a fixed pool of row slots. SetData stores the mail id, the
 * reduction amount and its type, then draws the rows. While the dialog is visible, Update polls
 * about once per second: process_object asks CTerritory for the eligible tasks and rebuilds the
 * row objects only when that list has changed, refreshObject maps the objects onto slots, and
 * refreshTime moves the progress bars and remaining-time labels. A row button sends a request
 * packet chosen by the task's kind, OnTimeSubtractUsed hides every button on the next rebuild, and
 * Close unloads the building portrait textures that were cached while drawing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PROTOCOL;
using PROTOCOL.GAME;
using ValtaNix;

public class TimeSubtractDlg : UIForm
{
	/// <summary>
	/// Cache entry for a loaded building portrait, keyed by kind and level; objName is kept so
	/// Close can unload the resource.
	/// </summary>
	private class BuildingPortraitData
	{
		public int buildKind;
		public int buildLevel;
		public string objName;
		public Texture texture;
	}

	/// <summary>
	/// Widgets bound for one row slot; refreshObject activates or hides the slot through trans.
	/// </summary>
	public class TimeSubtractData
	{
		public Transform trans;

		public UILabel lb_name;
		public UILabel lb_level;
		public UILabel lb_condition;
		public UISlider sld_timebar;
		public UIButtonEx button;
		public UILabel lb_subtractTime;

		public UISprite spr_face;
		public UITexture tex_body;

		public UILabel lb_time;
		public UILabel lb_time_outline;
	}


	/// <summary>
	/// Number of row slots bound from the prefab (TimeSubtractCondition01 to
	/// TimeSubtractCondition23); tasks past this count get no slot and are not shown.
	/// </summary>
	private const int MAX_TIME_SUBTRACT_NUM = 23;

	private UIButton m_btn_close;
	private UIScrollView m_svTimeDragPanel;
	private UIGrid m_grid;

	/// <summary>
	/// Time.time of the last throttled poll in Update; starts at 0, so the first poll after the
	/// game has run for a second is not delayed.
	/// </summary>
	private float m_latestUpdate = 0.0f;

	private long m_mailID;
	/// <summary>
	/// Reduction amount shown on every row button through ConvertTimeShortString and sent unchanged
	/// in every request packet.
	/// </summary>
	private int m_buildSubtractTime;
	private GameDef.eMAIL_TIMESUBTRACT_TYPE m_timeSubtractType;
	private List<BuildingPortraitData> m_buildingPotraits = new List<BuildingPortraitData>();

	/// <summary>
	/// One displayable task. process_object sets exactly one of work, unitGroup or trainingWorker,
	/// and also sets building for work and training entries; refreshObject later fills
	/// timeSubtractData and workTime, the total duration used as the progress-bar denominator.
	/// </summary>
	public class TimeSubtractObject
	{
		public CWork work;
		public CTerritoryBuilding building;
		public CTerritoryUnitGroup unitGroup;
		public TerritoryUnitTrainingWorker trainingWorker;

		public TimeSubtractData timeSubtractData;
		public long workTime = 0;
	}
	private List<TimeSubtractData> m_timeSubtractDatas = new List<TimeSubtractData>();	
	/// <summary>
	/// Once true, refreshObject hides every row button; SetData resets it to false.
	/// </summary>
	private bool m_timeSubtractUsed = false;



	/// <summary>
	/// Snapshot of the lists used for the last rebuild; IsChanged compares the fresh lists against
	/// these.
	/// </summary>
	List<CTerritoryUnitGroup> m_treatGenerals = new List<CTerritoryUnitGroup>(20);					// 용병치료
    List<CTerritoryBuilding> m_workBuildings = new List<CTerritoryBuilding>(100);					// 건설, 소및
	List<CTerritoryBuilding> m_unitTraining = new List<CTerritoryBuilding>(100);					// 학교
	bool m_forceUpdate = false;
	List<TimeSubtractObject> m_timeSubtractObjects = new List<TimeSubtractObject>();
    /// <summary>
    /// Scratch lists passed to GetSubtractTimeAbleWorks on every poll and reused from poll to poll
    /// instead of being allocated each time.
    /// </summary>
    List<CTerritoryUnitGroup> localTreatGenerals = new List<CTerritoryUnitGroup>(20);
    List<CTerritoryBuilding> localWorkBuildings = new List<CTerritoryBuilding>(100);
	List<CTerritoryBuilding> localUnitTraining = new List<CTerritoryBuilding>(20);
	


    public TimeSubtractDlg()
    {
    }

    public override void BindUIControls()
    {
		NrTSingleton<PrefabControlSettings>.Instance.UnLoad("TimeSubtract", "Grid");
		NrTSingleton<PrefabControlSettings>.Instance.Load("TimeSubtract", "Grid", string.Empty);

		Transform win = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");

		BindControl<UIButton>(win, ref m_btn_close, "Button_Close");

		// 건설상황
		Transform timeDragPanel = NkUtil.GetChildNoRecursive(UIObject.transform, "TimeDragPanel");
		m_svTimeDragPanel = timeDragPanel.GetComponent<UIScrollView>();
		Transform grid = NkUtil.GetChildNoRecursive(timeDragPanel, "Grid");
		m_grid = grid.GetComponent<UIGrid>();
		// The D2 format pads the one-based index, so a = 0 binds "TimeSubtractCondition01" and a =
		// 22 binds "TimeSubtractCondition23".
		for (int a = 0; a < MAX_TIME_SUBTRACT_NUM; a++)
		{
			Transform timeSubtractCondition = NkUtil.GetChildNoRecursive(grid, string.Format("TimeSubtractCondition{0:D2}", a+1));

			TimeSubtractData timeSubtractData = new TimeSubtractData();

			timeSubtractData.trans = timeSubtractCondition;
			Transform barUp = NkUtil.GetChildNoRecursive(timeSubtractCondition, "BarUp");
			BindControl<UILabel>(barUp, ref timeSubtractData.lb_name, "Label_Name");
			BindControl<UILabel>(barUp, ref timeSubtractData.lb_level, "Label_Lv");
			BindControl<UILabel>(barUp, ref timeSubtractData.lb_condition, "Label_Condition");
			BindControl<UISlider>(timeSubtractCondition, ref timeSubtractData.sld_timebar, "TimeBar");
			BindControl<UILabel>(timeSubtractData.sld_timebar.transform, ref timeSubtractData.lb_time, "Label_TimeCondition");
			BindControl<UILabel>(timeSubtractData.sld_timebar.transform, ref timeSubtractData.lb_time_outline, "Label_TimeCondition_Outline");

			BindControl<UIButtonEx>(timeSubtractCondition, ref timeSubtractData.button, "Btn_TimeSubtract");
			BindControl<UILabel>(timeSubtractData.button.transform, ref timeSubtractData.lb_subtractTime, "Label_LvupXpNumber");

			BindControl<UISprite>(timeSubtractCondition, ref timeSubtractData.spr_face, "Sprite_face");
			BindControl<UITexture>(timeSubtractCondition, ref timeSubtractData.tex_body, "Sprite_Body");

			m_timeSubtractDatas.Add(timeSubtractData);
		}
    }

    public override void BindUIEvents()
    {
		BindEvent(m_btn_close, OnClickClose);

		// Every row button shares one handler; the clicked row is identified through the button's
		// data, which refreshObject sets to its TimeSubtractObject.
		for (int a = 0; a < m_timeSubtractDatas.Count; a++)
		{
			BindEvent(m_timeSubtractDatas[a].button, OnClickTimeSubtract);
		}
    }

    void OnClickClose()
    {
		Close();
	}

	void OnClickTimeSubtract()
	{
		// Reads the object attached to the clicked button by refreshObject; the branches below
		// test work, unitGroup and trainingWorker in the order process_object fills them.
		TimeSubtractObject timeSubtractObject = (TimeSubtractObject)UIButtonEx.current.data;

		// Work entries choose the packet by command type: the three building commands share the
		// build request, and a command type outside the five handled here sends nothing.
		if (timeSubtractObject.work != null)
		{
			CWork work = timeSubtractObject.work;
			
			if (work.GetCommandType() == GameDef.eCOMMAND_TYPE.BUILDING_SET || work.GetCommandType() == GameDef.eCOMMAND_TYPE.BUILDING_LEVELUP || work.GetCommandType() == GameDef.eCOMMAND_TYPE.BUILDING_ENCHANT)
			{
				GS_TIMESUBTRACT_BUILD_REQ pakcet = new GS_TIMESUBTRACT_BUILD_REQ();
				pakcet.mailID = m_mailID;
				pakcet.timeSubtractType = (int)m_timeSubtractType;
				pakcet.timeSubtract = m_buildSubtractTime;
				pakcet.buildID = work.targetidx;
				pakcet.workID = work.GetIdx();
				SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_TIMESUBTRACT_BUILD_REQ, pakcet);
			}
			else if (work.GetCommandType() == GameDef.eCOMMAND_TYPE.UNIT_LEVELUP)
			{
				GS_TIMESUBTRACT_UNITUPGRADE_REQ pakcet = new GS_TIMESUBTRACT_UNITUPGRADE_REQ();
				pakcet.mailID = m_mailID;
				pakcet.timeSubtractType = (int)m_timeSubtractType;
				pakcet.timeSubtract = m_buildSubtractTime;
				pakcet.buildID = work.targetidx;
				pakcet.workID = work.GetIdx();
				SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_TIMESUBTRACT_UNITUPGRADE_REQ, pakcet);
			}
			else if (work.GetCommandType() == GameDef.eCOMMAND_TYPE.SIEGE_LEVELUP)
			{
				GS_TIMESUBTRACT_SIEGEUPGRADE_REQ pakcet = new GS_TIMESUBTRACT_SIEGEUPGRADE_REQ();
				pakcet.mailID = m_mailID;
				pakcet.timeSubtractType = (int)m_timeSubtractType;
				pakcet.timeSubtract = m_buildSubtractTime;
				pakcet.buildID = work.targetidx;
				pakcet.workID = work.GetIdx();
				SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_TIMESUBTRACT_SIEGEUPGRADE_REQ, pakcet);
			}
		}
		else if (timeSubtractObject.unitGroup != null)
		{
			GS_TIMESUBTRACT_GENERALTREAT_REQ pakcet = new GS_TIMESUBTRACT_GENERALTREAT_REQ();
			pakcet.mailID = m_mailID;
			pakcet.timeSubtractType = (int)m_timeSubtractType;
			pakcet.timeSubtract = m_buildSubtractTime;
			pakcet.generalKind = timeSubtractObject.unitGroup.kind;
			SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_TIMESUBTRACT_GENERALTREAT_REQ, pakcet);
		}
		else if (timeSubtractObject.trainingWorker != null)
		{
			GS_TIMESUBTRACT_UNITTRAINING_REQ pakcet = new GS_TIMESUBTRACT_UNITTRAINING_REQ();
			pakcet.mailID = m_mailID;
			pakcet.timeSubtractType = (int)m_timeSubtractType;
			pakcet.timeSubtract = m_buildSubtractTime;
			pakcet.buildID = timeSubtractObject.building.IDX;
			SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_TIMESUBTRACT_UNITTRAINING_REQ, pakcet);
		}
	}

	/// <summary>
	/// After the base close, each cached portrait is unloaded and the cache is emptied, so the next
	/// get_building_portrait call loads the texture again.
	/// </summary>
	public override void Close()
    {
		base.Close();

		for (int a = 0; a < m_buildingPotraits.Count; a++)
		{
			free_potrait_png(m_buildingPotraits[a].objName);
		}
		m_buildingPotraits.Clear();
	}
	
	/// <summary>
	/// Clearing the used flag brings the buttons back; refreshObject draws whatever object list is
	/// already held, and the next Update poll replaces it with the current tasks.
	/// </summary>
	public void SetData(long mailID, int buildsubtractTime, GameDef.eMAIL_TIMESUBTRACT_TYPE timeSubtractType)
	{
		m_mailID = mailID;
		m_buildSubtractTime = buildsubtractTime;
		m_timeSubtractType = timeSubtractType;
		m_timeSubtractUsed = false;
		refreshObject();
	}

	/// <summary>
	/// Runs only while visible. A forced update skips the throttle, otherwise at most one poll per
	/// second: with m_latestUpdate = 10.2, a frame at Time.time 10.9 returns, and a frame at 11.3
	/// polls and stores 11.3.
	/// </summary>
	void Update()
	{
		if (Visible == false)
			return;

		if (m_forceUpdate == false)
		{
			if (m_latestUpdate + 1.0f > Time.time)
				return;
			m_latestUpdate = Time.time;
		}
		
		process_object();
		refreshTime();
	}

	/// <summary>
	/// Compares by count first and then element by element by reference, so the same items in a
	/// different order still count as a change.
	/// </summary>
	bool IsChanged(List<CTerritoryBuilding> workBuildings, List<CTerritoryUnitGroup> treatGenerals, List<CTerritoryBuilding> unitTraining)
	{
		if (m_workBuildings.Count != workBuildings.Count)
			return true;
		if (m_treatGenerals.Count != treatGenerals.Count)
			return true;
		if (m_unitTraining.Count != unitTraining.Count)
			return true;

		for (int a = 0; a < m_workBuildings.Count; a++)
		{
			if (m_workBuildings[a] != workBuildings[a])
				return true;
		}

		for (int a = 0; a < m_treatGenerals.Count; a++)
		{
			if (m_treatGenerals[a] != treatGenerals[a])
				return true;
		}

		for (int a = 0; a < m_unitTraining.Count; a++)
		{
			if (m_unitTraining[a] != unitTraining[a])
				return true;
		}

		return false;
	}

	void process_object()
	{
		// Fills the three scratch lists with the tasks eligible for the current reduction type.
		NrTSingleton<CTerritory>.Instance.GetSubtractTimeAbleWorks(m_timeSubtractType, 
			localWorkBuildings, localTreatGenerals, localUnitTraining);

		// A forced poll rebuilds without comparing and clears the flag, so later polls go back to
		// the change check.
		if (m_forceUpdate == true)
		{
			m_forceUpdate = false;
		}
		else
		{
			bool bChanged = IsChanged(localWorkBuildings, localTreatGenerals, localUnitTraining);
			if (bChanged == false)
				return;
		}

		// Copies the fresh lists into the snapshot so the next IsChanged call compares against
		// this rebuild.
		m_workBuildings.Clear();
		m_treatGenerals.Clear();
		m_unitTraining.Clear();
		for (int a = 0; a < localWorkBuildings.Count; a++)
		{
			m_workBuildings.Add(localWorkBuildings[a]);
		}
		for (int a = 0; a < localTreatGenerals.Count; a++)
		{
			m_treatGenerals.Add(localTreatGenerals[a]);
		}
		for (int a = 0; a < localUnitTraining.Count; a++)
		{
			m_unitTraining.Add(localUnitTraining[a]);
		}

		// Objects are rebuilt in a fixed order (work buildings, then generals in treatment, then
		// training buildings); this order sets the slot order and decides which tasks are left out
		// when there are more than 23.
		m_timeSubtractObjects.Clear();
		for (int a = 0; a < localWorkBuildings.Count; a++)
		{
			TimeSubtractObject timeSubtractObject = new TimeSubtractObject();

			timeSubtractObject.building = localWorkBuildings[a];
			timeSubtractObject.work = localWorkBuildings[a].GetWork();
			timeSubtractObject.unitGroup = null;
			timeSubtractObject.trainingWorker = null;
			m_timeSubtractObjects.Add(timeSubtractObject);
		}
		for (int a = 0; a < localTreatGenerals.Count; a++)
		{
			TimeSubtractObject timeSubtractObject = new TimeSubtractObject();

			timeSubtractObject.building = null;
			timeSubtractObject.work = null;
			timeSubtractObject.unitGroup = localTreatGenerals[a];
			timeSubtractObject.trainingWorker = null;
			m_timeSubtractObjects.Add(timeSubtractObject);
		}
		for (int a = 0; a < localUnitTraining.Count; a++)
		{
			TimeSubtractObject timeSubtractObject = new TimeSubtractObject();

			timeSubtractObject.building = localUnitTraining[a];
			timeSubtractObject.work = null;
			timeSubtractObject.unitGroup = null;
			timeSubtractObject.trainingWorker = localUnitTraining[a].getUnitTrainingWorker();
			m_timeSubtractObjects.Add(timeSubtractObject);
		}


		// Rebinds the rebuilt objects to slots, which also stores each object's slot and total
		// duration.
		refreshObject();
	}

	void refreshTime()
	{
		// 시간갱신을 담당하는 부분
		for (int a = 0; a < m_timeSubtractObjects.Count; a++)
		{
			// Skips entries with no task attached.
			if (m_timeSubtractObjects[a].work == null && m_timeSubtractObjects[a].unitGroup == null && m_timeSubtractObjects[a].trainingWorker == null)
				continue;
			// Skips entries that refreshObject could not give a slot because all 23 were in use.
			if (m_timeSubtractObjects[a].timeSubtractData == null)
				continue;

			// time bar
			long workTime = m_timeSubtractObjects[a].workTime;
			long completeTime = 0;
			if (m_timeSubtractObjects[a].work != null)
			{
				completeTime = m_timeSubtractObjects[a].work.GetCompleteTime();
			}
			else if (m_timeSubtractObjects[a].unitGroup != null)
			{
				completeTime = m_timeSubtractObjects[a].unitGroup.GetTreatmentCompleteSec();
			}
			else if (m_timeSubtractObjects[a].trainingWorker != null)
			{
				completeTime = m_timeSubtractObjects[a].trainingWorker.finishTrainingTime();
			}

			// Remaining time is clamped at zero and progress is 1 - remaining / total: with
			// workTime 600 and completion 240 ahead of PublicMethod.time(), span is 240 and the
			// bar reads 0.6; once the completion time has passed, the bar reads 1.
			long span = Math.Max(completeTime - PublicMethod.time(), 0);
			float value = 1.0f - (float)span / (float)workTime;
			m_timeSubtractObjects[a].timeSubtractData.sld_timebar.value = value;

			// time
			string timeStr = PublicMethod.ConvertTimeShortString((int)span);
			m_timeSubtractObjects[a].timeSubtractData.lb_time.text = timeStr;
			m_timeSubtractObjects[a].timeSubtractData.lb_time_outline.text = timeStr;
		}
	}



    /// <summary>
    /// Fills one slot per object up to the slot count, hides the leftover slots, then redraws times
    /// so new rows show correct bars at once.
    /// </summary>
    void refreshObject()
	{
		int idx = 0;
		for (; idx < m_timeSubtractObjects.Count; idx++)
		{
			if (idx >= m_timeSubtractDatas.Count)
				break;

			TimeSubtractObject timeSubtractObject = m_timeSubtractObjects[idx];

			TimeSubtractData timeSubtractData = m_timeSubtractDatas[idx];
			timeSubtractData.trans.gameObject.SetActive(true);
			
			CTerritoryBuilding building = m_timeSubtractObjects[idx].building;
			CWork work = m_timeSubtractObjects[idx].work;
			CTerritoryUnitGroup group = m_timeSubtractObjects[idx].unitGroup;
			TerritoryUnitTrainingWorker worker = m_timeSubtractObjects[idx].trainingWorker;

			string name = string.Empty;
			string level = string.Empty;
			// Defaults to 1 so the progress division in refreshTime has a non-zero denominator
			// when no branch below assigns a duration.
			long workTime = 1;
			string condition = string.Empty;

			if (building != null && work != null)
			{
				if (work.GetCommandType() == GameDef.eCOMMAND_TYPE.BUILDING_SET
					|| work.GetCommandType() == GameDef.eCOMMAND_TYPE.BUILDING_LEVELUP
					|| work.GetCommandType() == GameDef.eCOMMAND_TYPE.BUILDING_ENCHANT)
				{
					// Name and level come from the building's current level; building placement
					// uses this entry's BuildTime, level-up uses the BuildTime of the entry for
					// level + 1, and enchant uses ENCAHNT_TIME.
					BaseTable.NrBuildingInfo buildingInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(building.kind, building.level, BaseTable.NrBuildingInfoType.SIEGE);

					name = buildingInfo.Name;
					level = string.Format("Lv.{0}", building.level);

					if (work.GetCommandType() == GameDef.eCOMMAND_TYPE.BUILDING_SET)
					{
						workTime = buildingInfo.BuildTime;
					}
					else if (work.GetCommandType() == GameDef.eCOMMAND_TYPE.BUILDING_LEVELUP)
					{
						BaseTable.NrBuildingInfo nextBuildingInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(building.kind, building.level + 1, BaseTable.NrBuildingInfoType.SIEGE);
						workTime = (long)nextBuildingInfo.BuildTime;
					}
					else if (work.GetCommandType() == GameDef.eCOMMAND_TYPE.BUILDING_ENCHANT)
					{
						workTime = (long)buildingInfo.ENCAHNT_TIME;
					}
				}
				else if (work.GetCommandType() == GameDef.eCOMMAND_TYPE.UNIT_LEVELUP)
				{
					// The unit upgrade shows the current unit level, but its duration comes from
					// the upgrade table entry for unitLevel + 1.
					int kind = work.GetKind();
					int unitLevel = NrTSingleton<CTerritory>.Instance.GetUnitLevel(kind);
					BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, unitLevel, BaseTable.NrUnitInfoType.SIEGE);
					NrUpgradeInfo upgradeInfo = NrTSingleton<TableUpgradeInfo>.Instance.Get(work.GetKind(), unitLevel + 1);

					name = unitInfo.Name;
					level = string.Format("Lv.{0}", unitLevel);
					workTime = upgradeInfo.UPGRADE_TIME;
				}
				else if (work.GetCommandType() == GameDef.eCOMMAND_TYPE.SIEGE_LEVELUP)
				{
					int kind = work.GetKind();
					int siegeLevel = NrTSingleton<CTerritory>.Instance.GetSiegeLevel(kind);
					// The siege upgrade takes name and duration from the entry for the next level,
					// while the label shows the current level.
					NrSiegeUpgradeInfo siegeUpgradeInfo = NrTSingleton<TableSiegeUpgradeInfo>.Instance.Get(kind, siegeLevel + 1);
					name = siegeUpgradeInfo.name;
					level = string.Format("Lv.{0}", siegeLevel);
					workTime = siegeUpgradeInfo.upgrade_time;
				}
				if (work.GetCommandType() == GameDef.eCOMMAND_TYPE.BUILDING_SET)
				{
					condition = NTextManager.Instance.GetText("Interface", 1517);
				}
				else if (work.GetCommandType() == GameDef.eCOMMAND_TYPE.BUILDING_LEVELUP)
				{
					condition = NTextManager.Instance.GetText("Interface", 1513);
				}
				else if (work.GetCommandType() == GameDef.eCOMMAND_TYPE.BUILDING_ENCHANT)
				{
					condition = NTextManager.Instance.GetText("Interface", 1514);
				}
				else if (work.GetCommandType() == GameDef.eCOMMAND_TYPE.UNIT_LEVELUP)
				{
					condition = NTextManager.Instance.GetText("Interface", 1278);
				}
				else if (work.GetCommandType() == GameDef.eCOMMAND_TYPE.SIEGE_LEVELUP)
				{
					condition = NTextManager.Instance.GetText("Interface", 1780);
				}

				// Unit and siege upgrades show a sprite face; building work shows a loaded body
				// texture, and each path hides the other widget so a reused slot does not keep the
				// previous task's picture.
				if (work.GetCommandType() == GameDef.eCOMMAND_TYPE.UNIT_LEVELUP)
				{
					timeSubtractData.spr_face.gameObject.SetActive(true);
					timeSubtractData.tex_body.gameObject.SetActive(false);
					int unitKind = work.GetKind();
					timeSubtractData.spr_face.spriteName = get_unit_portrait(unitKind);
				}
				else if (work.GetCommandType() == GameDef.eCOMMAND_TYPE.SIEGE_LEVELUP)
				{
					timeSubtractData.spr_face.gameObject.SetActive(true);
					timeSubtractData.tex_body.gameObject.SetActive(false);
					int siegeKind = work.GetKind();
					timeSubtractData.spr_face.spriteName = get_siege_upgrade_portrait(siegeKind);
				}
				else
				{
					timeSubtractData.spr_face.gameObject.SetActive(false);
					timeSubtractData.tex_body.gameObject.SetActive(true);
					Texture texture = get_building_portrait(building.kind, building.level);
					// The texture is assigned only when it differs from the one the slot already
					// shows.
					if (texture != timeSubtractData.tex_body.mainTexture)
					{
						timeSubtractData.tex_body.mainTexture = texture;
					}
				}
			}
			else if (building != null && worker != null)
			{
				BaseTable.NrBuildingInfo buildingInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(building.kind, building.level, BaseTable.NrBuildingInfoType.SIEGE);

				name = buildingInfo.Name;
				level = string.Format("Lv.{0}", building.level);
				workTime = worker.GetTotalTrainingTime();

				timeSubtractData.spr_face.gameObject.SetActive(true);
				timeSubtractData.tex_body.gameObject.SetActive(false);
				// The portrait uses the unit kind of the worker's first training entry.
				int unitKind = worker.getUnitTrainingDatas()[0].unitKind;
				timeSubtractData.spr_face.spriteName = get_unit_portrait(unitKind);
				if (buildingInfo.Kind == 13)
				{
					condition = NTextManager.Instance.GetText("Interface", 1634);
				}
				else
				{
					condition = NTextManager.Instance.GetText("Interface", 1633);
				}
			}
			else if (group != null)
			{
				int kind = group.kind;
				int unitLevel = NrTSingleton<CTerritory>.Instance.GetUnitLevel(kind);
				BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, unitLevel, BaseTable.NrUnitInfoType.SIEGE);

				name = unitInfo.Name;
				level = string.Format("Lv.{0}", unitLevel);

				CTerritoryUnitGroup unitGroup = NrTSingleton<CTerritory>.Instance.GetUnitGroup(kind);

				timeSubtractData.spr_face.gameObject.SetActive(true);
				timeSubtractData.tex_body.gameObject.SetActive(false);
				timeSubtractData.spr_face.spriteName = get_unit_portrait(kind);

				condition = NTextManager.Instance.GetText("Interface", 609);

				// Treatment progress is measured against the unit's ReUseTime.
				workTime = unitInfo.ReUseTime;
			}

			// The object is attached to the button for OnClickTimeSubtract, and the slot and
			// duration are written back for refreshTime.
			timeSubtractData.button.gameObject.SetActive(m_timeSubtractUsed == false);
			timeSubtractData.button.data = timeSubtractObject;
			timeSubtractData.lb_condition.text = condition;
			timeSubtractData.lb_name.text = name;
			timeSubtractData.lb_level.text = level;
			timeSubtractData.lb_subtractTime.text = PublicMethod.ConvertTimeShortString(m_buildSubtractTime);
			
			timeSubtractObject.timeSubtractData = timeSubtractData;
			timeSubtractObject.workTime = workTime;
		}

		// Hides the slots left over when there are fewer than 23 tasks, then lays out the grid
		// again and resets the scroll position so the visible rows are packed from the top.
		for (; idx < m_timeSubtractDatas.Count; idx++)
		{
			m_timeSubtractDatas[idx].trans.gameObject.SetActive(false);
		}
		m_grid.Reposition();

		m_svTimeDragPanel.ResetPosition();

		refreshTime();
	}

	/// <summary>
	/// Unloads one cached portrait by its resource name; a null name is ignored.
	/// </summary>
	void free_potrait_png(string objName)
	{
		if (objName == null)
			return;

		TsLoaderManager.Instance.Unload(objName);
	}

	/// <summary>
	/// Searches the cache linearly by kind and level; on a miss it loads
	/// "artresources/ui/BodyPortraits/body_&lt;Code&gt;_&lt;IMG_NUM&gt;.png", with IMG_NUM padded
	/// to two digits (3 becomes "03"), and caches the result until Close.
	/// </summary>
	Texture get_building_portrait(int buildkind, int buildlevel)
	{
		// 이미 있는지 검사
		for (int a = 0; a < m_buildingPotraits.Count; a++)
		{
			if (m_buildingPotraits[a].buildKind == buildkind && m_buildingPotraits[a].buildLevel == buildlevel)
			{
				return m_buildingPotraits[a].texture;
			}
		}

		// 로딩
		BaseTable.NrBuildingInfo buildingInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(buildkind, buildlevel, BaseTable.NrBuildingInfoType.SIEGE);

		BuildingPortraitData bpData = new BuildingPortraitData();
		bpData.buildKind = buildkind;
		bpData.buildLevel = buildlevel;

		bpData.objName = string.Format("body_{0}_{1:D2}.png", buildingInfo.Code, buildingInfo.IMG_NUM);
		string filePath = string.Format("artresources/ui/BodyPortraits/{0}", bpData.objName);
		bpData.texture = TsLoaderManager.Instance.Load_Resouce(filePath, TsLoadRequest.LoadType.None) as Texture;

		m_buildingPotraits.Add(bpData);
		return bpData.texture;
	}

	/// <summary>
	/// Builds the portrait sprite name from the unit's table code.
	/// </summary>
	string get_unit_portrait(int unitKind)
	{
		BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unitKind, BaseTable.NrUnitInfoType.SIEGE);
		return string.Format("Pot_{0}_attackMain", unitInfo.Code);
	}

	/// <summary>
	/// The siege portrait always comes from the level 1 upgrade entry, whatever the current siege
	/// level.
	/// </summary>
	string get_siege_upgrade_portrait(int siegeKind)
	{
		NrSiegeUpgradeInfo siegeUpgradeInfo = NrTSingleton<TableSiegeUpgradeInfo>.Instance.Get(siegeKind, 1);
		return string.Format("Pot_{0}", siegeUpgradeInfo.upgrade_img);
	}

	/// <summary>
	/// Marks the reduction as spent and forces the next Update to rebuild, which redraws the rows
	/// with every button hidden.
	/// </summary>
	public void OnTimeSubtractUsed()
	{
		m_timeSubtractUsed = true;
		m_forceUpdate = true;
	}
}
