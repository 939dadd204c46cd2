/*
 * Fires a gate's auto-use item at attackers. Each tick must clear both the 0.5 s AI interval and
 * the unit's attack speed. It is skipped while the gate is frozen or when the side holds no usable
 * item. The item fires only if some enemy within sight stands on a battle-outside cell. It then
 * hits every enemy within the item's range, wherever they stand. Firing spends the item on this
 * side and sends a GS_ITEM_USE_REQ.
 */
using System.Collections.Generic;
using WelmeVel.Framework.ActiveState;
using UnityEngine;

public class BattleAICastleGate : BattleAIOrder
{
	private static List<GameDef.eUnitType> target_unit_types;
	private float sight;
	private float attackspeed;
	private float time_attack;
	private float time_attack_interval;

	private BattleAlly ally;
    private BattleAlly ally_enemy;


	static BattleAICastleGate()
	{
		List<GameDef.eUnitType> types = new List<GameDef.eUnitType>();
		types.Add(GameDef.eUnitType.FLYER);
		types.Add(GameDef.eUnitType.GROUND);
		types.Add(GameDef.eUnitType.PENETRATE);
		target_unit_types = types;
	}

	public BattleAICastleGate(BattleUnit unit)
	{
		_unit = unit;
		_interval = 0.5f;
		time_attack = 0f;
		time_attack_interval = unit.AttackSpeed;
		sight = unit.Info.Sight;

		// 아군, 적군 초기화
		if (_unit.Ally == BattleRoom.eAlly.Offense)
		{
			ally = NrTSingleton<BattleRoom>.Instance.GetAlly(BattleRoom.eAlly.Offense);
			ally_enemy = NrTSingleton<BattleRoom>.Instance.GetAlly(BattleRoom.eAlly.Defense);
		}
		else
		{
			ally = NrTSingleton<BattleRoom>.Instance.GetAlly(BattleRoom.eAlly.Defense);
			ally_enemy = NrTSingleton<BattleRoom>.Instance.GetAlly(BattleRoom.eAlly.Offense);
		}
	}

	public override bool Execute(IActiveStateContainer asc)
	{
		if (_unit.Dead)
			return false;

		if (Time.time < _start + _interval)
			return true;
		_start = Time.time;


		// This check is nested under the 0.5 s gate, so with AttackSpeed 0.3 the gate still fires
		// at most every 0.5 s.
		if (Time.time < time_attack + time_attack_interval)
			return true;
		// The attack clock is reset before the freeze and item checks, so a frozen tick or an
		// empty item list still costs a full attack interval.
		time_attack = Time.time;


		if (_unit.IsFreezing())
			return true;


		BattleItem item = GetItemUsable();
		if (item == null)
			return true;


		// 스킬 시전.. 성문 공격
		List<BattleUnit> enemylist = ally_enemy.GetUnits(target_unit_types, _unit.CenterPos, sight);

		// 성 외곽에 있지 않은 적 제외
		for (int i = 0; i < enemylist.Count; i++)
		{
			BattleUnit u = enemylist[i];
			MapCell cell = NrTSingleton<TerritoryMap>.Instance.GetCell(u.CenterPos.x, u.CenterPos.z);
			if (cell.IsBattleOutside() == false)
			{
				enemylist.RemoveAt(i);
				// Steps back after RemoveAt so the element shifted into slot i is still checked.
				i--;
			}
		}

		if (enemylist.Count <= 0)
			return true;
		

		List<BattleUnit> list = ally_enemy.GetUnits(target_unit_types, _unit.CenterPos, item.iteminfo.RANGE);
		for(int i = 0; i < list.Count; i++)
		{
			int dmg = 0;
			if (item.iteminfo.ATTACKTYPE == (int)GameDef.eItem_AttackType.PBA_REGION_DMGRATE)
			{
				// Damage is a percentage of max HP. MaxHP 2000 with power 5 gives 100; MaxHP 10
				// gives 0.5, which truncates to 0 and is raised to 1. Any other attack type passes
				// 0.
				dmg = (int)(list[i].MaxHP * item.iteminfo.ATTACKPOWER / 100f);
				dmg = System.Math.Max(1, dmg);
			}
			else if (item.iteminfo.ATTACKTYPE == (int)GameDef.eItem_AttackType.PBA_REGION_DMG)
			{
				dmg = (int)item.iteminfo.ATTACKPOWER;
			}
			list[i].DamagedByItem(dmg);
		}
		if (list.Count > 0)
			InstantObjectManager.Make("Prefabs/Effects/eff_item_GateGuard", list[0].CenterPos, 4f);
				
		ally.OnItemUsed(item);

		// 스킬 시전... 서버 통지
		PROTOCOL.GAME.GS_ITEM_USE_REQ req = new PROTOCOL.GAME.GS_ITEM_USE_REQ();
		req.UID = 0;
		req.ItemKind = item.kind;
		req.use_suppported = false;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_ITEM_USE_REQ, req);

		return true;
	}

    /// <summary>
    /// Picks the first item in list order that has a positive count and USE_TYPE AUTOUSE, or
    /// returns null.
    /// </summary>
    public BattleItem GetItemUsable()
    {
        List<BattleItem> items = ally.GetItems();
        BattleItem use = null;

        for (int i = 0; i < items.Count; i++)
        {
            BattleItem item = items[i];
            if (0 >= item.num)
                continue;            
            
            if (item.iteminfo.USE_TYPE != "AUTOUSE")
                continue;
            
            use = item;
            break;
        }

        return use;
    }
}
