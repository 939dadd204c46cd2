/*
 * Handles a unit taking damage and dying. The public OnDamaged raises the owner's attack alert,
 * resolves the attacking player and forwards to the main overload. That overload filters out units
 * that cannot be hurt, applies reflect and shields, and subtracts HP. It then updates the viewer
 * and logs, runs reactions for each battle type (siege walls, RTS alarms and counter-targeting),
 * and calls Die once HP is at or below zero. Die does its teardown around a Dead guard: stat
 * removal and kill-capture buffs come first, then ReleaseProcess, scoring, obstacle removal,
 * linked units, player removal and per-mode bookkeeping. EnableObstacle writes or clears a unit's
 * footprint in the cell manager, nav grid and building map, and the ProcessUseMap methods keep
 * usemap score counters.
 */
using System;
using System.Collections.Generic;

namespace Simulator
{
    public partial class BattleUnit
    {
        /// <summary> 유닛이 데미지를 입었을 경우 처리 </summary>
        public void OnDamaged(BattleUnit attacker, int damage, bool playHitSound)
        {
            // Natural objects raise no alert; every other unit reports to its owner, even when
            // attacker is null.
            if (!GameDef.IsNaturalObject(this.kind))
                this.curPlayer.BeAttackAlert(attacker, this);

            // A null attacker, as with environmental damage, leaves attackPlayer null, and that
            // null reaches CheckPvPGameEnd, LootResource and Die.
            BattlePlayer attackPlayer = null;
            if (attacker != null)
                attackPlayer = this.battleRoom.GetPlayer(attacker.UID);

            this.OnDamaged(attacker, attackPlayer, damage, playHitSound);
        }

        public void OnDamaged(BattleUnit attackerUnit, BattlePlayer attackPlayer, int damage, bool playHitSound)
        {
            // After the game ends, damage is ignored entirely, with no reflect, logging or loot.
            if (this.battleRoom.IsEndGame)
                return;

            // These early returns mean decoration, road, super, immortal and invincible units lose
            // no HP and also cause no reflect, loot, alarm or retaliation.
            if ((this.unitType == GameDef.eUnitType.Decoration) || (this.unitType == GameDef.eUnitType.Road))
                return;

            if (this.issuperunit)
                return;

            if (this.BeImmortal)
                return;

            if (this.invincible)
                return;

            // Reflect uses the incoming damage before ReduceDamageByShield, so the defender's
            // shield never lowers the reflected amount; e.g. damage 200 with BeReflect 0.25 sends
            // 50 back.
            if (this.BeReflect > 0f && GameDef.IsTargetLive(attackerUnit) && !GameDef.IsNonHitUnit(attackerUnit.Kind))
            {
                // The int cast truncates whatever Round3 returns toward zero.
                int reflectDamage = (int)SyncData.Round3((double)damage * this.BeReflect);
                attackerUnit.HP -= reflectDamage;
                attackerUnit.simViewer.ShowHP(attackerUnit.HP, attackerUnit.MaxHP, 2f);
                // A reflect kill calls Die on the attacker with this unit as killer. Kill points
                // are added here only outside RTS, because in RTS Die itself awards them.
                if (attackerUnit.HP <= 0)
                {
                    attackerUnit.Die(this, this.curPlayer);
                    if (this.battleRoom.BattleType != SimBattleRoom.eBattleType.RTS)
                        this.curPlayer.AddKillUnitPoint(attackerUnit.unitType);
                }
            }

            // Damage is reduced in place through ref, so HP loss, logging and loot all use the
            // post-shield value.
            this.ReduceDamageByShield(ref damage);

            // While the tutorial reports updatable, damage becomes 0 after shields, so hit visuals
            // still play but HP is unchanged.
            if (simViewer.TutorialIsUpdatable())
                damage = 0;

            // HP is not clamped and may go negative; death is tested later with HP <= 0.
            this.HP -= damage;

            this.simViewer.DoTutorialHpCheck(this.HP, this.MaxHP, this.kind);

            // The frame hash log uses one of two formats, depending on whether a live attacker
            // exists to name.
            if (this.battleRoom.simulator.FrameHashLogger.active)
            {
                if (GameDef.IsTargetLive(attackerUnit))
                {
                    string log1 = $"[OnDamage : atk:{attackerUnit.ID}.{attackerUnit.Info.Name} > def:{this.ID}.{this.Info.Name} dmg:{damage} hp:{this.HP}";
                    this.battleRoom.simulator.FrameHashLogger.Log(this.simFrame, this.elapsedTime, log1);
                }
                else
                {
                    string log1 = $"[OnDamage : def:{this.ID}.{this.Info.Name} dmg:{damage} hp:{this.HP}";
                    this.battleRoom.simulator.FrameHashLogger.Log(this.simFrame, this.elapsedTime, log1);
                }
            }

            this.CheckPvPGameEnd(attackPlayer);
            // LootResource receives the post-shield damage. Its result drives the hit display and
            // the resource feedback further down.
            int lootResource = this.battleRoom.LootResource(attackPlayer, UID, id, damage);

            // Resource objects show a rice hit instead of the HP bar and hit reaction.
            if (GameDef.IsResourceObject(this.kind))
            {
                this.simViewer.ShowRiceHit(this.HP, this.MaxHP);
            }
            else
            {
                // With no attacker, the viewer gets kind -1.
                int attackerKind = -1;
                if (attackerUnit != null)
                    attackerKind = attackerUnit.kind;

                this.simViewer.ShowHP(this.HP, this.MaxHP, 2f);
                this.simViewer.Hit(attackerKind, this.HP, this.MaxHP, lootResource, damage, playHitSound);
            }

            // Retaliation and fog reveal happen only for a live attacker hitting a non-resource
            // unit.
            if (GameDef.IsTargetLive(attackerUnit))
            {
                if (!GameDef.IsResourceObject(this.kind))
                {
                    if (GameDef.IsCanFightUnit(this.kind) || this.unitType == GameDef.eUnitType.General)
                    {
                        // An idle fighter with no host, target or subtarget paths toward its
                        // attacker only if its last attack and last move are both more than 3 s
                        // old. E.g. lastAttackTime 10, lastMoveTime 12, elapsed 15.5: 13 and 15
                        // are both below 15.5, so it moves.
                        if (this.hostTarget == null && this.Target == null && this.SubTarget == null && this.State == BattleUnit.eState.Idle)
                        {
                            if (this.lastAttackTime + 3f < this.elapsedTime && this.lastMoveTime + 3f < this.elapsedTime)
                            {
                                if (this.CanAttackMoveType(attackerUnit))
                                {
                                    RequestPathFind(attackerUnit.CenterPos);
                                }
                            }
                        }
                    }

                    if (this.battleRoom.BattleType == SimBattleRoom.eBattleType.RTS)
                    {
                        // If the attacker stands in this team's fog, a map revealer is spawned for
                        // this team at the attacker's center, with the arguments 5 and 4.
                        if (this.battleRoom.IsPosFog(attackerUnit.CenterPos, this.teamID))
                        {
                            this.battleRoom.MakeMapRevealer(this.uid, this.teamID, attackerUnit.CenterPos, 5f, 4);
                        }
                    }
                }
            }

            // 공성전 처리
            if (this.battleRoom.BattleType == SimBattleRoom.eBattleType.SIEGE)
            {
                // Kind 1016 reacts to each hit by setting NonMoveTime six seconds ahead, stopping,
                // and attacking back when an attacker exists.
                switch (kind)
                {
                    // 부서진 성벽:타워카운터
                    case 1016:
                        {
                            NonMoveTime = elapsedTime + 6f;
                            Stop();
                            if (attackerUnit != null)
                                simViewer.Attack(attackerUnit.id, false);
                            break;
                        }
                }
            }
            else if (this.battleRoom.BattleType == SimBattleRoom.eBattleType.RTS)
            {
                if (!GameDef.IsResourceObject(this.kind))
                {
                    // i lives outside the loop because its final value tells whether the scan
                    // finished without finding a nearby alarm.
                    int i = 0;

                    // 습격 알림 (일정 주기로만 한번씩)
                    for (i = 0; i < curPlayer.AttackAlarmList.Count; ++i)
                    {
                        // 시간 지난 알림은 삭제
                        if (curPlayer.AttackAlarmList[i].alarmTime + 8f < elapsedTime)
                        {
                            // Removing at i and then decrementing re-reads the element that
                            // shifted into slot i. Expired entries after a break are left for
                            // later scans.
                            curPlayer.AttackAlarmList.RemoveAt(i);
                            --i;
                            continue;
                        }

                        // 적당한 거리 내에 이전 알림이 있으면 Exit
                        if (NkUtil.Distance2DFromVec3(curPlayer.AttackAlarmList[i].alarmPosition,CenterPos)<15.0f)
                            break;
                    }

                    // 알림 내용이 없을 경우 알림 리스트 추가, Alert UI
                    if (i >= curPlayer.AttackAlarmList.Count)
                    {
                        // Reached only when no unexpired alarm lies within 15 of this unit. The
                        // new alarm is recorded, then minimap, side UI and room alerts fire; e.g.
                        // an alarm 10 away and 3 s old suppresses this.
                        curPlayer.AddAttackAlarm(elapsedTime, CenterPos);

                        simViewer.ShowMinimapEffect(uid, CenterPos, "eff_ui_PvpMinimap_alarm02", 3f);

                        simViewer.ShowGeneralSideUIEffect(uid, kind, "Prefabs/Effects/eff_ui_generalhit");

                        if (kind == 15)
                            simViewer.ShowPalaceSideUIEffect(uid, "Prefabs/Effects/eff_ui_generalhit");

                        battleRoom.simBattleViewer.AlertAttackAlarm(uid, CenterPos);
                    }

                    // RecallPoint Hp UI
                    if (kind == 15)
                        simViewer.ControlPalaceFillSprite(uid, true);

                    // 공격받을 경우 target 설정
                    if (GameDef.IsTargetLive(attackerUnit))
                    {
                        // Generals and fighting units simply retarget to the attacker through
                        // SubTarget.
                        if (unitType == GameDef.eUnitType.General || GameDef.IsCanFightUnit(kind))
                        {
                            SubTarget = attackerUnit;
                        }
                        else if (unitType == GameDef.eUnitType.Building)
                        {
                            // lastOnDamagedTime is refreshed on every hit, so a building under
                            // hits less than 5 s apart rallies defenders only on the first hit.
                            if (lastOnDamagedTime + 5f < elapsedTime)
                            {
                                // Candidates come from GetUnitInDivideDist, then only units with
                                // this building's uid, within 8, and idle per isTargetIdle get the
                                // attacker as SubTarget.
                                List<BattleUnit> list = battleRoom.GetUnitInDivideDist(CenterPos, 8f);

                                for (int index = 0; index < list.Count; ++index)
                                {
                                    BattleUnit unit = list[index];

                                    if (unit.uid == uid)
                                    {
                                        float dist = NkUtil.Distance2DFromVec3(unit.CenterPos, CenterPos);

                                        if (isTargetIdle(unit) && dist < 8f)
                                        {
                                            unit.SubTarget = attackerUnit;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // 자원을 뽑았다면!
            if (0 < lootResource)
            {
                // Looting shows the amount and updates capacity on every hit. The take sound is
                // throttled to once per 0.5 s through resourceDropTime.
                this.simViewer.ShowCollectCount(lootResource);
                this.simViewer.ChangeResourceCapacity(HP, MaxHP, lootResource);

                if (elapsedTime > resourceDropTime)
                {
                    this.simViewer.PlayAudio(false, "BUILDING/UI_SFX_TAKE_RICE", false, 1);
                    resourceDropTime = elapsedTime + 0.5f;
                }
            }

            // Units with Info.Type 3 report acstat.HP to the event-building display, keyed by
            // their truncated position and kind.
            if (this.Info.Type == 3)
            {
                simViewer.SetEventBuildingHp((int)Pos.x, (int)Pos.z, kind, this.acstat.HP);
            }

            if (this.HP <= 0)
            {
                // hunt room killed nfo collect.
                // record killed infomation
                if (battleRoom.Type == SimBattleRoom.eType.HUNT && attackerUnit != null)
                {
                    var rec = new HuntRecord();
                    rec.killer_unit_uid = attackerUnit.uid;
                    rec.killer_unit_kind = attackerUnit.kind;
                    rec.killer_unit_level = attackerUnit.acstat.Level;
                    rec.dead_unit_uid = uid;
                    rec.dead_unit_kind = kind;
                    rec.dead_unit_level = acstat.Level;
                    rec.record_time = this.battleRoom.ELAPSEDTIME;
                    this.battleRoom.HuntRecordList.Add(rec);
                }

                // The attacker's viewer gets the kill only when an attacker unit exists.
                Die(attackerUnit, attackPlayer);

                if(attackerUnit != null)
                    attackerUnit.simViewer.Kill(ID);
            }

            // This is set last, so the 5 s building rally check above compares against the
            // previous hit's time.
            lastOnDamagedTime = elapsedTime;
        }

        void FirebatDie()
        {
            // Only kind 1055 explodes on death. Every other unit returns at once, so Die can call
            // this unconditionally.
            if (kind != 1055)
                return;

            // Every enemy and every teammate for which CheckDistanceRange returns 0 against
            // AttackRange and AttackRangeMin is hit, so allies in range are damaged too.
            for (int i = 0; i < battleRoom.GetEnemyUnitList(teamID).Count; ++i)
            {
                BattleUnit enemyUnit = battleRoom.GetEnemyUnitList(teamID)[i];

                float dist;
                int checkDistRng = CheckDistanceRange(enemyUnit, AttackRange, AttackRangeMin, out dist);
                if (checkDistRng == 0)
                    Hit(false, enemyUnit);
            }

            for (int i = 0; i < battleRoom.GetTeamUnitList(teamID).Count; ++i)
            {
                BattleUnit teamUnit = battleRoom.GetTeamUnitList(teamID)[i];

                float dist;
                int checkDistRng = CheckDistanceRange(teamUnit, AttackRange, AttackRangeMin, out dist);
                if (checkDistRng == 0)
                    Hit(false, teamUnit);
            }
        }

        /// <summary>
        /// These overloads just fill the unknown killer unit or player with null.
        /// </summary>
        public void Die()
        {
            Die(null, null);
        }

        public void Die(BattleUnit attackUnit)
        {
            Die(attackUnit, null);
        }

        public void Die(BattlePlayer attackPlayer)
        {
            Die(null, attackPlayer);
        }

        /// <summary> 유닛이 죽었을 경우 유닛 처리 </summary>
        public void Die(BattleUnit attackUnit, BattlePlayer attackPlayer)
        {
            // This runs before the kill-capture and Dead checks, so it is repeated on a second Die
            // call and also when capture prevents death.
            AC.Instance.DelACO(acstat);

            if (this.battleRoom.simulator.FrameHashLogger.active)
            {
                string log1 = string.Format("[DIE: {0} {1}.{2}]", this.curPlayer.NickName, this.ID, this.Info.Name);
                this.battleRoom.simulator.FrameHashLogger.Log(this.battleRoom.SIMFRAME, this.battleRoom.ELAPSEDTIME, log1);
            }

            // When this unit carries a kill-capture buff object and the killer is live,
            // BuffObjectAction may claim it. If it returns true, the unit is flagged for no death
            // motion and Die returns before ReleaseProcess, with no teardown at all.
            if (buffObject != null &&
                buffObject.captureType == BaseTable.NrPvpBuffObject.eCapture.Kill &&
                GameDef.IsTargetLive(attackUnit))
            {
                if (BuffObjectAction(attackUnit))
                {
                    isNonDieMotion = true;
                    return;
                }
            }

            // This guard stops repeat teardown; ReleaseProcess, called next, sets State to Dead.
            if (Dead)
                return;

            ReleaseProcess();
            // Scoring follows ReleaseProcess, which has already removed this unit's produce score.
            ProcessUseMapDieScore(attackUnit);

            // Without a viewer, Die stops after release and scoring. No obstacle removal,
            // linked-unit deaths or player removal happen.
            if (simViewer == null)
                return;

            // A destroyed building frees its obstacle. The break point is credited to the
            // attacking player's team, or else to the attacker unit's team, and none when both are
            // null.
            if (this.unitType == GameDef.eUnitType.Building)
            {
                this.EnableObstacle(false);

                if (attackPlayer != null)
                {
                    BattleTeam team = this.battleRoom.GetTeam(attackPlayer.teamID);
                    this.battleRoom.AddBreakPoint(team.ID, this.kind);
                }
                else if (attackUnit != null)
                {
                    BattleTeam team = this.battleRoom.GetTeam(attackUnit.teamID);
                    this.battleRoom.AddBreakPoint(team.ID, this.kind);
                }

                curPlayer.UpgradeCancel((int)id);

                this.simViewer.DeleteBuildingHeadup();
                this.simViewer.SetEventBuildingDestroyed((int)this.createPos.x, (int)this.createPos.z, this.kind);

                if (GameDef.IsResourceObject(this.kind))
                    this.battleRoom.SubtractMultiPosResource(this);

                // A barrack's in-progress production is cancelled.
                if (GameDef.IsBarrack(this.kind))
                    MakingUnitCancel(true);
            }
            else if (this.unitType == GameDef.eUnitType.Decoration)
            {
                // Decorations only free their obstacle.
                this.EnableObstacle(false);
            }
            else
            {
                this.simViewer.DeleteUnitHeadUp("build_ing_gauge2");
                this.simViewer.DeleteUnitHeadUp("building_headuptext_catapult");
                decreaseTargetRound();

                {
                    BattleTeam team = this.battleRoom.GetTeam(teamID);
                    // Defense-team units return their slot to camp campID's capacity.
                    if (team.Type == BattleTeam.eTeamType.Defense)
                    {
                        this.battleRoom.IncreaseCampCapacity(this.campID, this.kind);
                    }

                    if (this.battleRoom.BattleType == SimBattleRoom.eBattleType.RTS)
                    {
                        if (GameDef.IsSoldier(this.kind))
                        {
                            // An RTS soldier with a host general gives back one unit of the host's
                            // space, leaves its soldier list and refreshes the host's capacity
                            // display.
                            if (this.hostTarget != null)
                            {
                                --this.hostTarget.generalUnitSpace;

                                if (this.hostTarget.generalSoldiers != null)
                                    this.hostTarget.generalSoldiers.Remove(this);
                                this.hostTarget.simViewer.ShowGeneralCapacity(this.hostTarget.generalUnitSpace, this.hostTarget.generalMaxUnitSpace, true);
                            }
                        }
                        else if (GameDef.IsGeneral(kind))
                        {
                            // A dying general releases its followers. It is also removed from the
                            // deception lists of its origin player (from originUid, when found)
                            // and its current player.
                            this.FollowSoldierFree();

                            BattlePlayer origin = this.battleRoom.GetPlayer(originUid);
                            if (origin != null)
                                origin.BeDeceived_GeneralList.Remove(this);

                            curPlayer.Deceived_GeneralList.Remove(this);
                        }

                        if (GameDef.IsDropship(this.kind))
                        {
                            // Every rider takes a hit of 50.1% of its MaxHP and is unloaded; e.g.
                            // MaxHP 300 gives 300 * -0.501 = -150.3, and the cast makes it -150.
                            // The loop ends only as GetOffVehicle takes riders out of vehicleRide.
                            while (vehicleRide.Count > 0)
                            {
                                int vehiceDamage = (int)SyncData.Round3(vehicleRide[0].MaxHP * -0.501);
                                vehicleRide[0].StatusChange_Hp(vehiceDamage, null);
                                vehicleRide[0].GetOffVehicle(this, this.CenterPos);
                            }
                        }

                        if (GameDef.IsWorker(this.kind) == true)
                        {
                            // A worker clears the back-reference on its target before dropping its
                            // own.
                            if (Target != null)
                            {
                                Target.Target = null;
                                Target = null;
                            }
                        }
                    }
                }

                this.simViewer.SetEventUnitKilling(this.kind);
            }

            // RecallPoint 파괴 시, 아군 전체 게이트 파괴!
            if (kind == 15)
                battleRoom.DestoryAllGate();

            // Called for every dying unit; FirebatDie checks the kind itself.
            FirebatDie();

            // Linked units die with this unit, each through the full Die path. For kind 58 they
            // first play a run-away motion; null entries are skipped.
            for (int i = 0; i < this.linkUnitList.Count; ++i)
            {
                BattleUnit linkUnit = this.linkUnitList[i];
                if (linkUnit == null)
                    continue;

                if (kind == 58)
                    linkUnit.simViewer.SetRunAwayMotion(true);

                linkUnit.Die();
            }

            // 가디언일 경우 링크 카운트 줄인다.
            if (GameDef.IsTargetLive(this.hostLink))
            {
                // The host's count drops once for each time this unit appears in its list, while
                // the list itself is left unchanged.
                for (int i = 0; i < this.hostLink.linkUnitList.Count; ++i)
                {
                    BattleUnit linkUnit = this.hostLink.linkUnitList[i];
                    if (linkUnit == this)
                    {
                        // 리스트에서는 아직 삭제 안 됨. 대신 카운트를 줄임.
                        --this.hostLink.linkUnitCount;
                    }
                }
            }

            curPlayer.RemoveUnit(this);

            if (this.battleRoom.BattleType == SimBattleRoom.eBattleType.RTS)
            {
                simViewer.DeleteMinimapObject();

                RemoveRPSetting();

                if (GameDef.IsBarrack(this.kind))
                {
                    this.RemoveAllWaitUnit();
                }

                if (GameDef.IsTargetLive(attackUnit))
                {
                    // Kill points go to a live killer only while the battle is not over.
                    if (!battleRoom.IsBattleEnd)
                        attackUnit.curPlayer.AddKillUnitPoint(this.unitType);

                    if (this.battleRoom.Type == SimBattleRoom.eType.PVP ||
                        this.battleRoom.Type == SimBattleRoom.eType.PVP_QUEST)
                    {
                        if (UnitType == GameDef.eUnitType.General)
                        {
                            // The PVP general kill bonus is read from the constant table on each
                            // kill. If it is missing, no resources are added, but notify message
                            // 21 is still sent.
                            BaseTable.NrBattleConstant battleConst = NrTSingleton<BaseTable.TableBattleConstant>.Instance.Get("PVP_GENERAL_KILL_BONUS");
                            if (battleConst != null)
                            {
                                attackUnit.curPlayer.AddAmount((int)battleConst.Value);
                                attackUnit.simViewer.ShowCollectCount((long)battleConst.Value);
                            }

                            this.battleRoom.simBattleViewer.SetSystemNotifyMessage(21, string.Empty, string.Empty,attackUnit.uid);
                        }
                    }
                }

                if (unitType == GameDef.eUnitType.Building)
                    simViewer.UpdateReservedBuildCountUI();

                // Every RTS death, buildings included, frees its Info.Space from the owner's
                // total.
                CurPlayer.Total_UnitSpace -= Info.Space;

                CurPlayer.UpgradeCheckSubType(this.kind, this.unitType);

                // When the unit came from a still-live building, that building's linked upgrade
                // (Born_TechKind) is cancelled.
                if (GameDef.IsTargetLive(Born_Building))
                    CurPlayer.UpgradeCancel_Linked(Born_Building, Born_TechKind);
            }
            else if (this.battleRoom.BattleType == SimBattleRoom.eBattleType.SIEGE)
            {
                // Kind 1020 spawns kinds 1019 and 1006 at its position with the same level and
                // owner. Kind 1017 removes its warp portal entry.
                switch (this.kind)
                {
                    // 토벌 퀘스트, 성벽 파괴시 토벌추가
                    case 1020:
                        {
                            this.battleRoom.CreateUnit(this.uid, 1019, this.acstat.Level, this.Pos.x, this.Pos.z, false, null);
                            this.battleRoom.CreateUnit(this.uid, 1006, this.acstat.Level, this.Pos.x, this.Pos.z, false, null);
                            break;
                        }
                    // 문 소환 포탈이 파괴되었을 경우 포탈로 이동하는 목록을 정리
                    case 1017:
                        {
                            this.battleRoom.RemoveWarpPortal(this.uid, this.id);
                            break;
                        }
                }

                if (unitType == GameDef.eUnitType.Building)
                {
                    // A siege building killed by a known attacker applies its destroy option to
                    // the attacker's player, at this building's level.
                    if (attackUnit != null)
                        battleRoom.DestroyBuildingOption(attackUnit.curPlayer, this.kind, this.acstat.Level);
                }
            }

            // Info.Type 3 units turn their alert off on death.
            if (this.unitInfo.Type == 3)
            {
                this.simViewer.ShowAlert(false);
            }
        }

        /// <summary>
        /// The addUnit sign is applied to Info.Point, and both branches add the signed score.
        /// </summary>
        void ProcessUseMapUnitScore(bool addUnit)
        {
            if (this.battleRoom.Type != SimBattleRoom.eType.USEMAP)
                return;

            // Point is negated on removal; e.g. Point 40 for a building being removed adds -40 to
            // ProduceBuildingScore.
            var score = Info.Point;
            if (!addUnit)
                score = -score;

            if (unitType == GameDef.eUnitType.Building)
            {
                curPlayer.usemapValues[(int)GameDef.eCountingScore.ProduceBuildingScore] += score;
            }
            else
            {
                curPlayer.usemapValues[(int)GameDef.eCountingScore.ProduceUnitScore] += score;
            }
        }

        void ProcessUseMapDieScore(BattleUnit attackUnit)
        {
            // Only USEMAP rooms count deaths. The dictionaries use unit kinds and eUsemapUnitType
            // values as keys in the same key space.
            if (this.battleRoom.Type != SimBattleRoom.eType.USEMAP)
                return;

            // Types other than Soldier, General, Mechanic and Building keep category 0. Only the
            // first three count as Man.
            var deathPointKind = 0;
            var isDeadSoldierUnit = false;
            if (unitType == GameDef.eUnitType.Soldier)
            {
                deathPointKind = (int)GameDef.eUsemapUnitType.Soldier;
                isDeadSoldierUnit = true;
            }
            else if (unitType == GameDef.eUnitType.General)
            {
                deathPointKind = (int)GameDef.eUsemapUnitType.General;
                isDeadSoldierUnit = true;
            }
            else if (unitType == GameDef.eUnitType.Mechanic)
            {
                deathPointKind = (int)GameDef.eUsemapUnitType.Mechanic;
                isDeadSoldierUnit = true;
            }
            else if (unitType == GameDef.eUnitType.Building)
            {
                deathPointKind = (int)GameDef.eUsemapUnitType.Building;
            }

            // Only a live killer gets CollectDestroyScore plus one count each for kind, category
            // and AnyUnit. For soldiers, generals and mechanics it also gets one for Man, and one
            // for ManButNotEtcUnit when IsCountSoldierUnit is false.
            if (GameDef.IsTargetLive(attackUnit))
            {
                attackUnit.curPlayer.usemapValues[(int)GameDef.eCountingScore.CollectDestroyScore] += Info.Point;
                if (attackUnit.curPlayer.killUnitPointDic.ContainsKey(kind) == false)
                {
                    attackUnit.curPlayer.killUnitPointDic.Add(kind, 1);
                }
                else
                {
                    attackUnit.curPlayer.killUnitPointDic[kind]++;
                }

                if (attackUnit.curPlayer.killUnitPointDic.ContainsKey(deathPointKind) == false)
                {
                    attackUnit.curPlayer.killUnitPointDic.Add(deathPointKind, 1);
                }
                else
                {
                    attackUnit.curPlayer.killUnitPointDic[deathPointKind]++;
                }

                if (attackUnit.curPlayer.killUnitPointDic.ContainsKey((int)GameDef.eUsemapUnitType.AnyUnit) == false)
                {
                    attackUnit.curPlayer.killUnitPointDic.Add((int)GameDef.eUsemapUnitType.AnyUnit, 1);
                }
                else
                {
                    attackUnit.curPlayer.killUnitPointDic[(int)GameDef.eUsemapUnitType.AnyUnit]++;
                }

                if (isDeadSoldierUnit)
                {
                    if (attackUnit.curPlayer.killUnitPointDic.ContainsKey((int)GameDef.eUsemapUnitType.Man) == false)
                    {
                        attackUnit.curPlayer.killUnitPointDic.Add((int)GameDef.eUsemapUnitType.Man, 1);
                    }
                    else
                    {
                        attackUnit.curPlayer.killUnitPointDic[(int)GameDef.eUsemapUnitType.Man]++;
                    }

                    if (GameDef.IsCountSoldierUnit(kind) == false)
                    {
                        if (attackUnit.curPlayer.killUnitPointDic.ContainsKey((int)GameDef.eUsemapUnitType.ManButNotEtcUnit) == false)
                        {
                            attackUnit.curPlayer.killUnitPointDic.Add((int)GameDef.eUsemapUnitType.ManButNotEtcUnit, 1);
                        }
                        else
                        {
                            attackUnit.curPlayer.killUnitPointDic[(int)GameDef.eUsemapUnitType.ManButNotEtcUnit]++;
                        }
                    }
                }
            }

            {
                // The owner's death counters use the same keys as the kill counters and are
                // updated whether or not there was a killer.
                if (curPlayer.deathUnitPointDic.ContainsKey(kind) == false)
                {
                    curPlayer.deathUnitPointDic.Add(kind, 1);
                }
                else
                {
                    curPlayer.deathUnitPointDic[kind]++;
                }

                if (curPlayer.deathUnitPointDic.ContainsKey(deathPointKind) == false)
                {
                    curPlayer.deathUnitPointDic.Add(deathPointKind, 1);
                }
                else
                {
                    curPlayer.deathUnitPointDic[deathPointKind]++;
                }

                if (curPlayer.deathUnitPointDic.ContainsKey((int)GameDef.eUsemapUnitType.AnyUnit) == false)
                {
                    curPlayer.deathUnitPointDic.Add((int)GameDef.eUsemapUnitType.AnyUnit, 1);
                }
                else
                {
                    curPlayer.deathUnitPointDic[(int)GameDef.eUsemapUnitType.AnyUnit]++;
                }

                if (isDeadSoldierUnit)
                {
                    if (curPlayer.deathUnitPointDic.ContainsKey((int)GameDef.eUsemapUnitType.Man) == false)
                    {
                        curPlayer.deathUnitPointDic.Add((int)GameDef.eUsemapUnitType.Man, 1);
                    }
                    else
                    {
                        curPlayer.deathUnitPointDic[(int)GameDef.eUsemapUnitType.Man]++;
                    }

                    if (GameDef.IsCountSoldierUnit(kind) == false)
                    {
                        if (curPlayer.deathUnitPointDic.ContainsKey((int)GameDef.eUsemapUnitType.ManButNotEtcUnit) == false)
                        {
                            curPlayer.deathUnitPointDic.Add((int)GameDef.eUsemapUnitType.ManButNotEtcUnit, 1);
                        }
                        else
                        {
                            curPlayer.deathUnitPointDic[(int)GameDef.eUsemapUnitType.ManButNotEtcUnit]++;
                        }
                    }
                }
            }
        }

        public void EnableObstacle(bool isEnable)
        {
            // Disabling passes a null unit, team -1, id 0 and weight None to every write. A later
            // call with the opposite flag covers the same cells, as long as kind, subkind and size
            // are unchanged.
            BattleUnit unit = null;
            if (isEnable)
                unit = this;

            byte weight = (byte)GameDef.eWeight.None;
            int teamID = this.teamID;
            if (!isEnable)
                teamID = -1;

            short id = this.id;
            if (!isEnable)
                id = 0;

            // The cell manager block always covers sizeX by sizeY cells from createPos, traps
            // included, whatever the branch below does.
            MapCell cell = this.battleRoom.CellManager.GetCell(this.createPos.x, this.createPos.z);
            if (isEnable)
            {
                this.battleRoom.CellManager.AddBlock(cell, (int)this.sizeX, (int)this.sizeY);
            }
            else
            {
                this.battleRoom.CellManager.RemoveBlock(cell, (int)this.sizeX, (int)this.sizeY);
            }

            // Decorations block their whole footprint at Max weight.
            if (this.unitType == GameDef.eUnitType.Decoration)
            {
                if (isEnable)
                    weight = (byte)GameDef.eWeight.Max;

                for (int i = 0; i < this.sizeX; ++i)
                {
                    for (int j = 0; j < this.sizeY; ++j)
                    {
                        this.battleRoom.NavService.EnableObstacle(i + this.createPos.x, j + this.createPos.z, isEnable, id, teamID, weight);
                        this.battleRoom.SetBuildingPos((int)(i + this.createPos.x), (int)(j + this.createPos.z), unit);
                    }
                }
            }
            else if ((this.sizeX == 1f && this.sizeY == 1f) && !GameDef.IsResourceObject(this.kind))
            {
                // A 1x1 non-resource unit blocks one cell, with CALLBACKPATHFIND_LEASTTOKEN as its
                // weight.
                if (isEnable)
                    weight = (byte)CALLBACKPATHFIND_LEASTTOKEN;

                this.battleRoom.NavService.EnableObstacle(this.createPos.x, this.createPos.z, isEnable, id, teamID, weight);
                this.battleRoom.SetBuildingPos((int)this.createPos.x, (int)this.createPos.z, unit);
            }
            else if (this.kind == 17)
            {
                // Kind 17 works from Pos instead of createPos. Subkinds 1 and 4 also shift the
                // start one cell back. E.g. subkind 1 with size 3x2 covers 4x2 cells starting at
                // Pos.x - 1.
                int x = 0;
                int z = 0;
                var footX = this.sizeX;
                var footY = this.sizeY;
                if (this.subkind == 1)
                {
                    x = -1;
                    // Kind 17 widens its nav footprint by one in X or Y, depending on subkind.
                    // The widening is local, so every enable or disable call covers the same area.
                    footX += 1;
                }

                if (this.subkind == 2)
                    footY += 1;

                if (this.subkind == 3)
                    footX += 1;

                if (this.subkind == 4)
                {
                    z = -1;
                    footY += 1;
                }

                if (isEnable)
                    weight = (byte)GameDef.eWeight.CampOuter;

                for (int k = 0; k < footX; ++k)
                {
                    for (int m = 0; m < footY; ++m)
                    {
                        UnityEngine.Vector3 vector = new UnityEngine.Vector3((float)(k + this.Pos.x + (float)x), 0f, (float)(m + this.Pos.z + (float)z));
                        NavMeshPlus.Plugin.GridCell cell2 = this.battleRoom.NavService.GetCell(vector);
                        // Only existing cells with weight below 5 are written, on both enable and
                        // disable.
                        if (cell2 != null && cell2.weight < 5)
                        {
                            this.battleRoom.NavService.EnableObstacle((int)vector.x, (int)vector.z, isEnable, id, teamID, weight);
                            this.battleRoom.SetBuildingPos((int)vector.x, (int)vector.z, unit);
                        }
                    }
                }
            }
            else if (!this.isTrap)
            {
                // Barricades use the separate barricade obstacle call with BarricadeOuter weight
                // over the full footprint.
                if (GameDef.IsBarricadeBuilding(this.kind))
                {
                    if (isEnable)
                        weight = (byte)GameDef.eWeight.BarricadeOuter;

                    for (int k = 0; k < this.sizeX; ++k)
                    {
                        for (int m = 0; m < this.sizeY; ++m)
                        {
                            this.battleRoom.NavService.EnableObstacleBrricade(k + this.createPos.x, m + this.createPos.z, isEnable, id, teamID, weight);
                            this.battleRoom.SetBuildingPos((int)(k + this.createPos.x), (int)(m + this.createPos.z), unit);
                        }
                    }
                }
                else if (!GameDef.IsCamp(this.kind) && !GameDef.IsResourceObject(this.kind))
                {
                    // Non-hit units block their full footprint at Max weight.
                    if (GameDef.IsNonHitUnit(this.kind))
                    {
                        if (isEnable)
                            weight = (byte)GameDef.eWeight.Max;

                        for (int k = 0; k < this.sizeX; ++k)
                        {
                            for (int m = 0; m < this.sizeY; ++m)
                            {
                                this.battleRoom.NavService.EnableObstacle(k + this.createPos.x, m + this.createPos.z, isEnable, id, teamID, weight);
                                this.battleRoom.SetBuildingPos((int)(k + this.createPos.x), (int)(m + this.createPos.z), unit);
                            }
                        }
                    }
                    else if (GameDef.IsDefenseTower(this.kind) || GameDef.IsNaturalObject(this.kind))
                    {
                        if (isEnable)
                            weight = (byte)GameDef.eWeight.DefensiveBuilding;

                        for (int k = 0; k < this.sizeX; ++k)
                        {
                            for (int m = 0; m < this.sizeY; ++m)
                            {
                                this.battleRoom.NavService.EnableObstacle(k + this.createPos.x, m + this.createPos.z, isEnable, id, teamID, weight);
                                this.battleRoom.SetBuildingPos((int)(k + this.createPos.x), (int)(m + this.createPos.z), unit);
                            }
                        }
                    }
                    else
                    {
                        // Other buildings block only interior nav cells, leaving a one-cell border
                        // walkable, but claim the whole footprint in the building map. E.g. 4x4 at
                        // (10,20) blocks x 11-12, z 21-22; a footprint 2 or less wide blocks no
                        // nav cells.
                        if (isEnable)
                            weight = (byte)GameDef.eWeight.DefensiveBuilding;

                        for (int k = 1; (float)k < this.sizeX - 1f; ++k)
                        {
                            for (int m = 1; (float)m < this.sizeY - 1f; ++m)
                            {
                                this.battleRoom.NavService.EnableObstacle(k + this.createPos.x, m + this.createPos.z, isEnable, id, teamID, weight);
                            }
                        }

                        for (int k = 0; k < this.sizeX; ++k)
                        {
                            for (int m = 0; m < this.sizeY; ++m)
                            {
                                this.battleRoom.SetBuildingPos((int)(k + this.createPos.x), (int)(m + this.createPos.z), unit);
                            }
                        }
                    }
                }
                else
                {
                    // Camps and resource objects get building-map entries only, with no nav
                    // obstacle.
                    for (int k = 0; k < this.sizeX; ++k)
                    {
                        for (int m = 0; m < this.sizeY; ++m)
                        {
                            this.battleRoom.SetBuildingPos((int)(k + this.createPos.x), (int)(m + this.createPos.z), unit);
                        }
                    }
                }
            }
        }

        public void ReleaseSpecialEffect()
        {
            if (this.simViewer != null)
            {
                this.simViewer.Skill_CharmSong_Stop();
            }
        }

        void ReleaseProcess()
        {
            // State becomes Dead before anything else, so Dead checks elsewhere see this unit as
            // dead for the rest of Die.
            State = BattleUnit.eState.Dead;
            if (buffs != null)
                buffs.RemoveAll();
            if (agent != null)
                agent.RemoveNavAgent();

            ReleaseSpecialEffect();

            SubtractFogSight();

            // The arguments 0, 0 and -1 are passed to hide the bar.
            if (simViewer != null)
                simViewer.ShowHP(0f, 0f, -1f);

            ProcessUseMapUnitScore(false);
        }
    }
}
