/*
 * Uses an item at a map cell, with the path chosen in Init by ItemKind, which OnActive resolves.
 * An unknown code only logs. Kind 100 damages enemies near a quest building directly in the
 * simulator battle room. Any other kind is cast through BattleRoom.UseSpell or a simulator
 * message. The two private helpers pick the enemy units and the building for the kind 100 path.
 */
using System.Collections.Generic;
using UnityEngine;

public class Action_UseItem : EventTriggerSystem.Action
{
	//아이텝 사용 액션.
	public int X;//x 좌표
	public int Y;//y 좌표
	public string ItemCode = string.Empty;
	public int Level = 1;//스킬레벨
	int ItemKind;

	public override void OnActive()
	{
		ItemKind = NrTSingleton<BaseTable.TableItem>.Instance.FindKindByCode(ItemCode);
	}

	public override void Init()
	{
		if (ItemKind == -1)
		{
			NDebug.LogError("Wrong ItemCode!");
			return;
		}

		// This path runs against the simulator battle room in either mode, and uses the team of
		// player -1 to decide which units are enemies.
		if (ItemKind == 100)
		{
			Simulator.BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(-1);
			// Needs a building of kind 17 within one cell of (X, Y) on both axes; when there is
			// none, nothing happens.
			Simulator.BattleUnit unit = GetBuilding(17, X, Y);
			if (unit == null)
			{
				Debug.LogError("Error! null building");
				return;
			}

            Simulator.BattleTeam team = SimBattleStage.battleRoom.GetTeam(player.teamID);
			// Created here only to read the item's RANGE, ATTACKTYPE and ATTACKPOWER.
			Simulator.ItemWorkerObject workerObj = new Simulator.ItemWorkerObject(100, 1, 1, true);
			
			int allyTeamID = team.ID;
			List<GameDef.eUnitType> unitTypeList = new List<GameDef.eUnitType>();
			unitTypeList.Add(GameDef.eUnitType.Common);
			unitTypeList.Add(GameDef.eUnitType.General);
			unitTypeList.Add(GameDef.eUnitType.All);
			List<GameDef.eUnitType> unitTypes = unitTypeList;

			List<Simulator.BattleUnit> units = GetEnemyUnitList(allyTeamID, unitTypes, unit.CenterPos.x, unit.CenterPos.z, workerObj.iteminfo.RANGE);

			// Without targets the method returns before the effect is shown.
			if(units.Count <= 0)
			{
				return;
			}

			for (int i = 0; i < units.Count; i++)
			{
				int damage = 0;
				// ATTACKTYPE 2 takes ATTACKPOWER percent of MaxHP, so MaxHP 500 and power 20 give
				// 100. Type 1 uses ATTACKPOWER as is. Any other type deals 0.
				if(workerObj.iteminfo.ATTACKTYPE == 2)//퍼센트 단위
				{
					damage = (int) ((double) units[i].MaxHP * (double) workerObj.iteminfo.ATTACKPOWER / 100);
				}
				else if (workerObj.iteminfo.ATTACKTYPE == 1)//일반 수치
				{
					damage = (int) workerObj.iteminfo.ATTACKPOWER;
				}

				units[i].DamagedByItem(damage);
			}

			// The effect and sound play at the building's center.
			unit.simViewer.ShowLookDmAttackEffect("Prefabs/Effects/eff_item_guardstone", "Etc/sfx_item_defendersstone", unit.CenterPos, 1f, 5f, -1);

			return;
		}

		// 스킬 사용. 좌표와 스킬 종류 Level
		if (false == GlobalFunc.IsSimulatorIntegration())
		{
			NrTSingleton<BattleRoom>.Instance.UseSpell(X, Y, ItemKind, Level);
		}
		else
		{
			// Scheduled two simulator frames ahead for the current user, with X and Y sent as
			// floats.
			Simulator.SimMsgUseItemWithoutRealItem newMsg = new Simulator.SimMsgUseItemWithoutRealItem(SimBattleStage.simulator.curSimFrame + 2, NrTSingleton<CUser>.Instance.UID, (float)X, (float)Y, ItemKind, Level);
			SimBattleStage.simulator.EnqueSyncMessage(newMsg);
		}
	}

	public override bool Execute()
	{
		return false;
	}

	public override bool IsNext()
	{
		return true;
	}

	public override string GetComment()
	{
		return string.Format(" X : {0}, Y : {1} 좌표에 {2} 아이템을 사용한다", X, Y, ItemCode);
	}


	/// <summary>
	/// Collects living enemy units of teamID whose ground distance from (x, z) is at most range and
	/// whose UnitType appears in unittypes.
	/// </summary>
	private List<Simulator.BattleUnit> GetEnemyUnitList(int teamID, List<GameDef.eUnitType> unittypes, float x, float z, float range)
	{
		Vector3 targetPos = new Vector3(x, 0, z);
		List<Simulator.BattleUnit> units = new List<Simulator.BattleUnit>();
		List<Simulator.BattleUnit> unitList = SimBattleStage.battleRoom.GetEnemyUnitList(teamID);

		for (int i = 0; i < unitList.Count; i++)
		{
			Simulator.BattleUnit unit = unitList[i];

			if (unit.Kind == 1023 || unit.Kind == 1053)
			{
				continue;
			}

			if (unit.Dead)
			{
				continue;
			}

			float distance = NkUtil.Distance2DFromVec3(targetPos, unit.CenterPos);
			// The range check is inclusive, so a unit exactly at range is kept.
			if (range < distance)
			{
				continue;
			}

			// A unit is added once per matching entry, so repeated types in unittypes would list
			// it more than once.
			for (int j = 0; j < unittypes.Count; j++)
			{
				GameDef.eUnitType type = unittypes[j];

				if (unit.UnitType != type)
				{
					continue;
				}

				units.Add(unit);
			}
		}

		return units;
	}

	/// <summary>
	/// Returns the first unit in Siege_quest_buildings of kind _kind whose position, truncated to
	/// whole cells, differs from (_x, _y) by at most 1 on each axis; returns null if there is none.
	/// </summary>
	private Simulator.BattleUnit GetBuilding(int _kind, int _x, int _y)
	{
		for (int i = 0; i < SimBattleStage.battleRoom.Siege_quest_buildings.Count; i++)
		{
			Simulator.BattleUnit unit = SimBattleStage.battleRoom.Siege_quest_buildings[i];

			int x = (int)unit.Pos.x - _x;
			int y = (int)unit.Pos.z - _y;
			if (unit.Kind == _kind)
			{
				// Example: a building at (11.8, 9.3) checked against (10, 10) gives offsets 1 and
				// -1 and matches; an offset of 2 does not.
				if (x < 2 && x > -2)
				{
					if (y < 2 && y > -2)
					{
						return unit;
					}
				}
			}
		}
		return null;
	}
}
