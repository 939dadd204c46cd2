/*
 * Applies one magic's effects, as listed in its table row, to one battle unit at a time. A
 * constructor loads the magic row and records who cast it: either a player, with an explicit
 * position and no owning unit, or a unit, whose center is used as the position. The setters may
 * move the active position before Action is called once per affected target. Action first checks a
 * per-target lockout keyed by magic and caster. It then walks the row's parameter type and value
 * pairs in order. Immediate effects (HP change, knockback, freeze, cooldown edits, effects) apply
 * at once, while buff-type parameters are collected and added to the target together as one buff
 * at the end.
 */
using UnityEngine;
using System.Collections.Generic;
using BaseTable;

namespace Simulator
{
    public class BattleMagicTargetActive
    {
        /// <summary>
        /// Table row for this magic, looked up by kind and room type. Its PARAMTYPES and
        /// PARAMVALUES arrays are read in parallel by index in Action.
        /// </summary>
        BaseTable.NrMagicInfo magicinfo;
        private SimBattleRoom battleRoom;
        /// <summary>
        /// Null when built from a player. The branches that read owner without first checking that
        /// it is alive expect the unit-based constructor.
        /// </summary>
        BattleUnit owner;
        long ownerUID;
        int ownerTeamID;
        /// <summary>
        /// Buff duration, starting at the row's KEEPTIME. A BUFF_TIME parameter overwrites this
        /// field, so the new value also holds for later Action calls on the same instance.
        /// </summary>
        float keepTime = 0;

        /// <summary>
        /// Position of the magic; passed to Knockback as the point the target is pushed relative
        /// to.
        /// </summary>
        Vector3 MagicPos;
        Vector3 StartPos;
        Vector3 DirPos;

        /// <summary>
        /// Player-cast variant: the owning unit stays null and the UID and team come from the
        /// player, so effects that need a live owner are skipped by their IsTargetLive/IsTargetDead
        /// guards.
        /// </summary>
        public BattleMagicTargetActive(BattlePlayer _ownerPlayer, Vector3 _magicPos, int magicKind)
        {
            magicinfo = NrTSingleton<TableMagicInfo>.Instance.Get(magicKind,_ownerPlayer.BattleRoom.Type);

            battleRoom = _ownerPlayer.BattleRoom;
            owner = null;
            ownerUID = _ownerPlayer.uid;
            ownerTeamID = _ownerPlayer.teamID;
            MagicPos = _magicPos;
            keepTime = magicinfo.KEEPTIME;
        }
        
        /// <summary>
        /// Unit-cast variant: the magic starts at the caster's center, and the owner is kept so
        /// damage can scale with its attack power.
        /// </summary>
        public BattleMagicTargetActive(BattleUnit _owner, int magicKind)
        {
            magicinfo = NrTSingleton<TableMagicInfo>.Instance.Get(magicKind, _owner.BattleRoom.Type);
            
            battleRoom = _owner.BattleRoom;
            owner = _owner;
            ownerUID = owner.UID;
            ownerTeamID = owner.TeamID;
            MagicPos = owner.CenterPos;
            keepTime = magicinfo.KEEPTIME;
        }

        public void SetStartPos(Vector3 pos)
        {
            StartPos = pos;
        }

        /// <summary>
        /// Moves the point used as the knockback origin for later Action calls.
        /// </summary>
        public void SetActivePos(Vector3 pos)
        {
            MagicPos = pos;
        }

        public void SetDirPos(Vector3 pos)
        {
            DirPos = pos;
        }

         /// <summary>
         /// Applies every parameter of the magic to one target. The order of parameters in the row
         /// matters: BUFF_TIME, BUFF_REPEAT_ON and BUFF_REPEAT_OFF change keepTime, buffKind and
         /// repeat only for the parameters after them and for the final buff add.
         /// </summary>
         public void Action(BattleUnit target)
         {
            // Lockout key that combines magic kind and caster, so the same magic from different
            // casters is tracked apart. Example: MAGICKIND 35 and ownerUID 123456 give 456 * 1000
            // + 35 = 456035.
            int magicKey = magicinfo.MAGICKIND + (int)(ownerUID %1000 * 1000);

            // A stored expiry later than the current elapsed time means this caster's magic
            // already hit the target recently, so the whole call is skipped. Entries are written
            // by NON_MULTI_ACTION below.
            if (target.magicsMultiHitCheck.ContainsKey(magicKey))
            {
                if (target.magicsMultiHitCheck[magicKey] > battleRoom.ElapsedTime)
                {
                    return;
                }
            }

            // Defaults for the final buff add: the buff is grouped under the magic's own kind and
            // repeats unless a BUFF_REPEAT parameter changes this.
            int buffKind = magicinfo.MAGICKIND;
            bool repeat = true;
            // Buff options gathered from the parameters; they are added to the target as one buff
            // after the loop.
            List<BuffOption> buffoptions = new List<BuffOption>();

            for (int i = 0; i < magicinfo.PARAMTYPES.Length; ++i)
            {
                BaseTable.NrMagicInfo.eParamType pType = magicinfo.PARAMTYPES[i];
                string pValue = magicinfo.PARAMVALUES[i];

                switch (pType)
                {
                    case BaseTable.NrMagicInfo.eParamType.HP:
                        {
                            // 타겟이 이미 죽어있으면 무시한다.
                            if (GameDef.IsTargetDead(target))
                                break;

                            // A positive value heals and a negative one hurts, because the value
                            // is passed to StatusChange_Hp with its sign unchanged.
                            int hp = int.Parse(pValue);

                            // 마법 몬스터 타입과 맵 보정계수로 공격력을 조정한다.
                            int key = magicinfo.MAGICKIND + 2000000;
                            // The damage-weight lookup key offsets the magic kind by 2000000, so
                            // MAGICKIND 35 looks up 2000035. The result scales the amount per
                            // target kind and room type. Example: 100 with weight 1.5 gives 150.
                            float MapAttackWeight = NrTSingleton<TableDamageWeight>.Instance.GetDamageWeight(key, target.Kind, battleRoom.Type);
                            hp = (int)(hp * MapAttackWeight);

                            target.StatusChange_Hp(hp, owner);
                        }
                        break;

                    case BaseTable.NrMagicInfo.eParamType.HP_PER:
                        {
                            // 타겟이 이미 죽어있으면 무시한다.
                            if (GameDef.IsTargetDead(target))
                                break;

                            float hpper = float.Parse(pValue, System.Globalization.CultureInfo.InvariantCulture);
                            // A fraction of the target's max HP. Example: MaxHP 2000 and value 0.1
                            // give 200 after rounding to three places and truncating to int.
                            int hp = (int)SyncData.Round3((double)target.MaxHP * (double)hpper);

                            // 마법 몬스터 타입과 맵 보정계수로 공격력을 조정한다.
                            int key = magicinfo.MAGICKIND + 2000000;
                            float MapAttackWeight = NrTSingleton<TableDamageWeight>.Instance.GetDamageWeight(key, target.Kind, battleRoom.Type);
                            hp = (int)(hp * MapAttackWeight);

                            target.StatusChange_Hp(hp, owner);
                        }
                        break;

                    case BaseTable.NrMagicInfo.eParamType.DAMAGE_ATTACKPOWER:
                        {
                            // 타겟이나 사용자가 이미 죽어있으면 무시한다.
                            if (GameDef.IsTargetDead(target) || GameDef.IsTargetDead(owner))
                                break;

                            // 사용자의 공격력을 비례해서 공격력이 측정된다.
                            int hp = int.Parse(pValue);
                            // Flat bonus added to the caster's attack power. Example: value 50 and
                            // AttackPower 200 give 250; with weight 0.8 that becomes 200, which is
                            // then subtracted as damage.
                            hp += owner.AttackPower;

                            // 마법 몬스터 타입과 맵 보정계수로 공격력을 조정한다.
                            int key = magicinfo.MAGICKIND + 2000000;
                            float MapAttackWeight = NrTSingleton<TableDamageWeight>.Instance.GetDamageWeight(key, target.Kind, battleRoom.Type);
                            hp = (int)(hp * MapAttackWeight);

                            // Negated because these damage types store a positive amount in the
                            // table.
                            target.StatusChange_Hp(-hp, owner);
                        }
                        break;                                            

                    case BaseTable.NrMagicInfo.eParamType.DAMAGE_ATTACKPOWER_PER:
                        {
                            // 타겟이나 사용자가 이미 죽어있으면 무시한다.
                            if (GameDef.IsTargetDead(target) || GameDef.IsTargetDead(owner))
                                break;

                            // 사용자의 공격력을 비례해서 공격력이 측정된다.
                            int hp = int.Parse(pValue);
                            // Multiplier on the caster's attack power, parsed as an integer.
                            // Example: value 2 and AttackPower 200 give 400 before the map weight
                            // is applied.
                            hp *= owner.AttackPower;

                            // 마법 몬스터 타입과 맵 보정계수로 공격력을 조정한다.
                            int key = magicinfo.MAGICKIND + 2000000;
                            float MapAttackWeight = NrTSingleton<TableDamageWeight>.Instance.GetDamageWeight(key, target.Kind, battleRoom.Type);
                            hp = (int)(hp * MapAttackWeight);

                            target.StatusChange_Hp(-hp, owner);
                        }
                        break;

                    case BaseTable.NrMagicInfo.eParamType.KNOCKBACK:
                        {
                            // 타겟이 이미 죽어있으면 무시한다.
                            if (GameDef.IsTargetDead(target))
                                break;

                            // Value format is "force;knockdownTime". The knockdown time falls back
                            // to 0.5 when only the force is given.
                            string[] ps = pValue.Split(';');
                            float KnockbackForce = float.Parse(ps[0], System.Globalization.CultureInfo.InvariantCulture);
                            float KnockDownTime = 0.5f;

                            if ( 1 < ps.Length )
                                KnockDownTime = float.Parse(ps[1], System.Globalization.CultureInfo.InvariantCulture);


                            target.Knockback(MagicPos, KnockbackForce, KnockDownTime);
                        }
                        break;

                    case BaseTable.NrMagicInfo.eParamType.MAGIC_CANCEL:
                        {
                            // 타겟이 이미 죽어있으면 무시한다.
                            if (GameDef.IsTargetDead(target))
                                break;

                            // Cancels every magic the target is using, or all of its magics while
                            // it is casting. An immortal target skips every entry, so nothing is
                            // cancelled.
                            for (int i1 = 0; i1 < target.magics.Count; i1++)
                            {
                                if (target.BeImmortal) // 불멸시 마법 안깨짐
                                    continue;
                                // 마법 사용중
                                if (target.magics[i1].UseMagic || target.Casting)
                                {
                                    // Hides the casting gauge only for magics that show one.
                                    if (target.magics[i1].magicInfo.CASTING_GAUGE > 0)
                                    {
                                        // 게이지 가리기
                                        target.simViewer.ShowGauge(false, 0, 1, target.magics[i1].magicInfo.CASTING_GAUGE);
                                    }

                                    // A cancelled magic restarts at half its reuse time. Example:
                                    // REUSETIME 10 gives a cooldown of 5.
                                    target.magics[i1].SetMagicCoolTime(target.magics[i1].GetMagicInfo().REUSETIME / 2.0f);

                                    // Clears the in-use state, the key time and the effect object,
                                    // then stops the unit, so the cancelled magic does not resume.
                                    target.magics[i1].UseMagic = false;
                                    target.magics[i1].MagicKeyTime = 0;
                                    target.magics[i1].Owner.simViewer.DestroyMagicEffectObj();
                                    target.Casting = false;
                                    target.Stop();
                                }
                            }                            
                        }
                        break;

                    // The buff-option cases from here on only queue options. The boolean passed to
                    // each buff tells whether the value is a percentage (the _PER variants) or a
                    // flat amount.
                    case BaseTable.NrMagicInfo.eParamType.MAXHP:
                        float maxhpUp = float.Parse(pValue, System.Globalization.CultureInfo.InvariantCulture);
                        buffoptions.Add(new BuffMAXHP(maxhpUp, false));
                        break;

                    case BaseTable.NrMagicInfo.eParamType.MAXHP_PER:
                        float maxhpUpPer = float.Parse(pValue, System.Globalization.CultureInfo.InvariantCulture);
                        buffoptions.Add(new BuffMAXHP(maxhpUpPer, true));
                        break;

                    case BaseTable.NrMagicInfo.eParamType.ATTACKPOWER:
                        float attackpowerUp = float.Parse(pValue, System.Globalization.CultureInfo.InvariantCulture);
                        buffoptions.Add(new BuffAttackPower(attackpowerUp, false));
                        break;

                    case BaseTable.NrMagicInfo.eParamType.ATTACKPOWER_PER:
                        float attackUpPer = float.Parse(pValue, System.Globalization.CultureInfo.InvariantCulture);
                        buffoptions.Add(new BuffAttackPower(attackUpPer, true));
                        break;

                    case BaseTable.NrMagicInfo.eParamType.ATTACKSPEED:
                        float attackspeedUp = float.Parse(pValue, System.Globalization.CultureInfo.InvariantCulture);
                        buffoptions.Add(new BuffAttackSpeed(attackspeedUp, false));
                        break;

                    case BaseTable.NrMagicInfo.eParamType.ATTACKSPEED_PER:
                        float attackspeedUpPer = float.Parse(pValue, System.Globalization.CultureInfo.InvariantCulture);
                        buffoptions.Add(new BuffAttackSpeed(attackspeedUpPer, true));
                        break;

                    case BaseTable.NrMagicInfo.eParamType.MOVESPEED:
                        float speedUp = float.Parse(pValue, System.Globalization.CultureInfo.InvariantCulture);
                        buffoptions.Add(new BuffMoveSpeed(speedUp, false));
                        break;

                    case BaseTable.NrMagicInfo.eParamType.MOVESPEED_PER:
                        float speedUpPer = float.Parse(pValue, System.Globalization.CultureInfo.InvariantCulture);
                        buffoptions.Add(new BuffMoveSpeed(speedUpPer, true));
                        break;

                    case BaseTable.NrMagicInfo.eParamType.SCALE:
                        float scale = float.Parse(pValue, System.Globalization.CultureInfo.InvariantCulture);
                        buffoptions.Add(new BuffScale(scale));
                        break;

                    case BaseTable.NrMagicInfo.eParamType.BLINK:
                        float blinkTime = float.Parse(pValue, System.Globalization.CultureInfo.InvariantCulture);                                                
                        buffoptions.Add(new BuffBlink(blinkTime));
                        
                        break;

                    case BaseTable.NrMagicInfo.eParamType.DEATH:
                        // The parsed value does not feed into BuffDeath.
                        float imsi = float.Parse(pValue, System.Globalization.CultureInfo.InvariantCulture);
                        buffoptions.Add(new BuffDeath());
                        break;

                    // These two change the group kind and repeat flag used when the collected
                    // buffs, and any later DECEIVE_GENERAL soldier buffs, are added.
                    case BaseTable.NrMagicInfo.eParamType.BUFF_REPEAT_ON:
                        buffKind = int.Parse(pValue);
                        repeat = true;
                        break;

                    case BaseTable.NrMagicInfo.eParamType.BUFF_REPEAT_OFF:
                        buffKind = int.Parse(pValue);
                        repeat = false;
                        break;

                    case BaseTable.NrMagicInfo.eParamType.ATTACKWEIGHT:
                        // Value format is "int;float": an integer key followed by a weight.
                        string[] ss = pValue.Split(';');

                        buffoptions.Add(new BuffAttackWeight(int.Parse(ss[0]),float.Parse(ss[1], System.Globalization.CultureInfo.InvariantCulture)));
                        break;
                    case BaseTable.NrMagicInfo.eParamType.ATTACKPOWER_UP:
                        // Only applied while the caster is alive. The stat amount comes from the
                        // general power table, keyed by caster kind, the parsed level, the
                        // parameter type and the target kind.
                        if (GameDef.IsTargetLive(owner) == true)
                        {
                            float kingvalue = float.Parse(pValue, System.Globalization.CultureInfo.InvariantCulture);
                            float ivalue = NrTSingleton<TableGeneralPowerInfo>.Instance.GetValue(owner.Kind, 
                                (int)kingvalue, BaseTable.NrMagicInfo.eParamType.ATTACKPOWER_UP, target.Kind);
                            buffoptions.Add(new BuffAttackPower(ivalue, false));
                        }
                        break;

                    case BaseTable.NrMagicInfo.eParamType.HP_UP:
                        if (GameDef.IsTargetLive(owner) == true)
                        {
                            float kingvalue = float.Parse(pValue, System.Globalization.CultureInfo.InvariantCulture);
                            float ivalue = NrTSingleton<TableGeneralPowerInfo>.Instance.GetValue(owner.Kind,
                                 (int)kingvalue, BaseTable.NrMagicInfo.eParamType.HP_UP, target.Kind);
                            buffoptions.Add(new BuffMAXHP(ivalue, false));
                        }
                        break;

                    case BaseTable.NrMagicInfo.eParamType.STUN:

                        // 타겟이없거나, 타겟이 죽었거나, 생성대기중이면 무시
                        if (null == target || (true == target.Dead || false == target.createFinish))
                            break;

                        // Value format is "unitChance;buildingChance". Buildings use the second
                        // number and all other units the first.
                        string[] s2 = pValue.Split(';');
                        int iProb = 0;
                        if (target.UnitType == GameDef.eUnitType.Building)
                        {
                            iProb = int.Parse(s2[1]);
                        }
                        else
                        {
                            iProb = int.Parse(s2[0]);
                        }
                        // 확률에 따라 온/오프.
                        if (battleRoom.simRandom.Range(0, 100) <= iProb)
                        {
                            buffoptions.Add(new BuffStun(keepTime));
                        }
                        break;

                    case BaseTable.NrMagicInfo.eParamType.DECEIVE:
                        // Percentage chance to turn the target over to the caster's side via
                        // BuffBeDeceived.
                        int iProb2 = int.Parse(pValue);

                        // 확률에 따라 온/오프.
                        if (battleRoom.simRandom.Range(0, 100) <= iProb2)
                        {
                            buffoptions.Add(new BuffBeDeceived(ownerUID));
                        }
                        break;
                    case BaseTable.NrMagicInfo.eParamType.FLAGMAN_ONLY:
                        // Always deceives the target. Also, when the caster is alive, the caster's
                        // own copy of this magic gets a cooldown that shrinks with the target's
                        // deceive resistance.
                        buffoptions.Add(new BuffBeDeceived(ownerUID));
                        if (GameDef.IsTargetLive(owner) == true)
                        {
                            int maxDeceive = int.Parse(pValue);
                            // The cooldown is REUSETIME * regist / maxDeceive. Example: REUSETIME
                            // 20, maxDeceive 100 and resistance 30 give 20 - 20 * 0.7 = 6. With
                            // zero resistance the cooldown is 0.
                            float cool_res = SyncData.Round3(magicinfo.REUSETIME - magicinfo.REUSETIME * (((double)maxDeceive - (double)target.Info.Regist_Deceive) / maxDeceive));
                            BattleMagicObj m = owner.GetMagics(magicinfo.MAGICKIND);
                            m.SetMagicCoolTime( cool_res );
                        }
                        break;
                    case BaseTable.NrMagicInfo.eParamType.DECEIVE_GENERAL:
                        // Deceives the target, and if it is a general also adds a deceive buff
                        // directly to each of its living soldiers. Those soldier buffs use the
                        // buffKind, repeat and keepTime values as they stand at this point in the
                        // parameter list.
                        buffoptions.Add(new BuffBeDeceived(ownerUID));
                        if (target.UnitType == GameDef.eUnitType.General)
                        {
                            
                            if (target.generalSoldiers != null)
                            {
                                for (int i1 = 0; i1 < target.generalSoldiers.Count; i1++)
                                {
                                    BattleUnit u = target.generalSoldiers[i1];
                                    if (GameDef.IsTargetLive(u) == true)
                                    {
                                        u.buffs.Add(buffKind, repeat, keepTime, new BuffBeDeceived(ownerUID));
                                    }
                                }
                            }
                        }
                        break;
                    case BaseTable.NrMagicInfo.eParamType.EFFECT_TARGET:
                        // 타겟이 이미 죽어있으면 무시한다.
                        if (GameDef.IsTargetDead(target))
                            break;

                        // Value format is "effectName;duration;scale;localOffset". Missing fields
                        // default to 5 seconds, scale 1 and offset 0.
                        string[] s3 = pValue.Split(new char[] { ';' });
                        float totalTime = 5;
                        if (2 <= s3.Length)
                        {
                            totalTime = float.Parse(s3[1], System.Globalization.CultureInfo.InvariantCulture);
                        }
                        float effscale = 1.0f;
                        if (3 <= s3.Length)
                        {
                            effscale = float.Parse(s3[2], System.Globalization.CultureInfo.InvariantCulture);
                        }
                        // A scale of zero or less means the effect uses the target's own size.
                        if (effscale <= 0)
                        {
                            effscale = target.Info.Size;
                        }
                        float effLocal = 0;
                        if (4 <= s3.Length)
                        {
                            effLocal = float.Parse(s3[3], System.Globalization.CultureInfo.InvariantCulture);
                        }
						// The effect is shown on the target's viewer and tied to the target's ID.
						target.simViewer.ShowEffectEndTime(s3[0], Vector3.down, effscale, totalTime, effLocal, target.ID );
                        break;
                    case BaseTable.NrMagicInfo.eParamType.EFFECT_BREAK_TARGET:
                        // 시전자가 이미 죽어있으면 무시한다.
                        if (GameDef.IsTargetDead(owner))
                            break;
                        // 타겟이 이미 죽어있으면 무시한다.
                        if (GameDef.IsTargetDead(target))
                            break;

                        // Same format and defaults as EFFECT_TARGET, but the caster's viewer plays
                        // the effect, a non-positive scale falls back to the caster's size, and
                        // both caster and target must be alive.
                        string[] s4 = pValue.Split(new char[] { ';' });
                        float totalTimeBreak = 5;
                        if (2 <= s4.Length)
                        {
                            totalTimeBreak = float.Parse(s4[1], System.Globalization.CultureInfo.InvariantCulture);
                        }
                        float effscaleBreak = 1.0f;
                        if (3 <= s4.Length)
                        {
                            effscaleBreak = float.Parse(s4[2], System.Globalization.CultureInfo.InvariantCulture);
                        }
                        if (effscaleBreak <= 0)
                        {
                            effscaleBreak = owner.Info.Size;
                        }
                        float effLocalBreak = 0;
                        if (4 <= s4.Length)
                        {
                            effLocalBreak = float.Parse(s4[3], System.Globalization.CultureInfo.InvariantCulture);
                        }
                        owner.simViewer.ShowEffectSkillTime(s4[0], Vector3.down, effscaleBreak, totalTimeBreak, effLocalBreak, target.ID);
                        break;
                    case BaseTable.NrMagicInfo.eParamType.IMMORTAL:                        
                        // Uses keepTime as set so far, so a BUFF_TIME parameter only affects this
                        // buff if it comes earlier in the row.
                        buffoptions.Add(new BuffImmortal(keepTime));
                        break;
                    case BaseTable.NrMagicInfo.eParamType.BUFF_TIME:
                        float bufftime = float.Parse(pValue, System.Globalization.CultureInfo.InvariantCulture);
                        // Overrides the duration for every later parameter and for the final buff
                        // add.
                        keepTime = bufftime;
                        break;
                    case BaseTable.NrMagicInfo.eParamType.DEFENSEPOWER:
                        float defenfePowerValue = float.Parse(pValue, System.Globalization.CultureInfo.InvariantCulture);
                        buffoptions.Add(new BuffDefensePower(defenfePowerValue, false));
                        break;
                    case BaseTable.NrMagicInfo.eParamType.DEFENSEPOWER_PER:
                        float defenfePowerPerValue = float.Parse(pValue, System.Globalization.CultureInfo.InvariantCulture);
                        buffoptions.Add(new BuffDefensePower(defenfePowerPerValue, true));
                        break;
                    case BaseTable.NrMagicInfo.eParamType.NON_MULTI_ACTION:
                        // Stores a lockout 10 seconds ahead. The check at the top of Action then
                        // rejects this caster's magic on this target until the lockout expires,
                        // while the current call still applies all of its parameters.
                        if (target.magicsMultiHitCheck.ContainsKey(magicKey))
                        {
                            target.magicsMultiHitCheck[magicKey] = battleRoom.ElapsedTime + 10.0f; ;
                        }
                        else
                        {
                            target.magicsMultiHitCheck.Add(magicKey, battleRoom.ElapsedTime + 10.0f);
                        }
                        break;
                    case BaseTable.NrMagicInfo.eParamType.JUMP:
                        // Value format is "forwardForce;upwardForce", passed to the target's
                        // stand-jump state.
                        string[] s5 = pValue.Split(new char[] { ';' });
                        float jumpforce = float.Parse(s5[0], System.Globalization.CultureInfo.InvariantCulture);
                        float jumpforceup = float.Parse(s5[1], System.Globalization.CultureInfo.InvariantCulture);
                        target.agent.State_StandJump(jumpforce, jumpforceup);
                        break;
                    case BaseTable.NrMagicInfo.eParamType.REFLECT:
                        float reflectPercent = float.Parse(pValue, System.Globalization.CultureInfo.InvariantCulture);
                        buffoptions.Add(new BuffReflect(reflectPercent));                        
                        break;
                    case BaseTable.NrMagicInfo.eParamType.FREEZING:
                        // Freezes the target for the current keepTime.
                        target.Freezing(keepTime);
                        break;
                    case BaseTable.NrMagicInfo.eParamType.FREEZING_POWER:
                        // Freeze power minus the target's freeze resistance, divided by 100, is
                        // passed to Freezing. Example: 150 - 50 = 100 gives 1.0.
                        int freezepower = int.Parse(pValue);
                        freezepower -= target.Info.Regist_Freeze;
                        target.Freezing((float)freezepower / 100.0f);
                        break;
                    case BaseTable.NrMagicInfo.eParamType.IMMUNE_BADSTATUS:
                        buffoptions.Add(new BuffImmuneBadStatus(keepTime));
                        break;
                    case BaseTable.NrMagicInfo.eParamType.RECOVERY:
                        // Value is a ';' list of buff-type ids. Each recognised id builds a
                        // matching buff with -1 and asks the target's buff list to remove that
                        // type.
                        string[] s6 = pValue.Split(new char[] { ';' });
                        for (int i1 = 0; i1 < s6.Length; i1++)
                        {
                            BuffOption buff = null;
                            int order = int.Parse(s6[i1]);
                            if (order == (int)eBuffType.FREEZE)
                            {
                                buff = new BuffFreeze(-1);
                            }
                            else if (order == (int)eBuffType.STUN)
                            {
                                buff = new BuffStun(-1);
                            }
                            else if (order == (int)eBuffType.TRAP)
                            {
                                buff = new BuffTrap(-1);
                            }
                            else if (order == (int)eBuffType.TEAMCHANGE)
                            {                                
                                // The team-change removal only runs when the target is not the
                                // caster.
                                if (ownerUID != target.UID)
                                {
                                    buff = new BuffBeDeceived(-1);
                                }
                            }

                            target.buffs.RemoveBuff(buff);
                        }
                        break;
                    case BaseTable.NrMagicInfo.eParamType.RECOVERY_KEY:
                        // Value is a ';' list of buff kinds; each one removes the target's
                        // repeatable buff registered under that kind.
                        string[] s7 = pValue.Split(new char[] { ';' });
                        for (int i1 = 0; i1 < s7.Length; i1++)
                        {
                            int btkind = int.Parse(s7[i1]);
                            target.buffs.RemoveRepeatBuff(btkind);
                        }
                        break;
                    case BaseTable.NrMagicInfo.eParamType.DOTDMG:
                        // Value format is "percent;interval"; the caster is passed so the damage
                        // over time can be attributed to it.
                        string[] s8 = pValue.Split(new char[] { ';' });
                        float offsetPercent = float.Parse(s8[0], System.Globalization.CultureInfo.InvariantCulture);
                        float dmgTime = float.Parse(s8[1], System.Globalization.CultureInfo.InvariantCulture);
                        buffoptions.Add(new BuffDotDamage(offsetPercent, dmgTime, owner));
                        break;
                    case BaseTable.NrMagicInfo.eParamType.NONTARGET:
                        buffoptions.Add(new BuffNonTarget(keepTime));
                        break;
                    case BaseTable.NrMagicInfo.eParamType.SHIELD:
                        // Value format is "shieldPoint;removeBuffKey;hpFactor". The HP factor
                        // defaults to 1.0 when the third field is missing.
                        string[] s9 = pValue.Split(new char[] { ';' });
                        float shieldPoint = float.Parse(s9[0], System.Globalization.CultureInfo.InvariantCulture);
                        string removeBuffKey = s9[1];
                        float offsetHPper = 1.0f;
                        if (2 < s9.Length)
                        {
                            offsetHPper = float.Parse(s9[2], System.Globalization.CultureInfo.InvariantCulture);
                        }

                        buffoptions.Add(new BuffShield(shieldPoint, removeBuffKey, offsetHPper, keepTime));
                        break;

                    case BaseTable.NrMagicInfo.eParamType.AMOUNT_TARGET:
                        // Grants an amount to the caster's player. The number label is shown only
                        // when the casting unit is alive.
                        int amout = int.Parse(pValue);
                        BattlePlayer player = null;

                        // 시전자가 존재하면
                        if (GameDef.IsTargetLive(owner) == true)
                        {
                            player =  owner.CurPlayer;

                            // 회복치 파라메타 라벨
                            owner.simViewer.ShowCollectCount(amout);
                        }

                        // The player is looked up by UID, so the amount is still granted for
                        // player-cast magic where owner is null.
                        player = battleRoom.GetPlayer(ownerUID);

                        if (player != null)
                        {                            
                            player.AddAmount(amout);
                        }                        
                        
                        break;

                    case BaseTable.NrMagicInfo.eParamType.UNMARKING:
                        int iSignKind = int.Parse(pValue);
                        // Resets the count for the given mark kind only when the target already
                        // holds that mark.
                        if ( target.marking.ContainsKey(iSignKind) == true )
                        {
                            target.marking[iSignKind] = 0;
                        }
                        break;

                    case BaseTable.NrMagicInfo.eParamType.PULL:
                        break;

                    case BaseTable.NrMagicInfo.eParamType.PULL_OWNER:
                        float speedfValue = int.Parse(pValue);
                        buffoptions.Add(new BuffPullTarget(owner, speedfValue));
                        break;

                    case BaseTable.NrMagicInfo.eParamType.COOLTIME:
                        // Value format is "mode;value". Mode 0 sets, 1 adds and 2 subtracts a
                        // percentage on every magic of the target. Other modes change nothing.
                        string[] s10 = pValue.Split(';');
                        int coolType = int.Parse(s10[0]);
                        float coolValue = float.Parse(s10[1], System.Globalization.CultureInfo.InvariantCulture);
                        
                        for (int i1=0; i1<target.magics.Count; i1++ )
                        {                            
                            if (coolType == 0)
                            {
                                target.magics[i1].SetMagicCoolTimePer(coolValue);
                            }
                            else if (coolType == 1)
                            {                                
                                target.magics[i1].AddMagicCoolTimePer(coolValue);                                
                            }
                            else if (coolType == 2)
                            {
                                target.magics[i1].SubtractMagicCoolTimePer(coolValue);
                            }
                        }
                        break;

                    case BaseTable.NrMagicInfo.eParamType.NONATTACK:
                        buffoptions.Add(new BuffNonAttack(keepTime));
                        break;

                    case BaseTable.NrMagicInfo.eParamType.NONSKILL:
                        buffoptions.Add(new BuffNonSkill(keepTime));
                        break;

                    case BaseTable.NrMagicInfo.eParamType.LIFESTEAL:
                        if (GameDef.IsTargetLive(owner) == true)
                        {
                            // Value format is "hp;hpMax;percent". It is queued only while the
                            // caster is alive, since the buff keeps a reference to the caster.
                            string[] vs = pValue.Split(';');
                            int lsHp = int.Parse(vs[0]);
                            int lsHpMax = int.Parse(vs[1]);
                            float lsPer = float.Parse(vs[2], System.Globalization.CultureInfo.InvariantCulture);
                            
                            buffoptions.Add(new BuffLifeSteal(lsHp, lsHpMax, lsPer, owner));
                        }
                        break;

                    case BaseTable.NrMagicInfo.eParamType.DETECT_TRAP:                        
                        buffoptions.Add(new BuffDecloaking(keepTime));
                        break;
                }                
            }

            // One combined buff holds every option queued above. It is skipped when nothing was
            // queued or the target is missing or dead.
            if (buffoptions.Count > 0)
                if (target != null && target.Dead == false)
                    target.buffs.Add(buffKind, repeat, keepTime, buffoptions);         
        }
    }
}
