/*
 * Lets a castle gate fire its owner's castle-gate item at nearby enemy soldiers, generals and
 * mechanics. Execute throttles itself twice, by the 0.5 second check interval and by the unit's
 * AttackSpeed, then picks the highest-level usable item with GetItemUsable. It fires only when at
 * least one enemy within Sight stands on a cell that IsBattleOutside. When it fires it damages
 * every enemy within the item's RANGE, plays the effect and reports the use to the owning player.
 */
using System.Collections.Generic;

namespace Simulator
{
	public class BattleAICastleGate : BattleAIOrder
	{
		private static List<GameDef.eUnitType> target_unit_types;

		private float sight;

		private float attackspeed;

		private BattlePlayer ally;

		private BattlePlayer enemy;

		private float time_attack;

		private float time_attack_interval;

		public BattleAICastleGate(BattleUnit unit)
		{
			this._unit = unit;
			this._room = unit.BattleRoom;
			this._interval = 0.5f;
			this.time_attack = 0f;
			// Read once here, so later changes to the unit's AttackSpeed do not alter the firing
			// cadence.
			this.time_attack_interval = unit.AttackSpeed;
			this.sight = unit.Info.Sight;
			this.ally = this._unit.BattleRoom.GetPlayer(this._unit.UID);
			this.enemy = this._unit.BattleRoom.GetOtherUser(this._unit.UID);
		}

		static BattleAICastleGate()
		{
			List<GameDef.eUnitType> types = new List<GameDef.eUnitType>();
			types.Add(GameDef.eUnitType.Soldier);
			types.Add(GameDef.eUnitType.General);
			types.Add(GameDef.eUnitType.Mechanic);
			BattleAICastleGate.target_unit_types = types;
		}

		public override AiStateReturn Execute(IAiStateContainer asc)
		{
			if (this._unit.Dead)
			{
				return AiStateReturn.ReleaseState;
			}
			if (this._unit.CurPlayer != null && this._unit.CurPlayer.PLAYERTYPE == BattlePlayer.eType.NATURAL)
			{
				return AiStateReturn.NoCountState;
			}
			if (this._unit.IsBuild)
			{
				return AiStateReturn.ReleaseState;
			}
			if (this._unit.stopUpdate)
			{
				return AiStateReturn.NoCountState;
			}
			if (this.IsSkipByInterval())
			{
				return AiStateReturn.NoCountState;
			}
			if (SyncData.IsT1OverT2(this.time_attack + this.time_attack_interval, this._unit.BattleRoom.ElapsedTime))
			{
				return AiStateReturn.NoCountState;
			}
			// The attack slot is spent before the freeze and item checks, so a frozen gate or one
			// with no usable item still waits a full interval before trying again.
			this.time_attack = this._unit.BattleRoom.ElapsedTime;
			if (this._unit.BeFreezing)
			{
				return AiStateReturn.NoCountState;
			}
			ItemWorkerObject itemUsable = this.GetItemUsable();
			if (itemUsable == null)
			{
				return AiStateReturn.NoCountState;
			}
			BattleTeam team = this._unit.BattleRoom.GetTeam(this.ally.teamID);
			List<BattleUnit> list = this._unit.BattleRoom.GetEnemyUnitList(team.ID, BattleAICastleGate.target_unit_types, this._unit.CenterPos.x, this._unit.CenterPos.z, this.sight);
			for (int i = 0; i < list.Count; i++)
			{
				BattleUnit battleUnit = list[i];
				MapCell curCell = battleUnit.GetCurCell();
				if (!curCell.IsBattleOutside())
				{
					// Removing at i and stepping i back keeps the next element from being skipped
					// after the shift.
					list.RemoveAt(i);
					i--;
				}
			}
			if (list.Count <= 0)
			{
				return AiStateReturn.CountState;
			}
			// The damage list is a fresh query at the item's RANGE; the outside-cell filter above
			// only decides whether the gate fires.
			List<BattleUnit> enemyUnitList = this._unit.BattleRoom.GetEnemyUnitList(team.ID, BattleAICastleGate.target_unit_types, this._unit.CenterPos.x, this._unit.CenterPos.z, (float)itemUsable.iteminfo.RANGE);
			if (enemyUnitList.Count <= 0)
			{
				return AiStateReturn.CountState;
			}
			for (int j = 0; j < enemyUnitList.Count; j++)
			{
				int dm = 0;
				if (itemUsable.iteminfo.ATTACKTYPE == 2)
				{
					// ATTACKTYPE 2 is a percentage of the target's MaxHP: MaxHP 1200 and
					// ATTACKPOWER 15 gives 180. ATTACKTYPE 1 is flat damage, and any other type
					// deals 0.
					dm = (int)SyncData.Round3((double)enemyUnitList[j].MaxHP * (double)itemUsable.iteminfo.ATTACKPOWER / 100.0);
				}
				else if (itemUsable.iteminfo.ATTACKTYPE == 1)
				{
					dm = (int)itemUsable.iteminfo.ATTACKPOWER;
				}
				enemyUnitList[j].DamagedByItem(dm);
			}
			this._unit.simViewer.ShowLookDmAttackEffectForItem("Prefabs/Effects/eff_item_guardstone", "Etc/sfx_item_defendersstone", this._unit.CenterPos, 1f, 5f, -1);
			this.ally.OnItemUsed(itemUsable, this._unit.BattleRoom.ElapsedTime);
			return AiStateReturn.CountState;
		}

		public ItemWorkerObject GetItemUsable()
		{
			ItemWorker itemWorker = this.ally.get_itemworker();
			if (itemWorker == null)
			{
				return null;
			}
			List<ItemWorkerObject> list = itemWorker.get_objects();
			float elapsedTime = this._unit.BattleRoom.ElapsedTime;
			ItemWorkerObject result = null;
			foreach (ItemWorkerObject current in list)
			{
				if (current.iteminfo == null)
				{
					MPLOG.LogServerError("CastleGateAI itemkind " + current.itemkind + " is null", new object[0]);
					if (this._unit.BattleRoom.simulator.FrameHashLogger.active)
					{
						string s = string.Format("[CastleGateAI GetItemUsable : kind:{0} is null]", current.itemkind);
						this._unit.BattleRoom.simulator.FrameHashLogger.Log(this._unit.BattleRoom.SimFrame, this._unit.BattleRoom.ElapsedTime, s);
					}
				}
				else if (!(current.iteminfo.USE_TYPE != "CASTLEGATE") && itemWorker.can_use_item(current, elapsedTime))
				{
					// Keeps the highest itemlevel; on equal levels the item met first in the list
					// wins. Items with null iteminfo are logged and skipped.
					if (result == null)
					{
						result = current;
					}
					else if (result.itemlevel < current.itemlevel)
					{
						result = current;
					}
				}
			}
			return result;
		}
	}
}
