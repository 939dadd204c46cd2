using System.Collections.Generic;
using UnityEngine;
using BaseTable;
using Simulator;
using ValtaNix;
using static GameDef;

/// <summary>
/// The room of the older battle, played in the client itself (the defence tutorial, quest
/// descriptions, hunts): the two sides (BattleAlly), the units waiting to be deployed, the camps'
/// room, the lifts' portals, the drop limit and what the attacker loots. Stages call Initialize,
/// Update and EndBattle; units and AI call the rest.
/// </summary>
public class BattleRoom : NrTSingleton<BattleRoom>
{
	public enum eAlly
	{
		Offense = 0,
		Defense = 1,
		Attack = Offense,
	}

	public enum eBattleMode
	{
		BATTLE_ATTACK,
		BATTLE_DEFENSE,
	}

	/// <summary>
	/// A lift's way over the wall: units near Src are carried to Dst.
	/// </summary>
	public class WarpPortal
	{
		public short id;
		public BattleUnit unit;
		public Vector3 Src;
		public Vector3 Dst;
		public float Range;
		public float delay;
		public int waitUnitNum;
		public float nextUseTime;

		public void SetNextUseTime(float time)
		{
			nextUseTime = time;
		}
	}

	/// <summary>
	/// The rice of the defender's depots: what they hold in all and what the attacker may take.
	/// </summary>
	public class LootInfo
	{
		public int capacity;
		public int maxcapacity;
	}

	public Dictionary<short, BattleUnit> DescriptionUnitList = new Dictionary<short, BattleUnit>();
	public bool IsQuest;
	public bool IsDropUnit;
	public bool isQuestAddUnit;
	public bool IsReadyCreateObject;
	public bool GateDestroyed;
	public BattleUnit lastAggroUnit;
	public TBaseObj lastAggroObj;
	public int SelectedKind = -1;
	public int SelectedItemKind = -1;
	public int SelectedItemLevel;
	public float SelectUnit_StartTime;
	public int DropResourceCnt;
	public int DropPrisonerCnt;
	public int AccrueCoin;
	public LootInfo RiceLootInfo = new LootInfo();

	BattleAlly[] allies;
	eBattleMode battleMode = eBattleMode.BATTLE_ATTACK;
	eReserveUnitType selectReserveUnitType = eReserveUnitType.RUT_NORMAL;
	short mapUniq;
	short lastUnitID;
	bool isStarted;
	bool isEnded;
	long startTime;
	float playTime;
	int breakPoint;
	int totalBreakPoint;
	DropLimit dropLimit = new DropLimit(0);
	List<BattleUnit> waitUnits = new List<BattleUnit>();
	Dictionary<short, int> campCapacity = new Dictionary<short, int>();
	List<WarpPortal> portals = new List<WarpPortal>();
	Dictionary<ItemWorkerObject, UIFilledSprite> itemCooltime = new Dictionary<ItemWorkerObject, UIFilledSprite>();

	BattleRoom()
	{
		allies = new BattleAlly[] { new BattleAlly(eAlly.Offense), new BattleAlly(eAlly.Defense) };
		allies[(int)eAlly.Offense].Initialize(BattleAlly.ePlayer.ME);
		allies[(int)eAlly.Defense].Initialize(BattleAlly.ePlayer.ENEMY);
	}

	public BattleAlly[] ALLIES
	{
		get { return allies; }
	}

	public short NEW_BUID
	{
		get { return ++lastUnitID; }
	}

	public float UnitDropMax
	{
		get { return dropLimit.Max; }
	}

	/// <summary>
	/// A new battle: both sides, the waiting units, camps, portals and loot are emptied.
	/// </summary>
	public void Initialize()
	{
		for (int i = 0; i < allies.Length; ++i)
		{
			allies[i].Clear();
		}
		DescriptionUnitList.Clear();
		waitUnits.Clear();
		campCapacity.Clear();
		portals.Clear();
		itemCooltime.Clear();
		lastAggroUnit = null;
		lastAggroObj = null;
		SelectedKind = -1;
		SelectedItemKind = -1;
		IsDropUnit = false;
		IsReadyCreateObject = false;
		GateDestroyed = false;
		isStarted = false;
		isEnded = false;
		startTime = 0;
		playTime = 0f;
		breakPoint = 0;
		totalBreakPoint = 0;
		DropResourceCnt = 0;
		DropPrisonerCnt = 0;
		AccrueCoin = 0;
		lastUnitID = 0;
		dropLimit = new DropLimit(NrTSingleton<TableCampCapacity>.Instance.GetDropLimit(9, NrTSingleton<CTerritory>.Instance.GetPalaceLevel()));
	}

	/// <summary>
	/// The reserve bar of the attack dialog shows what the attacker has left to drop.
	/// </summary>
	public void InitializeUI()
	{
		UpdateReservedUnitCountUI();
		UpdateDropLimitUI();
	}

	public void Update()
	{
		for (int i = 0; i < waitUnits.Count; ++i)
		{
			waitUnits[i].Create();
			GetAlly(waitUnits[i].Ally).AddUnit(waitUnits[i]);
		}
		waitUnits.Clear();

		if (!isStarted || isEnded)
		{
			return;
		}

		playTime += Time.deltaTime;
		for (int i = 0; i < allies.Length; ++i)
		{
			allies[i].Update();
		}
		NrTSingleton<BattleBulletManager>.Instance.Update();
		if (GetAlly(eAlly.Offense).CheckEndBattle() || BreakPercent() >= 100f)
		{
			EndBattle();
		}
	}

	public BattleAlly GetAlly(eAlly ally)
	{
		return allies[(int)ally];
	}

	public BattleAlly GetAllyOpponent(eAlly ally)
	{
		return ally == eAlly.Defense ? allies[(int)eAlly.Offense] : allies[(int)eAlly.Defense];
	}

	public void SetBattleMode(eBattleMode mode)
	{
		battleMode = mode;
	}

	public bool IsABattleMode_ATTACK()
	{
		return battleMode == eBattleMode.BATTLE_ATTACK;
	}

	public void SetMapUniq(short uniq)
	{
		mapUniq = uniq;
	}

	public short GetMapUniq()
	{
		return mapUniq;
	}

	public bool IsBattleStarted()
	{
		return isStarted && !isEnded;
	}

	/// <summary>
	/// The first drop starts the battle; later calls change nothing.
	/// </summary>
	public void StartBattle()
	{
		if (isStarted)
		{
			return;
		}
		isStarted = true;
		IsDropUnit = true;
		startTime = PublicMethod.GetTick();
		playTime = 0f;
	}

	public void EndBattle()
	{
		if (isEnded)
		{
			return;
		}
		isEnded = true;
		IsDropUnit = false;
		for (int i = 0; i < allies.Length; ++i)
		{
			allies[i].Clear();
		}
	}

	/// <summary>
	/// Pausing stops scaled time, as the tutorial's battle pause action does; resuming sets it
	/// back to 1.
	/// </summary>
	public static void Pause(bool pause)
	{
		Time.timeScale = pause ? 0f : 1f;
	}

	public static bool IsPaused()
	{
		return Time.timeScale == 0f;
	}

	/// <summary>
	/// A quest battle ends as any other; the quest flag is dropped with it.
	/// </summary>
	public void QuestBattleEnd()
	{
		EndBattle();
		IsQuest = false;
	}

	public long GetStartTime()
	{
		return startTime;
	}

	public float GetLastSecPlayTime()
	{
		return playTime;
	}

	/// <summary>
	/// The quest's battle start: the played time counts from here.
	/// </summary>
	public void ResetReadyWaitTime()
	{
		playTime = 0f;
	}

	#region units
	/// <summary>
	/// A unit of the side at the cell, at the side's level of its kind; id -1 takes a new one.
	/// countDeploy counts it as one the player dropped.
	/// </summary>
	public BattleUnit CreateNewSoldier(short id, eAlly ally, int kind, int x, int y, bool countDeploy = true)
	{
		if (id < 0)
		{
			id = NEW_BUID;
		}
		BattleAlly side = GetAlly(ally);
		int level = Mathf.Max(1, side.GetLevelByKind(kind));
		BattleUnit unit = new BattleUnit(id, -1, ally, kind, 0, x, y, level, 0, -1, null);
		if (unit.Info == null)
		{
			return null;
		}
		unit.Create();
		side.AddUnit(unit);
		if (countDeploy)
		{
			side.AddDeployUnitCount(kind);
		}
		return unit;
	}

	/// <summary>
	/// A unit that a quest's description moves about: it faces the angle and is kept by id.
	/// </summary>
	public BattleUnit CreateQuestDescriptionSoldier(short id, eAlly ally, int kind, int x, int y, int angle)
	{
		BattleUnit unit = new BattleUnit(id, -1, ally, kind, angle, x, y, Mathf.Max(1, GetAlly(ally).GetLevelByKind(kind)), 0, -1, null, true);
		if (unit.Info == null)
		{
			return null;
		}
		unit.Create();
		GetAlly(ally).AddUnit(unit);
		DescriptionUnitList[id] = unit;
		return unit;
	}

	/// <summary>
	/// Drops one unit of the kind; fromReserve takes it out of the side's reserve (a side with
	/// none of the kind left drops nothing). The first drop starts the battle.
	/// </summary>
	public BattleUnit DeploySoldier(eAlly ally, int kind, bool fromReserve, int x, int y)
	{
		// The reserve chosen on the bar (SetSelectReserveUnitType) gives first, the other one after it.
		BattleAlly side = GetAlly(ally);
		bool quest = selectReserveUnitType == eReserveUnitType.RUT_QUEST;
		if (fromReserve && !(quest && side.DelQuestReservedUnit(kind)) && !side.DelReservedUnit(kind) && !(!quest && side.DelQuestReservedUnit(kind)))
		{
			return null;
		}
		BattleUnit unit = CreateNewSoldier(-1, ally, kind, x, y);
		if (unit != null)
		{
			StartBattle();
			UpdateReservedUnitCountUI();
		}
		return unit;
	}

	/// <summary>
	/// A camp sends out one of the units reserved for it; it enters the battle on the next
	/// Update.
	/// </summary>
	public BattleUnit ReserveDeploySoldier(eAlly ally, int x, int y, short campid)
	{
		BattleAlly side = GetAlly(ally);
		// The deployer knows its camps by their building id.
		int kind = side.GetOneResevedUnitKind(side.GetUnit(campid).IDX);
		if (kind <= 0 || !side.DelReservedUnit(kind))
		{
			return null;
		}
		BattleUnit unit = new BattleUnit(NEW_BUID, -1, ally, kind, 0, x, y, Mathf.Max(1, side.GetLevelByKind(kind)), 0, campid, null);
		if (unit.Info == null)
		{
			return null;
		}
		waitUnits.Add(unit);
		return unit;
	}

	public void ReserveDeploySummonUnit(BattleUnit unit)
	{
		if (unit != null && unit.Info != null)
		{
			waitUnits.Add(unit);
		}
	}

	public void ReserveUnit(eAlly ally, List<ReserveUnitInfo> units)
	{
		BattleAlly side = GetAlly(ally);
		for (int i = 0; i < units.Count; ++i)
		{
			side.SetReservedUnit(units[i].kind, units[i].count);
			side.SetLevelByKind(units[i].kind, units[i].level);
		}
	}

	public void SetQuestReserveUnitCount(eAlly ally, ReserveUnitInfo info)
	{
		GetAlly(ally).SetQuestReservedUnit(info.kind, info.count);
	}

	public int GetReservedUnitCount(eAlly ally, int kind)
	{
		return GetAlly(ally).GetReservedUnitCount(kind) + GetAlly(ally).GetQuestReservedUnitCount(kind);
	}

	public int GetDeployUnitCount(eAlly ally, int kind)
	{
		return GetAlly(ally).GetDeployUnitCount(kind);
	}

	public Dictionary<int, int> GetQuestSupportUnit()
	{
		return GetAlly(eAlly.Offense).GetQuestReservedUnit();
	}

	public void SetSelectReserveUnitType(eReserveUnitType type)
	{
		selectReserveUnitType = type;
	}

	/// <summary>
	/// A deceived unit goes over to the other side (or back): it leaves one list for the other.
	/// recovery tells that it comes back to its own side.
	/// </summary>
	public void ChangeUnitAlly(bool recovery, BattleUnit unit, eAlly newAlly)
	{
		GetAlly(unit.Ally).RemoveUnit(unit);
		if (recovery)
		{
			unit.DeceiveRecovery(newAlly);
		}
		else
		{
			unit.BeDeceived(newAlly);
		}
		GetAlly(unit.Ally).AddUnit(unit);
	}

	/// <summary>
	/// The unit that the searcher should go for on the other side; one of the excluded ones, or
	/// one not of the asked type, is none.
	/// </summary>
	public BattleUnit FindEnemy(BattleUnit unit, List<BattleUnit> exclude, BattleUnit except, eUnitType unitType, MapCell.eCELLATB searchATB)
	{
		BattleUnit found = GetAllyOpponent(unit.Ally).FindEnemy(unit, searchATB);
		if (found == null || found == except || (exclude != null && exclude.Contains(found)))
		{
			return null;
		}
		if (unitType != eUnitType.Invalid && found.UnitType != unitType)
		{
			return null;
		}
		return found;
	}

	/// <summary>
	/// The building whose cells hold x, y.
	/// </summary>
	public BattleUnit GetBuilding(int x, int y)
	{
		for (int i = 0; i < allies.Length; ++i)
		{
			List<BattleUnit> units = allies[i].GetList();
			for (int j = 0; j < units.Count; ++j)
			{
				BattleUnit unit = units[j];
				if (unit.CellSizeX() <= 0)
				{
					continue;
				}
				int left = (int)unit.CenterPos.x - unit.CellSizeX() / 2;
				int top = (int)unit.CenterPos.z - unit.CellSizeY() / 2;
				if (x >= left && x < left + unit.CellSizeX() && y >= top && y < top + unit.CellSizeY())
				{
					return unit;
				}
			}
		}
		return null;
	}
	#endregion

	#region camps and gates
	public bool CanRemoveCampCapacity(short campID, int count)
	{
		int cap;
		return campCapacity.TryGetValue(campID, out cap) && cap >= count;
	}

	public void IncreaseCampCapacity(short campID, int kind)
	{
		if (campCapacity.ContainsKey(campID))
		{
			campCapacity[campID]++;
		}
	}

	public void DecreaseCampCapacity(short campID, int kind)
	{
		if (campCapacity.ContainsKey(campID) && campCapacity[campID] > 0)
		{
			campCapacity[campID]--;
		}
	}

	public void DestroyGate()
	{
		GateDestroyed = true;
	}

	public void AddWarpPortal(BattleUnit unit, short id, Vector3 src, Vector3 dst, float range, float delay)
	{
		WarpPortal portal = new WarpPortal();
		portal.unit = unit;
		portal.id = id;
		portal.Src = src;
		portal.Dst = dst;
		portal.Range = range;
		portal.delay = delay;
		portals.Add(portal);
	}

	public void RemoveWarpPortal(short id)
	{
		portals.RemoveAll(portal => portal.id == id);
	}

	public List<WarpPortal> GetWarpPortal()
	{
		return portals;
	}
	#endregion

	#region score and loot
	/// <summary>
	/// A destroyed building that the destroy rate counts adds one point.
	/// </summary>
	public void AddBreakPoint(int kind, eUnitType unitType)
	{
		NrBuildingInfo info = NrTSingleton<TableBuildingInfo>.Instance.Get(kind, NrBuildingInfoType.SIEGE);
		if (info != null && info.INCLUDE_DESTROYRATE > 0)
		{
			breakPoint++;
		}
	}

	/// <summary>
	/// The share of the defender's counted buildings destroyed, 0 to 100.
	/// </summary>
	public int BreakPercent()
	{
		if (totalBreakPoint <= 0)
		{
			return 0;
		}
		return (int)Mathf.Min(100f, breakPoint * 100f / totalBreakPoint);
	}

	public void OnBuildingDestroyed(int kind, int level)
	{
		GetAlly(eAlly.Offense).AddDestroyBuildingBuff(kind, level);
	}

	/// <summary>
	/// The older battle keeps no anger gauge: nothing shows or reads one, so a fallen attacker's
	/// room is not counted.
	/// </summary>
	public void AddAngerGage(int space)
	{
	}

	/// <summary>
	/// The defender's rice: what his depots hold now, and the share of it an attacker may take.
	/// </summary>
	public void InitLootResource()
	{
		RiceLootInfo.maxcapacity = NrTSingleton<CTerritory>.Instance.GetMaxResource(eResourceType.RICE);
		RiceLootInfo.capacity = NrTSingleton<CTerritory>.Instance.GetRice();
		AccrueCoin = 0;
	}

	/// <summary>
	/// The share of the depot's rice that the damage shakes loose, in percent of its hit points.
	/// </summary>
	public int PreLootResourceFromDepot(BattleUnit depot, int damage)
	{
		if (depot.MaxHP <= 0)
		{
			return 0;
		}
		return Mathf.Min(damage, depot.HP) * 100 / depot.MaxHP;
	}

	/// <summary>
	/// The attacker takes the depot's share of the rice for the damage done to it.
	/// </summary>
	public void LootResourceFromDepot(BattleUnit depot, int damage)
	{
		int percent = PreLootResourceFromDepot(depot, damage);
		int loot = RiceLootInfo.capacity * percent / 100;
		if (loot <= 0)
		{
			return;
		}
		RiceLootInfo.capacity -= loot;
		AccrueCoin += loot;
		DropResourceCnt++;
	}

	public void LootPrison(int prisoner)
	{
		DropPrisonerCnt += prisoner;
	}

	/// <summary>
	/// The attacker's plunder, sent when the replay has gone: the rice and the destroy rate.
	/// </summary>
	public void SendPlunderResult()
	{
		PROTOCOL.GAME.GS_PLUNDER_RESULT_SET_REQ req = new PROTOCOL.GAME.GS_PLUNDER_RESULT_SET_REQ();
		req.AddRice = AccrueCoin;
		req.DestroyPercent = (int)BreakPercent();
		req.IsWinner = (byte)(BreakPercent() >= 100f ? 1 : 0);
		req.EndTimeElapsed = playTime;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PLUNDER_RESULT_SET_REQ, req);
	}
	#endregion

	#region drop limit and spells
	public void ChangeUnitDropLimit(float amount)
	{
		dropLimit.Change(amount);
	}

	public void UpdateDropLimitUI()
	{
		AttackMainDlg dlg = UIFormManager.Instance.FindUIForm<AttackMainDlg>("AttackMain_New5");
		if (dlg != null)
		{
			List<ReserveUnitInfo> reserved = GetReservedTotalUnitList();
			dlg.UpdateDropLimitUI(ref reserved, dropLimit);
		}
	}

	public void UpdateReservedUnitCountUI()
	{
		AttackMainDlg dlg = UIFormManager.Instance.FindUIForm<AttackMainDlg>("AttackMain_New5");
		if (dlg != null)
		{
			List<ReserveUnitInfo> reserved = GetReservedTotalUnitList();
			dlg.UpdateReservedUnitCountUI(ref reserved, ref isQuestAddUnit, ref SelectedKind, ref SelectedItemKind, null, null, ref itemCooltime, 0f, dropLimit, false);
		}
	}

	List<ReserveUnitInfo> GetReservedTotalUnitList()
	{
		BattleAlly offense = GetAlly(eAlly.Offense);
		List<ReserveUnitInfo> reserved = new List<ReserveUnitInfo>();
		foreach (KeyValuePair<int, int> pair in offense.GetReservedUnit())
		{
			reserved.Add(new ReserveUnitInfo(pair.Key, offense.GetLevelByKind(pair.Key), pair.Value));
		}
		foreach (KeyValuePair<int, int> pair in offense.GetQuestReservedUnit())
		{
			ReserveUnitInfo info = new ReserveUnitInfo(pair.Key, offense.GetLevelByKind(pair.Key), pair.Value, "Unit");
			info.SetSupportUnitType(eReserveUnitType.RUT_QUEST);
			reserved.Add(info);
		}
		return reserved;
	}

	/// <summary>
	/// The attacker's items come back to full for another battle.
	/// </summary>
	public void BattleRefill()
	{
		dropLimit.Change(dropLimit.Max);
		UpdateDropLimitUI();
	}

	public void UseSpell(float x, float y, int itemKind, int level)
	{
		NrTSingleton<SpellManager>.Instance.AddSpell(new SpellObject(x, y, itemKind, level));
		GetAlly(eAlly.Offense).OnItemUsed(itemKind, false);
	}
	#endregion

	#region the defence battle
	/// <summary>
	/// The defender's buildings from the territory, in the battle as units of the defence side;
	/// the camps get their room and the counted buildings make the destroy rate's whole.
	/// </summary>
	public void CreateDefenseBuildingObject()
	{
		List<CTerritoryBuilding> buildings = NrTSingleton<CTerritory>.Instance.buildingList;
		for (int i = 0; i < buildings.Count; ++i)
		{
			CTerritoryBuilding building = buildings[i];
			BattleUnit unit = new BattleUnit(NEW_BUID, building.IDX, eAlly.Defense, building.kind, building.subkind, building.cell.X, building.cell.Y, building.level, 0, -1, building.buildingObj);
			if (unit.Info == null)
			{
				continue;
			}
			unit.Create();
			GetAlly(eAlly.Defense).AddUnit(unit);

			NrBuildingInfo info = NrTSingleton<TableBuildingInfo>.Instance.Get(building.kind, building.level, NrBuildingInfoType.SIEGE);
			if (info == null)
			{
				continue;
			}
			if (info.INCLUDE_DESTROYRATE > 0)
			{
				totalBreakPoint++;
			}
			if (TableBuildingInfo.IsCamp(building.kind))
			{
				campCapacity[unit.id] = info.CapacitySoldier;
			}
		}
		GetAlly(eAlly.Defense).CreateDefenseUnitDeployer();
		IsReadyCreateObject = false;
	}
	#endregion
}
