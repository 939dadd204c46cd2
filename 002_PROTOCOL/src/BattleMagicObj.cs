/*
 * Runs one unit's magic skill in battle, either passively on a timer from Update or on demand
 * through UseActiveMagic. The constructor looks up the magic's table row. From it, it binds
 * MagicEffect to one visual and sound routine and MagicActive to a chain of gameplay handlers,
 * with Active_Buff always first. Each cast calls GetTargets to rebuild the shared targets list,
 * then runs MagicEffect and then MagicActive over that list. time_usemagic holds the last use
 * time. It is compared with Time.time and REUSETIME to enforce the cooldown.
 */
using UnityEngine;
using BaseTable;
using System.Collections.Generic;

public class BattleMagicObj
{
    BattleUnit owner;
    /// <summary>
    /// Rebuilt by every GetTargets call and read by all effect and active handlers, so those
    /// handlers only run after a call that left it non-empty.
    /// </summary>
    List<BattleUnit> targets;

	NrMagicInfo          magicinfo;
    /// <summary>
    /// Time of the last use. A cast is allowed once time_usemagic + REUSETIME is no longer greater
    /// than the current time.
    /// </summary>
    float time_usemagic;
    float elapsedTime;

    delegate void MAGICACTIVE();
    /// <summary>
    /// Multicast chain built once by MagicSetting. Its handlers run in the order they were added.
    /// </summary>
    MAGICACTIVE MagicActive;

    delegate void MAGICEFFECT();
    /// <summary>
    /// Left null when MAGIC_ACTION matches no known name, so callers check it before invoking.
    /// </summary>
    MAGICEFFECT MagicEffect;

    /// <summary>
    /// Stays -1 unless a KEYKIND parameter is read by GetBuffSetting, which also sets buffRepeat.
    /// </summary>
    int     buffKey		= -1;
    bool    buffRepeat;

    int param_ChangeHP;
    float param_ChangeHP_Per;
    int param_SummonKind;
    int param_SummonNum;
    int param_SummonHP;
    int param_SummonAttack;
    /// <summary>
    /// Holds a whole number even though it is a float, because MagicSetting truncates the parsed
    /// value first.
    /// </summary>
    float   param_KnockBack;

    public BattleMagicObj(BattleUnit _owner, int _magickind)
    {
        elapsedTime = Time.time;
        owner = _owner;

		// The battle type passed here selects which table row is returned for this kind.
		magicinfo = NrTSingleton<TableMagicInfo>.Instance.Get(_magickind, GameDef.eBattleType.Simulator);
		if( magicinfo == null )
		{
			Debug.Log(string.Format("magicinfo is null. kind:{0}", _magickind));
		}

        EffectSetting();
        MagicSetting();
        // Starts the cooldown half spent. With REUSETIME 10 and creation at t=100, time_usemagic
        // is 95, so the first cast is allowed at t=105.
        time_usemagic = elapsedTime - magicinfo.REUSETIME / 2;
    }

    /// <summary>
    /// Chooses the presentation routine by exact string match on MAGIC_ACTION. SUMMON uses the
    /// self-copy effect, and POISON binds an empty routine.
    /// </summary>
    void EffectSetting()
    {
		if( magicinfo.MAGIC_ACTION.CompareTo("POISON") == 0)
		{
			MagicEffect = new MAGICEFFECT(Effect_Poison);
		}
		else if( magicinfo.MAGIC_ACTION.CompareTo("PLUNDER") == 0)
		{
			MagicEffect = new MAGICEFFECT(Effect_Plunder);
		}
		else if( magicinfo.MAGIC_ACTION.CompareTo("SUMMON") == 0)
		{
			MagicEffect = new MAGICEFFECT(Effect_Copy);
		}
		else if( magicinfo.MAGIC_ACTION.CompareTo("POWERUP") == 0)
		{
			MagicEffect = new MAGICEFFECT(Effect_PowerUp);
		}
		else if( magicinfo.MAGIC_ACTION.CompareTo("METEO") == 0)
		{
			MagicEffect = new MAGICEFFECT(Effect_Meteo);
		}
		else if( magicinfo.MAGIC_ACTION.CompareTo("WINDKICK") == 0)
		{
			MagicEffect = new MAGICEFFECT(Effect_WindKick);
		}
		else if( magicinfo.MAGIC_ACTION.CompareTo("WAVEATTACK") == 0)
		{
			MagicEffect = new MAGICEFFECT(Effect_WaveAttack);
		}
		else if( magicinfo.MAGIC_ACTION.CompareTo("GREATHEAL") == 0)
		{
			MagicEffect = new MAGICEFFECT(Effect_GreatHeal);
		}
		else if( magicinfo.MAGIC_ACTION == "HEAL" )
		{
			// HEAL, STUN and DECEIVE get a no-op effect so that no error is logged for them. Their
			// gameplay comes only from MagicActive.
			MagicEffect = new MAGICEFFECT(Effect_None);
		}
		else if( magicinfo.MAGIC_ACTION == "STUN" )
		{
			MagicEffect = new MAGICEFFECT(Effect_None);
		}
		else if( magicinfo.MAGIC_ACTION == "DECEIVE" )
		{
			MagicEffect = new MAGICEFFECT(Effect_None);
		}
		else
		{
			Debug.LogError("예전 전투용 마법 이펙트가 없습니다! 시뮬레이터 전환이 필요합니다. kind : " + owner.Kind + " MagicName " + magicinfo.MAGIC_NAME);
		}
    }

    void MagicSetting()
    {
        // Added before the loop, so buffs are always applied ahead of HP change, summon or
        // knockback.
        MagicActive     += new MAGICACTIVE(Active_Buff);

        // PARAMVALUES is indexed in step with PARAMTYPES, so it must be at least as long. Each
        // value is parsed with float.Parse, which throws on text that is not a number.
        for (int i = 0; i < magicinfo.PARAMTYPES.Length; i++)
        {
            NrMagicInfo.eParamType ptype    = magicinfo.PARAMTYPES[i];
            string pval                     = magicinfo.PARAMVALUES[i];


            if (ptype == NrMagicInfo.eParamType.CHANGEHP)
            {
                float energyfactor = float.Parse(pval, System.Globalization.CultureInfo.InvariantCulture);

                MagicActive += new MAGICACTIVE(Active_ChangeHP);

                // The fraction is dropped toward zero, so a value of "-25.7" becomes -25. If
                // CHANGEHP appears twice, its handler is added twice and both calls use the last
                // value.
                param_ChangeHP = (int)energyfactor;
            }
            else if (ptype == NrMagicInfo.eParamType.CHANGEHP_PER)
            {
                float energyfactor = float.Parse(pval, System.Globalization.CultureInfo.InvariantCulture);

                MagicActive += new MAGICACTIVE(Active_ChangeHP_PER);

                param_ChangeHP_Per = energyfactor;
            }
            else if (ptype == NrMagicInfo.eParamType.SUMMONKIND)
            {
                float energyfactor = float.Parse(pval, System.Globalization.CultureInfo.InvariantCulture);

                MagicActive += new MAGICACTIVE(Active_Summon);

                // A zero kind means the owner summons copies of its own kind.
                if (energyfactor == 0)
                {
                    param_SummonKind = owner.Kind;
                }
                else
                {
                    param_SummonKind = (int)energyfactor;
                }
            }
            else if (ptype == NrMagicInfo.eParamType.KNOCKBACK)
            {
                float energyfactor = float.Parse(pval, System.Globalization.CultureInfo.InvariantCulture);

                MagicActive += new MAGICACTIVE(Active_KnockBack);

                // The cast to int truncates, so "1.8" gives a knockback of 1.
                param_KnockBack = (int)energyfactor;
            }
        }
    }

    /// <summary>
    /// Refreshes the shared clock before the passive attempt, because UsePassiveMagic reads
    /// elapsedTime without reading Time.time itself.
    /// </summary>
    public void Update()
    {
        elapsedTime = Time.time;
        UsePassiveMagic();
    }

    public void UsePassiveMagic()
    {
        if (time_usemagic + magicinfo.REUSETIME > elapsedTime)
            return;

        // The cooldown restarts as soon as an attempt is made, whether or not the roll or
        // targeting then succeeds.
        time_usemagic = elapsedTime;

        // Random.Range with ints excludes the upper bound, so rand is 0 to 99. With SUCCESSRATE
        // 30, the values 0 to 30 succeed, which is 31 chances in 100.
        int rand = Random.Range(0, 100);
		if( rand > magicinfo.SUCCESSRATE )
		{
			// A failed roll or an empty target list pushes the next attempt 2 seconds further out,
			// to REUSETIME + 2 after now.
			time_usemagic += 2f;
			return;
		}

        GetTargets();

		if( targets == null || targets.Count == 0 )
		{
			time_usemagic += 2f;
			return;
		}

        if (targets != null && targets.Count > 0)
        {
            // The effect runs before MagicActive, so visuals that read targets[0] see the list
            // before any handler acts.
            if (MagicEffect != null)
                MagicEffect();

            if (MagicActive != null)
                MagicActive();
        }
    }

	public GameDef.eMAGIC_RESULT UseActiveMagic( ref BattleUnit magicTarget )
	{
		elapsedTime = Time.time;
		// Unlike the passive path, a cooldown or no-target result leaves time_usemagic untouched,
		// so the caller can retry at once.
		if( time_usemagic + magicinfo.REUSETIME > elapsedTime )
		{
			return GameDef.eMAGIC_RESULT.COOLTIME;
		}

		GetTargets();

		if( targets == null || targets.Count == 0 )
		{
			return GameDef.eMAGIC_RESULT.NO_TARGET;
		}
		
		// The cooldown starts only once targets exist.
		time_usemagic = elapsedTime;

        if (targets != null && targets.Count > 0)
        {
            if (MagicEffect != null)
                MagicEffect();

            if (MagicActive != null)
                MagicActive();
        }

		// The first list entry is reported back. Step 5 of GetTargets can replace the list, so
		// this need not be the unit that SelectUnitTargetType chose.
		magicTarget = targets[0];

		return GameDef.eMAGIC_RESULT.SUCCESS;
	}

	public float GetMagicCoolTime()
	{
		elapsedTime = Time.time;

		// Returns the seconds left, clamped at zero. Used at t=50 with REUSETIME 10 and read at
		// t=53, it gives 7.
		float curCoolTime = (time_usemagic + magicinfo.REUSETIME - elapsedTime);
		if( curCoolTime < 0 )
		{
			curCoolTime = 0f;
		}

		return curCoolTime;
	}

	/// <summary>
	/// Gives 1 right after a cast and falls to 0 when the magic is ready. The 7 seconds left out of
	/// 10 from above give 0.7.
	/// </summary>
	public float GetMagicCoolTimePercent()
	{
		return GetMagicCoolTime() / magicinfo.REUSETIME;
	}

#region EFFECT
	void Effect_None()
	{
	}

    void Effect_Poison()
    {

    }


    /// <summary>
    /// Each effect spawns its prefab either at the owner's center, parented to the owner's object,
    /// or at the first target with no parent.
    /// </summary>
    void Effect_Plunder()
    {
		InstantObjectManager.MakeWideMagic("Prefabs/Effects/eff_coin", owner.CenterPos, 2.0f, owner.baseObj.baseGO);

        // The clip name ends in 01, 02 or 03, because Random.Range(1, 4) picks an int from 1 to 3.
        AudioManager.Instance.PlaySFXInterval(owner.baseObj.baseGO, string.Format("CHAR/{0}_attack_skill_0{1}", owner.Info.Code, Random.Range(1, 4)), true, AudioManager.ePlayType.OVERLAP);
    }

    void Effect_Copy()
    {
		InstantObjectManager.MakeWideMagic("Prefabs/Effects/eff_general006_selfcopy", owner.CenterPos, 2.0f, owner.baseObj.baseGO);

        AudioManager.Instance.PlaySFXInterval(owner.baseObj.baseGO, string.Format("CHAR/{0}_attack_skill_0{1}", owner.Info.Code, Random.Range(1, 4)), true, AudioManager.ePlayType.OVERLAP);
    }

    void Effect_PowerUp()
    {
		InstantObjectManager.MakeWideMagic("Prefabs/Effects/eff_general000_powerup", owner.CenterPos, 2.2f, owner.baseObj.baseGO);

        AudioManager.Instance.PlaySFXInterval(owner.baseObj.baseGO, string.Format("CHAR/{0}_attack_skill_0{1}", owner.Info.Code, Random.Range(1, 4)), true, AudioManager.ePlayType.OVERLAP);
    }


    void Effect_Meteo()
    {
		// Reads targets[0], which is only safe because both cast paths return earlier when targets
		// is empty.
		InstantObjectManager.MakeWideMagic("Prefabs/Effects/eff_general003_meteo", targets[0].CenterPos, 2.2f, null);

        AudioManager.Instance.PlaySFXInterval(owner.baseObj.baseGO, string.Format("CHAR/{0}_attack_skill_0{1}", owner.Info.Code, Random.Range(1, 4)), true, AudioManager.ePlayType.OVERLAP);
        AudioManager.Instance.PlaySFXInterval(owner.baseObj.baseGO, "CHAR/sfx_hit_meteo", false, AudioManager.ePlayType.OVERLAP);
    }

    void Effect_WindKick()
    {
		InstantObjectManager.MakeWideMagic("Prefabs/Effects/eff_general002_windkick", owner.CenterPos, 2f, owner.baseObj.baseGO);

        AudioManager.Instance.PlaySFXInterval(owner.baseObj.baseGO, string.Format("CHAR/{0}_attack_skill_0{1}", owner.Info.Code, Random.Range(1, 4)), true, AudioManager.ePlayType.OVERLAP);
        AudioManager.Instance.PlaySFXInterval(owner.baseObj.baseGO, "CHAR/sfx_hit_groundglow", false, AudioManager.ePlayType.OVERLAP);
    }

    void Effect_WaveAttack()
    {
        GameObject obj = null;

		obj = InstantObjectManager.MakeWideMagic("Prefabs/Effects/eff_general005_soundwave", owner.CenterPos, 2f, null);

        if (obj != null)
        {
            // Only the sound wave is turned to face the first target. The explosion is then placed
            // at that target's center.
            obj.transform.LookAt(targets[0].CenterPos);
        }

		InstantObjectManager.MakeWideMagic("Prefabs/Effects/eff_explosion_soundwave", targets[0].CenterPos, 2.0f, null);

        AudioManager.Instance.PlaySFXInterval(owner.baseObj.baseGO, string.Format("CHAR/{0}_attack_skill_0{1}", owner.Info.Code, Random.Range(1, 4)), true, AudioManager.ePlayType.OVERLAP);
        AudioManager.Instance.PlaySFXInterval(owner.baseObj.baseGO, "CHAR/sfx_hit_waveattack", false, AudioManager.ePlayType.OVERLAP);
    }

    void Effect_GreatHeal()
    {
		InstantObjectManager.MakeWideMagic("Prefabs/Effects/eff_general001_heal", targets[0].CenterPos, 2.0f, null);

        AudioManager.Instance.PlaySFXInterval(owner.baseObj.baseGO, string.Format("CHAR/{0}_attack_skill_0{1}", owner.Info.Code, Random.Range(1, 4)), true, AudioManager.ePlayType.OVERLAP);
    }
#endregion

    // 버프 세팅
    List<BuffOption> GetBuffSetting(BattleUnit targetUnit)
    {
        // A fresh list is built for each target, because the summon-power lookups depend on the
        // target's kind. Types ending in _PER pass true to mark the value as a percentage rather
        // than a flat amount.
        List<BuffOption> buffs = new List<BuffOption>();
        
		for (int i = 0; i < magicinfo.PARAMTYPES.Length; i++)
        {
			NrMagicInfo.eParamType ptype    = magicinfo.PARAMTYPES[i];
			string pval                     = magicinfo.PARAMVALUES[i];

            if (ptype == NrMagicInfo.eParamType.MAXHP)
            {
                float maxhp = float.Parse(pval, System.Globalization.CultureInfo.InvariantCulture);
                buffs.Add(new BuffMAXHP(maxhp, false));
            }
            else if (ptype == NrMagicInfo.eParamType.MAXHP_PER)
            {
                float maxhp = float.Parse(pval, System.Globalization.CultureInfo.InvariantCulture);
                buffs.Add(new BuffMAXHP(maxhp, true));
            }
            else if (ptype == NrMagicInfo.eParamType.ATTACKPOWER)
            {
                float attackpower = float.Parse(pval, System.Globalization.CultureInfo.InvariantCulture);
                buffs.Add(new BuffAttackPower(attackpower, false));
            }
            else if (ptype == NrMagicInfo.eParamType.ATTACKPOWER_PER)
            {
                float attackpower = float.Parse(pval, System.Globalization.CultureInfo.InvariantCulture);
                buffs.Add(new BuffAttackPower(attackpower, true));
            }
            else if (ptype == NrMagicInfo.eParamType.ATTACKSPEED)
            {
                float attackspeed = float.Parse(pval, System.Globalization.CultureInfo.InvariantCulture);
                buffs.Add(new BuffAttackSpeed(attackspeed, false));
            }
            else if (ptype == NrMagicInfo.eParamType.ATTACKSPEED_PER)
            {
                float attackspeed = float.Parse(pval, System.Globalization.CultureInfo.InvariantCulture);
                buffs.Add(new BuffAttackSpeed(attackspeed, true));
            }
            else if (ptype == NrMagicInfo.eParamType.MOVESPEED)
            {
                float attackspeed = float.Parse(pval, System.Globalization.CultureInfo.InvariantCulture);
                buffs.Add(new BuffMoveSpeed(attackspeed, false));
            }
            else if (ptype == NrMagicInfo.eParamType.MOVESPEED_PER)
            {
                float attackspeed = float.Parse(pval, System.Globalization.CultureInfo.InvariantCulture);
                buffs.Add(new BuffMoveSpeed(attackspeed, true));
            }
            else if (ptype == NrMagicInfo.eParamType.SCALE)
            {
                float scale = float.Parse(pval, System.Globalization.CultureInfo.InvariantCulture);
                buffs.Add(new BuffScale(scale));
            }
            else if (ptype == NrMagicInfo.eParamType.OPACITY)
            {
                float opacity = float.Parse(pval, System.Globalization.CultureInfo.InvariantCulture);
                buffs.Add(new BuffBlink(opacity));
            }
            else if (ptype == NrMagicInfo.eParamType.DEATH)
            {
                float death = float.Parse(pval, System.Globalization.CultureInfo.InvariantCulture);

                buffs.Add(new BuffDeath());
            }
            else if (ptype == NrMagicInfo.eParamType.KEYKIND_REPEAT)
            {
                float kk = float.Parse(pval, System.Globalization.CultureInfo.InvariantCulture);

                // These entries add no buff. They only set the key and the repeat flag that
                // Active_Buff passes to buffs.Add, and they are set again for every target.
                buffKey     = (int)kk;
                buffRepeat  = true;
            }
            else if (ptype == NrMagicInfo.eParamType.KEYKIND_NOREPEAT)
            {
                float kk = float.Parse(pval, System.Globalization.CultureInfo.InvariantCulture);

                buffKey     = (int)kk;
                buffRepeat  = false;
            }
            else if (ptype == NrMagicInfo.eParamType.MAXHP_POWER)
            {
                // The value has the form "int+float". For example, "3+1.5" gives
                // BuffAttackWeight(3, 1.5f). Only the float part is parsed with the invariant
                // culture.
                string[] param      = pval.Split('+');

                buffs.Add(new BuffAttackWeight(int.Parse(param[0]), float.Parse(param[1], System.Globalization.CultureInfo.InvariantCulture)));
            }
            else if (ptype == NrMagicInfo.eParamType.SUMMON_ATTACK)
            {
                float powerindex = float.Parse(pval, System.Globalization.CultureInfo.InvariantCulture);
                // The power is looked up by the owner's kind, the parsed index and the target's
                // kind, so each target can get a different value.
                float power = NrTSingleton<TableGeneralPowerInfo>.Instance.GetValue(owner.Kind, (int)powerindex, NrMagicInfo.eParamType.SUMMON_ATTACK, targetUnit.Kind);

                buffs.Add(new BuffAttackPower(power, false));
            }
            else if (ptype == NrMagicInfo.eParamType.SUMMON_HP)
            {
                float powerindex = float.Parse(pval, System.Globalization.CultureInfo.InvariantCulture);
                float power = NrTSingleton<TableGeneralPowerInfo>.Instance.GetValue(owner.Kind, (int)powerindex, NrMagicInfo.eParamType.SUMMON_HP, targetUnit.Kind);

                buffs.Add(new BuffMAXHP(power, false));
            }
        }

        return buffs;
    }

    void Active_Buff()
    {
        // GetBuffSetting runs before buffs.Add for each target, so buffKey and buffRepeat already
        // hold this magic's key when they are passed along.
        for(int i=0; i<targets.Count; i++)
        {
            if(targets[i].buffs == null)
            {
                Debug.LogError("buffs가 null 입니다.");
            }

            List<BuffOption> buffs = GetBuffSetting(targets[i]);
            // The list holds the same parameter types for every target. An empty result therefore
            // means no target gets a buff, and the loop ends.
            if(buffs == null || buffs.Count == 0)
            {
                return ;
            }

            // KEEPTIME is passed along as the buff duration argument.
            targets[i].buffs.Add(buffKey, buffRepeat, magicinfo.KEEPTIME, buffs);
        }
    }

    // ignore buff
    void Active_ChangeHP()
    {
        for(int i=0; i<targets.Count; i++)
        {
            // The same flat amount goes to each target, with the owner passed as the source.
            targets[i].StatusChange_Hp(param_ChangeHP, owner);
        }
    }

    void Active_ChangeHP_PER()
    {
        for (int i = 0; i < targets.Count; i++)
        {
            // The amount scales with each target's MaxHP and is truncated toward zero. With MaxHP
            // 333 and a factor of 0.15, it gives 49.
            targets[i].StatusChange_Hp((int)(targets[i].MaxHP * param_ChangeHP_Per), owner);
        }
    }

    void Active_Summon()
    {
        // Called once per cast, whatever the number of targets.
        owner.SummonUnit(param_SummonKind, param_SummonNum, param_SummonHP, param_SummonAttack, magicinfo.KEEPTIME);
    }

    void Active_KnockBack()
    {
        for (int i = 0; i < targets.Count; i++)
        {
            // Each target is pushed from the owner's center using the stored strength and a fixed
            // 0.5.
            targets[i].Knockback(owner.CenterPos, param_KnockBack, 0.5f);
        }
    }


    // 타겟 설정
    public void GetTargets()
    {
        // Only a non-empty list is dropped. An existing empty list stays as it is.
        if(targets != null && targets.Count > 0)
        {
            targets.Clear();
            targets = null;
        }

		List<BattleUnit> unitList = new List<BattleUnit>();

        // 1. 타겟의 팀 설정
        SelectTeam(ref unitList, magicinfo.TARGET_TEAM);
        // For SELF, SelectTeam fills targets with just the owner and leaves unitList empty, so
        // this return ends the pipeline with the owner as the only target.
        if (unitList.Count == 0)
            return;

        // 2. 팀에 대한 유닛 종류
        unitList = SelectUnitType(unitList, magicinfo.SELECT_TARGETTYPE);
		if( unitList.Count == 0 )
			return;

        // 3. 자신으로 부터의 거리
        if (magicinfo.MAGIC_RANGE > 0)
        {
            // Rounds the range to the nearest int, so 3.4 gives 3 and 3.5 gives 4. If MAGIC_RANGE
            // is zero or less, targets is not filled, and the next check returns with no targets.
            targets = SelectUnitRange(unitList, owner.CenterPos, (int)(magicinfo.MAGIC_RANGE + 0.5f));
        }

        // Past this point targets holds every filtered unit within the rounded MAGIC_RANGE of the
        // owner.
        if (targets == null || targets.Count == 0)
            return;  

        // 4. 타겟 선별
        BattleUnit target = null;
        // With option NONE, no single unit is chosen and the in-range list is the final result.
        if (magicinfo.SELECT_TARGETOPTION != NrMagicInfo.eSelectTargetOption.NONE)
        {
            target = SelectUnitTargetType(targets, magicinfo.SELECT_TARGETOPTION);
            if (target == null)
            {
                targets.Clear();
                return;
            }
        }

        // 5. 선택된 타겟에 대한 범위
        if (target != null && magicinfo.TARGET_AREA > 0)
        {
            // Re-selects from the type-filtered list, not the in-range list, so units beyond
            // MAGIC_RANGE count if they are near the chosen unit. When TARGET_AREA is zero or
            // less, the whole in-range list stays as the target list.
            targets = SelectUnitRange(unitList, target.CenterPos, (int)(magicinfo.TARGET_AREA + 0.5f));
        }
    }

    /// <summary>
    /// Fills unitList with the candidate team. ALLY and TEAM_ME read the same list. An unmatched
    /// type leaves unitList empty, which ends GetTargets.
    /// </summary>
    void SelectTeam(ref List<BattleUnit> unitList, NrMagicInfo.eTargetType type)
    {
        if(type == NrMagicInfo.eTargetType.SELF)
        {
            targets = new List<BattleUnit>();

            targets.Add(owner);
        }
        else if (type == NrMagicInfo.eTargetType.ALLY)
        {
            unitList = NrTSingleton<BattleRoom>.Instance.GetAlly(owner.Ally).GetList();
        }
        else if (type == NrMagicInfo.eTargetType.ENEMY)
        {
			if( owner.Ally == BattleRoom.eAlly.Offense )
			{
				unitList = NrTSingleton<BattleRoom>.Instance.GetAlly( BattleRoom.eAlly.Defense ).GetList();
			}
			else
			{
				unitList = NrTSingleton<BattleRoom>.Instance.GetAlly( BattleRoom.eAlly.Offense).GetList();
			}
        }
        else if (type == NrMagicInfo.eTargetType.TEAM_ME)
        {
            unitList = NrTSingleton<BattleRoom>.Instance.GetAlly(owner.Ally).GetList();
        }
        else if (type == NrMagicInfo.eTargetType.TEAM_ALL)
        {
            // Defense units come first, then offense units, which sets the order that FRONT later
            // relies on.
            unitList = NrTSingleton<BattleRoom>.Instance.GetAlly(BattleRoom.eAlly.Defense).GetList();
            unitList.AddRange(NrTSingleton<BattleRoom>.Instance.GetAlly(BattleRoom.eAlly.Offense).GetList());
        }
    }

	List<BattleUnit> SelectUnitType(List<BattleUnit> unitList, NrMagicInfo.eSelectTargetType[] typeParam)
	{
		// Checks each unit against every entry in typeParam. A unit that matches several entries
		// is added once per match, so the result can hold duplicates.
		List<BattleUnit> selecttargets = new List<BattleUnit>();
		
		for( int i = 0; i < unitList.Count; i++ )
		{
			for( int j = 0; j < typeParam.Length; j++ )
			{
				// ALL adds the unit before any exclusion check below is reached.
				if( typeParam[ j ] == NrMagicInfo.eSelectTargetType.ALL )
				{
					selecttargets.Add( unitList[ i ] );
				}

				// 수호마지막방어막
				if( unitList[ i ].Kind == 1023 )
				{
					// The break ends the check of the remaining entries for this unit. A Kind 1023
					// unit is therefore added only when typeParam[0] is ALL.
					break;
				}

				// 자신제외
				if( typeParam[ j ] == NrMagicInfo.eSelectTargetType.MYSELF_SELF )
				{				
					// These breaks only stop later entries for this unit. Anything an earlier ALL
					// entry added stays in the list.
					if( owner == unitList[ i ] )
						break;
				}
				// 자신만
				else if( typeParam[ j ] == NrMagicInfo.eSelectTargetType.MYSELF_ONLY )
				{
					if( owner != unitList[ i ] )
						break;
				}

				// && binds tighter than ||, so each line is one entry-and-UnitType pair, and any
				// matching pair adds the unit.
				if( typeParam[ j ] == NrMagicInfo.eSelectTargetType.ONLY_HERO && unitList[ i ].UnitType == GameDef.eUnitType.General || 
					typeParam[ j ] == NrMagicInfo.eSelectTargetType.ONLY_MONSTER && unitList[ i ].UnitType == GameDef.eUnitType.Building || 
					typeParam[ j ] == NrMagicInfo.eSelectTargetType.ONLY_BUILD && unitList[ i ].UnitType == GameDef.eUnitType.HuntMonster || 
					typeParam[ j ] == NrMagicInfo.eSelectTargetType.ONLY_DUMMY && unitList[ i ].UnitType == GameDef.eUnitType.DUMMY )
				{
					selecttargets.Add( unitList[ i ] );
				}
			}
		}
		
		return selecttargets;
	}



    // 자신으로 부터의 거리
    List<BattleUnit> SelectUnitRange(List<BattleUnit> unitList, Vector3 pivot, int radius)
    {
        // A unit is kept only when its 2D distance from the pivot is strictly less than radius. A
        // unit exactly at radius is left out.
        List<BattleUnit> selecttargets = new List<BattleUnit>();

        for(int i=0; i<unitList.Count; i++)
        {
 			if( NkUtil.Distance2DFromVec3( unitList[i].CenterPos, pivot ) < radius )
            {
                selecttargets.Add(unitList[i]);
            }
        }

        return selecttargets;
    }

    // 타겟 선별
    BattleUnit SelectUnitTargetType(List<BattleUnit> unitList, NrMagicInfo.eSelectTargetOption select_target_option)
    {
        // Stays null for an empty list or an unmatched option, and GetTargets then clears its
        // targets.
        BattleUnit Target = null;

        if(unitList.Count == 0)
        {

        }
        // 최전선
        else if (select_target_option == NrMagicInfo.eSelectTargetOption.FRONT)
        {
            // FRONT takes the first entry, so the result depends on the list order from
            // SelectTeam.
            Target = unitList[0];
        }
        // 체력가장낮은
        else if (select_target_option == NrMagicInfo.eSelectTargetOption.LOW_HP)
        {
            // Keeps the unit with the lowest HP divided by MaxHP, using the earlier one on ties.
            BattleUnit min = unitList[0];
            for (int i = 1; i < unitList.Count; i++)
            {
                // A pair is skipped when either unit has MaxHP 0. If the first unit has MaxHP 0,
                // it is never replaced.
                if (min.MaxHP == 0 || unitList[i].MaxHP == 0)
                    continue;

                if (min.HP / min.MaxHP  > unitList[i].HP / unitList[i].MaxHP )
                {
                    min = unitList[i];
                }
            }
            // A unit is chosen only if it is below full HP. Otherwise null is returned and the
            // cast finds no target.
            if (min.HP < min.MaxHP)
            {
                Target = min;
            }
        }

        return Target;
    }
}
