/*
 * Runs timed area effects of battle items. A SpellObject reads its item entry when it is created.
 * It keeps one effect by ITEM_TYPE and spawns the matching visual at the ground point. Each
 * Update, at most about once a second, it damages or freezes living defense units in range, or
 * heals offense units in range, then reports whether its time is up. SpellManager holds the live
 * spells, updates each in turn and drops those that report done.
 */
using UnityEngine;
using System.Collections.Generic;
using BaseTable;


public class SpellObject
{
    float time_start;
    float time_finish;
    Vector3 pos;
    float x, y;
    /// <summary>
    /// Time of the last effect tick; 0 means no tick yet, so the first Update acts at once.
    /// </summary>
    float time_last_work;
    float time_interval;
    float range;
    float healpower;
    int attacktype;
    float attackpower;
    bool freezing;
    bool jump;


    public SpellObject(float x, float y, int ItemKind, int itemlevel)
    {
		float cur_time = Time.time;
		NrItemInfo itemInfo = NrTSingleton<TableItem>.Instance.Get(ItemKind, itemlevel);
		float duration = itemInfo.DURATION;
        time_start = cur_time;
        time_finish = time_start + duration;
		range = itemInfo.RANGE;
        // Effects tick once per second.
        time_interval = 1.0f;
        time_last_work = 0.0f;

		attacktype = itemInfo.ATTACKTYPE;
        attackpower = 0;
        healpower = 0;
        freezing = false;
        jump = false;

		// Only one effect is turned on. An unknown ITEM_TYPE leaves them all off, so Update only
		// counts down.
		if (itemInfo.ITEM_TYPE == "HEAL")
        {
			healpower = itemInfo.HEALPOWER;
        }
        else if (itemInfo.ITEM_TYPE == "STONE")
        {
			attackpower = itemInfo.ATTACKPOWER;
        }
        else if (itemInfo.ITEM_TYPE == "FROZEN")
        {
            freezing = true;
        }
        else if (itemInfo.ITEM_TYPE == "JUMP")
        {
            jump = true;
        } 
       
		// A zero or negative duration still shows the visual for 1 second. The spell itself ticks
		// once and ends on its first Update, because time_finish equals the start time.
		float destroy_time = (duration <= 0) ? 1 : duration;
		// The 2D point maps x to world x and y to world z, at height 0.2.
		pos = new Vector3(x, 0.2f, y);

		if (itemInfo.ITEM_TYPE == "HEAL")
		{
			InstantObjectManager.Make("Prefabs/Effects/eff_item_LifePotion", pos, destroy_time, null);
		}
		else if (itemInfo.ITEM_TYPE == "STONE")
		{
			InstantObjectManager.Make("Prefabs/Effects/eff_item_lightning", pos, destroy_time, null);
		}
		else if (itemInfo.ITEM_TYPE == "FROZEN")
		{
			InstantObjectManager.Make("Prefabs/Effects/eff_item_Blizzard", pos, destroy_time, null);
		}
		else if (itemInfo.ITEM_TYPE == "JUMP")
		{
			InstantObjectManager.Make("Prefabs/Effects/eff_item_AgilityPotion", pos, destroy_time, null);
		}

    }


    public bool Update()
    {
        float current_time = Time.time;
        bool destroy = false;
        if (current_time >= time_finish)
        {
            destroy = true;
        }


        // A tick needs more than one second since the last one: after a tick at 3.0, nothing
        // happens until after 4.0. A skipped tick returns false even past time_finish, so removal
        // waits for the next due tick.
        if (time_last_work > 0.0f && current_time <= time_last_work + time_interval)
        {
            return false;
        }
        time_last_work = current_time;

        if (attackpower > 0.0f)
        {
            BattleAlly ally_defense = NrTSingleton<BattleRoom>.Instance.GetAlly(BattleRoom.eAlly.Defense);
            List<BattleUnit> defense_list = ally_defense.GetList();

            List<BattleUnit> target_list = new List<BattleUnit>();
            for (int i = 0; i < defense_list.Count; i++)
            {
                BattleUnit target = defense_list[i];

                if (target.Dead == true)
                {
                    continue;
                }

                // Units with istrap above 0 are never damaged by the spell.
                if (target.Info.istrap > 0)
                {
                    continue;
                }

                float dist = NkUtil.Distance2DFromVec3(pos, target.CenterPos);
                if (dist > range)
                {
                    // The range check is inclusive, so a unit exactly at range is hit.
                    continue;
                }

                target_list.Add(target);
            }

            // Targets are gathered first and damaged afterward, so the defense list is not walked
            // while units take damage.
            for (int i = 0; i < target_list.Count; i++)
            {
                BattleUnit target = target_list[i];

                int damage = 0;
                // Type 1 deals attackpower as flat damage. Type 2 deals that percentage of max HP,
                // so 10 against 500 HP gives 50. Any other type deals 0.
                if (attacktype == 1) // 고정 절대 데미지
                {
                    damage = (int)attackpower;
                }
                else if (attacktype == 2) // HP 비례 데미지
                {
                    damage = (int)((target.MaxHP * attackpower) / 100.0f);
                }

                // 자원데미지 체크
                if (target.UnitType == GameDef.eUnitType.ACCUMULATOR) target.CheckDropResource(damage);

                target.OnDamaged(null, damage);
            }
        }

        if (healpower > 0.0f)
        {
            BattleAlly ally_offence = NrTSingleton<BattleRoom>.Instance.GetAlly(BattleRoom.eAlly.Offense);
            List<BattleUnit> offence_list = ally_offence.GetList();
            for (int i = 0; i < offence_list.Count; i++)
            {
                BattleUnit target = offence_list[i];

                float dist = NkUtil.Distance2DFromVec3(pos, target.CenterPos);
                if (dist > range)
                {
                    continue;
                }
                if(target.HP >= target.MaxHP)
                {
                    continue;
                }
                // Healing is healpower percent of max HP, truncated: 20 on 300 HP restores 60 each
                // tick. Units already at full HP are skipped above.
                int healhp = (int)((target.MaxHP * healpower) / 100.0f);
                target.Healed(healhp);
            }
        }

        if (freezing == true)
        {
            BattleAlly ally_defense = NrTSingleton<BattleRoom>.Instance.GetAlly(BattleRoom.eAlly.Defense);
            List<BattleUnit> defense_list = ally_defense.GetList();

            List<BattleUnit> target_list = new List<BattleUnit>();
            for (int i = 0; i < defense_list.Count; i++)
            {
                BattleUnit target = defense_list[i];

                if (target.Dead == true)
                {
                    continue;
                }

                float dist = NkUtil.Distance2DFromVec3(pos, target.CenterPos);
                if (dist > range)
                {
                    continue;
                }
                target_list.Add(target);
            }

            for (int i = 0; i < target_list.Count; i++)
            {
                BattleUnit target = target_list[i];
                // Each tick applies a 2-second freeze, longer than the 1-second gap between ticks.
                target.Freezing(2.0f);
            }
        }

        if (jump == true)
        {
            BattleAlly ally_offence = NrTSingleton<BattleRoom>.Instance.GetAlly(BattleRoom.eAlly.Offense);
            List<BattleUnit> offence_list = ally_offence.GetList();
            for (int i = 0; i < offence_list.Count; i++)
            {
                BattleUnit target = offence_list[i];
                float dist = NkUtil.Distance2DFromVec3(pos, target.CenterPos);
                if (dist > range)
                {
                    continue;
                }               
                if (target.UnitType != GameDef.eUnitType.General && target.UnitType != GameDef.eUnitType.ARMY)
                {
                    continue;
                }
            }
        }
        return destroy;
    }

}

/// <summary>
/// Keeps every active spell and advances them from its own Update.
/// </summary>
public class SpellManager : NrTSingleton<SpellManager>
{
    private List<SpellObject> spells = new List<SpellObject>();

	private SpellManager()
	{

	}

    public bool Initialize()
    {
        return true;
    }
	
	public void Update()
	{
        for (int i = 0; i < spells.Count; i++)
        {
            SpellObject spell = spells[i];
            bool destroy = spell.Update();
            if (destroy == true)
            {
                // Stepping i back makes the spell that shifted into slot i get its update this
                // pass.
                spells.RemoveAt(i);
                i--;
                continue;
            }

        }
	}
    
    public void AddSpell(SpellObject spell)
    {
        spells.Add(spell);
    }

    public int GetSpellNum()
    {
        return spells.Count;
    }

}
