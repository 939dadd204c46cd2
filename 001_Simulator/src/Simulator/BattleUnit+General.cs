/*
 * Handles movement and commands for one battle unit in the simulation: following a host unit in
 * RTS battles, player targeting and magic commands, the "call" state that makes a unit walk to a
 * point or follow an object, and the pushes that move overlapping units apart. Command methods
 * such as UnitTargeting, GeneralUseMagic and the CallSoldier overloads mostly record state. Checks
 * run later, such as CheckCallMove, CheckUseActiveMagic and the UpdateXOverLap methods, read that
 * state and issue agent moves. Call state (CallFlag, CallWayPointObj, CallWayPointPos, CallDist,
 * CallForever, CallForceMove, callTimeCheck) is shared by CallSoldier, CallPosition, CheckCallMove
 * and ResetCallSoldier. Random choices come from the room's simRandom, and derived fractions pass
 * through SyncData.Round3.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NavMeshPlus.Plugin;
using System.Linq;

namespace Simulator
{
    public partial class BattleUnit
    {
        /// <summary>
        /// Moves this unit toward hostTarget, but only in RTS battles and only while the host is
        /// alive. Beyond 6 units of 2D distance it heads for the host's center. Within 6 it heads
        /// for the host center plus its followPos offset. lastFollowTime throttles how often the
        /// far case re-issues a move.
        /// </summary>
        void FollowToHost()
        {
            if (battleRoom.BattleType != SimBattleRoom.eBattleType.RTS)
                return;

            if (GameDef.IsTargetDead(hostTarget))
                return;

            double distance = NkUtil.Distance2DFromVec3(CenterPos, hostTarget.CenterPos);

            // While lastFollowTime is still ahead of elapsedTime, a host more than 3 away is left
            // alone because a far move was issued recently. Within 3, the close branch below runs
            // anyway.
            if (SyncData.IsT1OverT2(lastFollowTime, elapsedTime) && distance > 3.0)
                return;

            if (distance > 6.0f)
            {
                // The next far re-follow waits for distance / 5 seconds. For example, at distance
                // 10 and elapsedTime 4.0, lastFollowTime becomes 6.0.
                lastFollowTime = (float)SyncData.Round3(elapsedTime + (distance / 5.0));
                // When CheckLineInWeight between the two centers returns true, a path search is
                // requested. Otherwise the agent moves straight at the host with no path.
                if (CheckLineInWeight(CenterPos, hostTarget.CenterPos))
                    RequestPathFind(hostTarget.CenterPos, true);
                else
                {
                    agent.State_NoPathMove(hostTarget.CenterPos);
                    // targetPos and movePoint are zeroed, so later comparisons against them see no
                    // old destination. CheckCallMove's checkPos != targetPos test is one such
                    // comparison.
                    targetPos = Vector3.zero;
                    movePoint = Vector3.zero;
                    CallFollow = true;
                }
            }
            else
            {
                Vector3 vv = hostTarget.CenterPos + followPos;
                GridCell vk = battleRoom.NavService.GetCell(vv);

                // A spot off the grid, or one with cell weight above 1, falls back to the host's
                // own center.
                if (vk == null || vk.weight > 1)
                    vv = hostTarget.CenterPos;

                // A move is only issued when the unit is not already exactly at the chosen spot.
                if (Pos != vv)
                {
                    agent.State_NoPathMove(vv);
                    targetPos = Vector3.zero;
                    movePoint = Vector3.zero;
                    CallFollow = true;
                }
            }
        }

        /// <summary>
        /// Decides whether the unit should follow its host now. Following starts in three cases:
        /// the host has CallFlag set; both units lack a live target, neither is casting, and more
        /// than 4 seconds have passed since the host last attacked; or the host is farther than 1.5
        /// × battleSight. In the first and third cases the unit also drops its Target and sets
        /// ForceNonAttack. Following only because both are idle leaves it free to fight. When no
        /// case holds, CallFollow and ForceNonAttack are cleared.
        /// </summary>
        void FollowToHostAI()
        {
            if (nonFollowFlag)
                return;

            if (battleRoom.BattleType != SimBattleRoom.eBattleType.RTS)
                return;

            if (GameDef.IsTargetDead(hostTarget))
                return;

            if (NonMove)
                return;

            float distance = 0;
            bool hostCalled = hostTarget.CallFlag;
            // Example: with the host's lastAttackTime at 10.0, the idle case needs elapsedTime
            // past 14.0.
            bool bothIdle = GameDef.IsTargetDead(hostTarget.Target) && GameDef.IsTargetDead(Target) && hostTarget.Casting == false && Casting == false && SyncData.IsT1OverT2(elapsedTime, hostTarget.lastAttackTime + 4.0f);

            distance = NkUtil.Distance2DFromVec3(hostTarget.CenterPos, CenterPos);
            // Example: with battleSight 8, the host counts as too far beyond 12 units.
            bool hostTooFar = SyncData.IsT1OverT2(distance, battleSight * 1.5f);

            if (hostCalled || bothIdle || hostTooFar)
            {
                FollowToHost();
                CallFollow = true;
                if (hostCalled || hostTooFar)
                {
                    Target = null;
                    ForceNonAttack = true;
                }
            }
            else
            {
                CallFollow = false;
                ForceNonAttack = false;
            }
        }

        /// <summary>
        /// Releases _unit from this unit's command. It clears _unit's host, sends it by path search
        /// to a spot near one of the player's buildings, removes it from generalSoldiers and
        /// decreases generalUnitSpace. The first building search depends on whether _unit is a
        /// barrack or temple kind. A second search with 15 runs if nothing was found. With no
        /// building at all, _unit path-finds to its own position.
        /// </summary>
        public void GeneralSoldierGotoFindBarrack(BattleUnit _unit)
        {
            BattleUnit barrack = null;
            if (GameDef.IsBarrackUnit(_unit.kind))
                barrack = curPlayer.FindNearbyBuilding(CALLBACKPATHFIND_LEASTTOKEN, _unit.Pos, false);
            else if (GameDef.IsTampleUnit(_unit.kind))
                barrack = curPlayer.FindNearbyBuilding(12, _unit.Pos, false);
            if (barrack == null)
                barrack = curPlayer.FindNearbyBuilding(15, _unit.Pos, false);

            _unit.hostTarget = null;
            //중앙집중으로 가니까 흔들리게 그린다
            float x = battleRoom.simRandom.Range(-1,1);
            float z = battleRoom.simRandom.Range(-1,1);

            // The destination defaults to the unit's current spot and is replaced by the jittered
            // building position only when a building was found.
            Vector3 _vec = _unit.Pos;
            if (barrack != null)
            {
                _vec = new Vector3(barrack.Pos.x + x, barrack.Pos.y, barrack.Pos.z + z);
            }

            _unit.RequestPathFind(_vec, true);

            if (generalSoldiers != null)
                generalSoldiers.Remove(_unit);
            generalUnitSpace--;
        }

        //강제타겟팅
        public void UnitTargeting(int selUnitID, float x, float y)
        {
            // Handles a player's targeting command at map point (x, y). It is ignored while the
            // unit cannot move or ignores user commands. A selUnitID above -1 names a unit. The id
            // -10000 lets the unit choose its own enemy. Any other id is a plain move to the
            // point.
            if (NonMove) return;
            if (IgnoreUserCommand) return;
            BattleUnit selUnit = null;
            if (selUnitID > -1)
            {
                selUnit = battleRoom.GetUnit((short)selUnitID);
            }


            // The command's y argument is the world z coordinate. The height is filled in from the
            // grid cell below.
            Vector3 pos = new Vector3(x, 0, y);
            GridCell _cell = battleRoom.NavService.GetCell(pos);
            // A point off the navigation grid is replaced by the position CanStraightMovePos
            // returns from the unit toward it. A Vector3.down result, or a replacement that is
            // still off the grid, drops the command.
            if (_cell == null)
            {
                pos = agent.CanStraightMovePos(Pos, pos);
                if (pos == Vector3.down)
                    return;

                _cell = battleRoom.NavService.GetCell(pos);
                if (_cell == null)
                    return;
            }
            pos.y = _cell.height;
            // targetingPosition is also read by the RTS overlap code, which pushes units toward
            // this point instead of away from what they overlap.
            targetingPosition = pos;
            lastTargetingPosition = pos;

            targetAggroUnit = null;
            // A new targeting command cancels any magic cast queued by GeneralUseMagic.
            GeneralUseMagicCancel();

            // UnitTargetingSpecial may null selUnit through ref. The branches below then work from
            // the filtered selection.
            if (UnitTargetingSpecial(ref selUnit, ref selUnitID))
                return;

            // Earlier call state and targetPos are cleared before the new orders are set up.
            ResetCallSoldier();
            if (selUnit != null)
            {
                targetAggroUnit = selUnit;
                // Target is only replaced when the selected unit is on another team. A same-team
                // selection becomes targetAggroUnit, and the unit simply moves to the point.
                if (teamID != selUnit.teamID)
                    Target = selUnit;

                if (Target != null && Target == selUnit)
                {
                    // SUCCESS attacks at once through CheckAttackTarget. FAIL_SHORTRANGE moves to
                    // the position GetAttackablePos gives rather than the clicked point. Any other
                    // failure moves to the clicked point.
                    eCanAttackResult r = CanAttack(Target);
                    if (r == eCanAttackResult.SUCCESS)
                        CheckAttackTarget();
                    else if (r == eCanAttackResult.FAIL_SHORTRANGE)
                    {
                        pos = GetAttackablePos(Target);
                        MoveTo(pos, true);
                    }
                    else
                        MoveTo(pos, true);
                }
                else
                    MoveTo(pos, true);

                // targetPos records the destination actually used. After FAIL_SHORTRANGE this is
                // the attackable position, not the click.
                targetPos = pos;
            }
            else if (selUnitID == -10000)
            {
                // The -10000 branch zeroes lastSearchTime and then calls BattleUnitFindEnemy. The
                // unit moves to the point only if no Target results or CanAttack reports a
                // failure.
                lastSearchTime = 0;
                BattleUnitFindEnemy(this, false);
                if (Target == null)
                    MoveTo(pos, true);
                else
                {
                    var r = CanAttack(Target);
                    // Any result greater than SUCCESS counts as a failure and sends the unit on toward
                    // the point.
                    if (r > eCanAttackResult.SUCCESS)
                        MoveTo(pos, true);
                }
            }
            else
            {
                // A plain move clears every target and calls the unit to the point with distance
                // 0.5 and forceMove true. CheckCallMove then runs immediately, so the first move
                // starts in this same call.
                Target = null;
                SubTarget = null;
                targetAggroUnit = null;
                CallSoldier(pos, 0.5f, true);
            }

            // Every command that reaches this line also clears the targets of this unit's
            // soldiers.
            generalSoldierTargeting();
            
            // When frame-hash logging is active, the command is recorded with the frame number and
            // elapsed time.
            if( battleRoom.simulator.FrameHashLogger.active)
            {
                var logstr = $"[Command Targeting: {curPlayer.NickName}{ID}.{Info.Name} {pos}]";
                battleRoom.simulator.FrameHashLogger.Log(battleRoom.SIMFRAME, battleRoom.ELAPSEDTIME, logstr);
            }
        }

        //휘하 병사들의 타겟 해제
        public void generalSoldierTargeting()
        {
            // Does nothing when generalSoldiers is null. SubTarget is cleared together with
            // Target.
            if (generalSoldiers != null)
            {
                for (int i = 0; i < generalSoldiers.Count; i++)
                {
                    generalSoldiers[i].Target = null;
                    generalSoldiers[i].SubTarget = null;
                }
            }
        }

        /// <summary>
        /// 특수한 상횡에서의 강제 타겟팅 세팅
        /// </summary>
        /// <returns>특수한 상화일 경우 참</returns>
        bool UnitTargetingSpecial(ref BattleUnit selUnit, ref int selUnitID)
        {
            // 무적 상태일 경우 선택된 유닛은 제거한다.
            if (GameDef.IsTargetLive(selUnit) && selUnit.invincible)
            {
                // Clearing selUnit here passes back through ref. UnitTargeting then takes its
                // final plain-move branch, because selUnitID is unchanged (for example 7) and
                // matches neither the selected-unit nor the -10000 case.
                selUnit = null;
                return false;
            }

            // A worker that already has a Target clears that target's own Target as well as its
            // own before taking the new command.
            if (GameDef.IsWorker(kind)
                && this.Target != null)
            {
                this.Target.Target = null;
                this.Target = null;
            }

            // Resource objects stay selectable only for workers. Other units lose the selection.
            if (selUnit != null &&
                GameDef.IsResourceObject(selUnit.kind)
                && !GameDef.IsWorker(this.kind))
            {
                selUnit = null;
            }

            // A unit with a normal attack type cannot keep a same-team selection.
            if (selUnit != null &&
                selUnit.teamID == teamID &&
                isAttackTypeNormal)
            {
                selUnit = null;
            }

            // A dropship never keeps a selected unit.
            if (GameDef.IsDropship(kind) && selUnit != null)
                selUnit = null;

            return false;
        }

        /// <summary>
        /// 마법 사용 - UI 전용 마법 사용을 하면 내부 처리는 이걸 호출한다.
        /// </summary>
        public void GeneralUseMagic(int magicNum, float _magicPosX, float _magicPosY, BattleUnit _targetUnit)
        {
            // Queues cast number magicNum for CheckUseActiveMagic to perform later. Nothing is
            // queued for a dead unit, an out-of-range or null slot, or a slot whose cooldown is
            // above 0. The checkActiveMagic flag, magicPos and useMagicTarget set below are what
            // CheckUseActiveMagic reads.
            if (GameDef.IsTargetDead(this))
                return;

            if (magics == null || magics.Count <= magicNum || magics[magicNum] == null)
                return;

            if (magics[magicNum].GetMagicCoolTime() > 0)
                return;

            // GeneralUseMagicCancel clears every slot's flag first, so after this call only slot
            // magicNum is marked active.
            GeneralUseMagicCancel();

            BaseTable.NrMagicInfo mInfo = magics[magicNum].GetMagicInfo();

            ///마법효과 거리보다 멀리 사용하면 그쪽으로 이동을 시킨다.
            ///
            switch (mInfo.USETYPE)
            {
                case BaseTable.NrMagicInfo.eUseType.CIRCLE:
                case BaseTable.NrMagicInfo.eUseType.TARGET:
                case BaseTable.NrMagicInfo.eUseType.STAND_CIRCLE:
                    {
                        // For circle, target and stand-circle types, the range is checked in the
                        // x/z plane. For example, with MAGIC_RANGE 5 and a point 8 away, the unit
                        // is called toward the point with distance 0.5 and forced movement.
                        // Straight and stand types never move the unit here.
                        float dist = Vector2.Distance(new Vector2(_magicPosX, _magicPosY), new Vector2(CenterPos.x, CenterPos.z));
                        if (dist > mInfo.MAGIC_RANGE)
                            CallSoldier(new Vector3(_magicPosX, 0.0f, _magicPosY), 0.5f, true);
                    }
                    break;
                case BaseTable.NrMagicInfo.eUseType.STRAIGHT:
                case BaseTable.NrMagicInfo.eUseType.STAND:
                default:
                    break;
            }

            // UseMagicNonAttack is set here and cleared by GeneralUseMagicCancel.
            UseMagicNonAttack = true;
            magics[magicNum].checkActiveMagic = true;

            // The map y argument goes into the Vector2's y component. CheckUseActiveMagic compares
            // it against CenterPos.z.
            magicPos[magicNum].x = _magicPosX;
            magicPos[magicNum].y = _magicPosY;
            useMagicTarget[magicNum] = _targetUnit;
            
            if ( battleRoom.simulator.FrameHashLogger.active)
            {
                var logstr = $"[Command UseMagic: {curPlayer.NickName}{ID}.{Info.Name} {_magicPosX}.{_magicPosY}]";
                battleRoom.simulator.FrameHashLogger.Log(battleRoom.SIMFRAME, battleRoom.ELAPSEDTIME, logstr);
            }
        }

        /// <summary>
        /// 마법 사용 예약을 해제한다.
        /// </summary>
        public void GeneralUseMagicCancel()
        {
            // Needs magics to be non-null because it is read without a check. Called from
            // UnitTargeting and GeneralUseMagic.
            for (int i = 0; i < magics.Count; i++)
                magics[i].checkActiveMagic = false;

            UseMagicNonAttack = false;
        }

        /// <summary>
        /// 즉시 시전을 체크한다.
        /// </summary>
        public void CheckUseActiveMagic()
        {
            // Casts queued magic. The check is skipped when the unit can neither move nor attack,
            // has NonSkill, or is dead. An area or target slot whose point is still beyond
            // MAGIC_RANGE stays queued, so a later call casts it once the call movement started by
            // GeneralUseMagic brings the unit close enough.
            if (NonMove && NonAttack)
                return;

            //노스킬 상태라면
            if (NonSkill)
                return;

            if (GameDef.IsTargetDead(this))
                return;

            for (int i = 0; i < magics.Count; i++)
            {
                if (!magics[i].checkActiveMagic)
                    continue;

                BaseTable.NrMagicInfo mInfo = magics[i].GetMagicInfo();

                ///마법효과 시전에 필요한 거리보다 멀다면 시전하지 않는다.
                ///
                switch (mInfo.USETYPE)
                {
                    case BaseTable.NrMagicInfo.eUseType.CIRCLE:
                    case BaseTable.NrMagicInfo.eUseType.TARGET:
                    case BaseTable.NrMagicInfo.eUseType.STAND_CIRCLE:
                        {
                            float dist = Vector2.Distance(magicPos[i], new Vector2(CenterPos.x, CenterPos.z));
                            // Inside the loop, this continue moves on to the next magic slot
                            // rather than leaving the switch.
                            if (dist > mInfo.MAGIC_RANGE)
                                continue;
                        }
                        break;
                    case BaseTable.NrMagicInfo.eUseType.STRAIGHT:
                    case BaseTable.NrMagicInfo.eUseType.STAND:
                    default:
                        break;
                }

                // Call movement and current motion are cleared before casting, ending the approach
                // movement that GeneralUseMagic started.
                ResetCallSoldier();
                Stop();
                var r = magics[i].UseActiveMagic(magicPos[i], useMagicTarget[i]);
                if (r == GameDef.eMAGIC_RESULT.MISS)
                    continue;
                else if (r == GameDef.eMAGIC_RESULT.COOLTIME)
                    continue;
            }
        }

        /// <summary>
        /// 용병 대기 명령 - 기본적으로 자신 주의에 있는 유닛들에게 명령을 한다.
        /// </summary>
        public void GeneralUseCall()
        {
            // Calls the owner's soldiers within 15 units of 2D distance to follow this unit at
            // distance 2 with forever false. Each soldier is therefore released once CheckCallMove
            // finds it within 2. In RTS battles, soldiers that already have a host are left alone.
            List<BattleUnit> units = battleRoom.GetUserUnitList(uid);
            foreach (BattleUnit item in units)
            {
                if (item.unitType == GameDef.eUnitType.Soldier)
                {
                    if (battleRoom.BattleType == SimBattleRoom.eBattleType.RTS && item.hostTarget != null)
                        continue;
                    if (NkUtil.Distance2DFromVec3(CenterPos, item.CenterPos) < 15f)
                        //다음 위치를 유지한 채 해당 유닛이 움직이게 만든다.
                        item.CallSoldier(this, 2.0f, false);
                }
            }
        }

        /// <summary>
        /// 대기 장소를 리턴 한다.
        /// </summary>
        /// <returns></returns>
        public Vector3 CallPosition()
        {
            // A live CallWayPointObj wins over CallWayPointPos. When the object is null or dead,
            // the stored position is used. After the object overload of CallSoldier that position
            // is Vector3.zero, which CheckCallMove treats as the end of the call.
            if (CallWayPointObj != null && !CallWayPointObj.Dead)
                return CallWayPointObj.CenterPos;
            return CallWayPointPos;
        }

        /// <summary>
        /// 용병 대기 - 유닛이 기준으로부터 callDist 만큼 거리를 유지한채 움직이게 한다.
        /// 움직이는걸 방해 하지는 않는다.
        /// 파라메터에 기본 값을 넣지 않았다.
        /// forever: true 타겟이 없어도 계속 따라 다님.
        /// </summary>
        public void CallSoldier(BattleUnit callPoint, float callDist, bool forever)
        {
            // Follows an object instead of a point. CallWayPointPos is zeroed, so if the object
            // dies the call ends and the unit stops. CallForceMove keeps its previous value, and
            // no move starts here. callTimeCheck 0 lets the next CheckCallMove issue a move
            // without waiting.
            ForceNonAttack = true;

            CallFlag = true;
            CallWayPointObj = callPoint;
            CallWayPointPos = Vector3.zero;
            CallDist = callDist;
            CallForever = forever;
            callTimeCheck = 0.0f;
        }

        /// <summary>
        /// 포지션을 중심으로 일정 거리를 유지하면 움직이게 만든다. 
        /// </summary>
        public void CallSoldier(Vector3 callPoint, float callDist, bool forceMove)
        {
            // CallForever keeps whatever value an earlier call left. With forceMove true,
            // CheckCallMove runs at once, and its first move uses MoveTo instead of a path
            // request.
            ForceNonAttack = true;

            CallFlag = true;
            CallWayPointObj = null;
            CallWayPointPos = callPoint;
            CallDist = callDist;
            callTimeCheck = 0.0f;

            CallForceMove = forceMove;
            if (CallForceMove)
                CheckCallMove();
        }

        /// <summary>
        /// 대기풀림 업
        /// </summary>
        public void CheckCallMove()
        {
            // Drives the call state and has three outcomes. A zero call position ends the call and
            // stops the unit. Being within CallDist ends a non-forever call but leaves the current
            // movement alone. Being beyond CallDist, with callTimeCheck passed and a call position
            // that differs from targetPos, issues a move. Because targetPos is then set to that
            // position, a fixed point is requested once. A moving object triggers a new request
            // each time its center changes, throttled by callTimeCheck.
            if (NonMove)
                return;

            if (CallFlag)
            {
                Vector3 checkPos = CallPosition();
                float dist = NkUtil.Distance2DFromVec3(CenterPos, checkPos);

                // The zero check comes before the distance check, so a zero position is never used
                // as a destination.
                if (checkPos == Vector3.zero)
                {
                    ForceNonAttack = false;
                    CallFlag = false;
                    CallWayPointObj = null;
                    CallWayPointPos = Vector3.zero;
                    CallForever = false;
                    CallForceMove = false;
                    Stop();
                }
                else if (dist <= CallDist && CallForever == false)
                {
                    ForceNonAttack = false;
                    CallFlag = false;
                    CallWayPointObj = null;
                    CallWayPointPos = Vector3.zero;
                    CallForceMove = false;
                }
                else if ( dist > CallDist && callTimeCheck < elapsedTime && checkPos != targetPos )
                {
                    // ForceNonAttack is set again on every re-issued move, keeping the unit from
                    // fighting while it travels to the call point.
                    ForceNonAttack = true;
                    targetPos = checkPos;

                    // A destination outside the CellManager grid resets all call state. CallFlag
                    // is false afterwards, so no further moves are attempted for this call.
                    MapCell mapCell = battleRoom.CellManager.GetCell(targetPos.x, targetPos.z);
                    if (mapCell == null)
                    {
                        MPLOG.LogError("이동할수 없는 셀입니다. " + targetPos);
                        ResetCallSoldier();
                        callTimeCheck = elapsedTime + 1f;
                        return;
                    }
                    Vector3 savePos = targetPos;

                    if (mapCell.gridCell != null && mapCell.gridCell.weight > 1 &&
                        !mapCell.gridCell.GetFlagMask(GridCell.GRID_FLAG_FOLLOWING) &&
                        CallWayPointObj != null)
                    {
                        savePos = CallWayPointObj.CenterPos;
                    }

                    // When CheckLineInWeight passes, the unit moves normally. A forced first move
                    // uses MoveTo once, and later moves use path search.
                    if (CheckLineInWeight(savePos, CenterPos))
                    {
                        if (CallForceMove)
                        {
                            MoveTo(savePos, true);
                            CallForceMove = false;
                        }
                        else
                            RequestPathFind(savePos, true);
                        // The next re-issue waits 2 seconds plus dist / 5. For example, dist 10 at
                        // elapsedTime 3.0 gives callTimeCheck 7.0.
                        callTimeCheck = elapsedTime + 2f + (float)SyncData.Round3(dist / 5.0);
                    }
                    else
                    {
                        // Otherwise the unit moves in a straight line and retries after 0.5
                        // seconds. rpPath is cleared so an old path is not followed. Air units use
                        // State_IgnoreMove, and ground units use State_Line.
                        callTimeCheck = elapsedTime + 0.5f;
                        rpPath.Clear();
                        if (moveType == BaseTable.NrUnitInfo.eMoveType.Air)
                            agent.State_IgnoreMove(savePos, true);
                        else
                            agent.State_Line(savePos);
                    }
                }
            }
        }

        /// <summary>
        /// Clears every call field, and targetPos too. With CallFlag false, CheckCallMove does
        /// nothing until a new CallSoldier.
        /// </summary>
        public void ResetCallSoldier()
        {
            ForceNonAttack = false;
            CallFlag = false;
            CallWayPointObj = null;
            CallWayPointPos = Vector3.zero;
            CallDist = 0;
            CallForever = false;
            CallForceMove = false;
            callTimeCheck = 0;
            targetPos = Vector3.zero;
        }

        // 원을 기준으로 이동한다.
        Vector3 RotateCircleVec(float angle, float xRate = 1.0f, float zRate = 1.0f)
        {
            // Turns an angle in degrees into a rounded x/z offset on a circle turned by 45
            // degrees, scaled by xRate and zRate. Before scaling the offset has length √2.
            // Example: angle 0 becomes 45°, where cos and sin are equal, so x is 0 and z is
            // -(0.707 + 0.707), about -1.414.
            angle += 45f;
            double vv = angle * Math.PI / 180.0;

            var v = Vector3.zero;

            v.x = (float)SyncData.Round3((Math.Cos(vv) - Math.Sin(vv)) * xRate);
            v.z = (float)-SyncData.Round3((Math.Sin(vv) + Math.Cos(vv)) * zRate);

            return v;
        }

        // 사각형을 기준으로 이동한다.
        Vector3 RotateSquareVec(float angle, float xRate = 1.0f, float zRate = 1.0f)
        {
            // Turns an angle in degrees into a point on a square outline with half-sizes xRate and
            // zRate, split into eight 45-degree sectors. Example: angle 60 with both rates 1 falls
            // in the 45–90 sector and gives x = -1 and z = -(30/45) ≈ -0.667. Angle 315 gives (1,
            // -1), and 360 gives (0, -1). Negative angles and angles over 360 match no sector and
            // return the zero vector.
            var v = Vector3.zero;

            if (SyncData.IsT1MoreT2(angle , 0f) && SyncData.IsT1OverT2(45f, angle))
            {
                v.z = -zRate;
                v.x -= (float)SyncData.Round3((double)angle / 45.0 * xRate);
            }
            else if (SyncData.IsT1MoreT2(angle, 45f) && SyncData.IsT1OverT2(90f, angle))
            {
                v.x -= xRate;
                v.z -= (float)SyncData.Round3((90.0 - angle) / 45.0 * zRate);
            }
            else if (SyncData.IsT1MoreT2(angle, 90f) && SyncData.IsT1OverT2(135f, angle))
            {
                v.x -= xRate;
                v.z = (float)SyncData.Round3((angle - 90.0) / 45.0 * zRate);
            }
            else if (SyncData.IsT1MoreT2(angle, 135f) && SyncData.IsT1OverT2(180f, angle))
            {
                v.z = zRate;
                v.x -= (float)SyncData.Round3((180.0 - angle) / 45.0 * xRate);
            }
            else if (SyncData.IsT1MoreT2(angle, 180f) && SyncData.IsT1OverT2(225f, angle))
            {
                v.z = zRate;
                v.x = (float)SyncData.Round3((angle - 180.0) / 45.0 * xRate);
            }
            else if (SyncData.IsT1MoreT2(angle, 225f) && SyncData.IsT1OverT2(270f, angle))
            {
                v.x -= -xRate;
                v.z = (float)SyncData.Round3((270.0 - angle) / 45.0 * zRate);
            }
            else if (SyncData.IsT1MoreT2(angle, 270f) && SyncData.IsT1OverT2(315f, angle))
            {
                v.x -= -xRate;
                v.z -= (float)SyncData.Round3((angle - 270.0) / 45.0 * zRate);
            }
            else if (SyncData.IsT1MoreT2(angle, 315f) && SyncData.IsT1OverT2(360f, angle))
            {
                v.z = -zRate;
                v.x = (float)SyncData.Round3((360.0 - angle) / 45.0 * xRate);
            }

            return v;
        }

        /// <summary>
        /// 벽 모서리에 갇히면 경로를 다시 찾는다.
        /// </summary>
        void CheckOntheWallFloor()
        {
            // Frees a unit stuck on a cell flagged both ONTHEFLOOR and FOLLOWING. It acts while
            // the unit is attacking, or moving within 0.5 of its movePoint. It requests a path to
            // a neighboring grid cell. If the cells at grid x+1 and x-1 are both not ONTHEFLOOR,
            // it steps one cell along grid x; otherwise it steps along grid y. With a Target, the
            // step side comes from comparing CenterPos with the target's x (or z). Without one,
            // simRandom picks the side.
            GridCell _cell = agent.navService.GetCell(CenterPos);
            Vector3 currentPosY0 = CenterPos;
            currentPosY0.y = 0;

            Vector3 moveTargetPosY0 = movePoint;
            moveTargetPosY0.y = 0;

            if (_cell != null && _cell.GetFlagMask(GridCell.GRID_FLAG_ONTHEFLOOR) && _cell.GetFlagMask(GridCell.GRID_FLAG_FOLLOWING))
            {
                if (State == eState.Attack || (State == eState.Move && NkUtil.Distance2DFromVec3(currentPosY0, moveTargetPosY0) < 0.5f))
                {
                    Point gc, nGc;

                    // nGc is overwritten by gc in both branches before the one-cell step is
                    // applied.
                    nGc = new Point();
                    //1. 갇힌 것이 확정되면 빠져나갈수 있도록 이동포인트 지정
                    if (agent.navService.GetGridCoord(CenterPos, out gc))
                    {
                        //일단 좌우가 위치에 있다면 무조건 위로 보고
                        GridCell leftCell = agent.navService.GetCell(gc.x + 1, (int)gc.y);
                        GridCell rightCell = agent.navService.GetCell(gc.x - 1, (int)gc.y);
                        if (!leftCell.GetFlagMask(GridCell.GRID_FLAG_ONTHEFLOOR) &&
                            !rightCell.GetFlagMask(GridCell.GRID_FLAG_ONTHEFLOOR))
                        {
                            nGc = gc;
                            if (Target == null)
                            {
                                if (BattleRoom.simRandom.Range(0,2) == 0)
                                    nGc.x++;
                                else
                                    nGc.x--;
                            }
                            else
                            {
                                if (CenterPos.x > Target.CenterPos.x)
                                    nGc.x--;
                                else
                                    nGc.x++;
                            }
                        }
                        else
                        {
                            nGc = gc;
                            //상하가 위치에 있다면 무조건 좌우로 보벋다
                            if (Target == null)
                            {
                                if (BattleRoom.simRandom.Range(0, 2) == 0)
                                    nGc.y++;
                                else
                                    nGc.y--;
                            }
                            else
                            {
                                if (CenterPos.z > Target.CenterPos.z)
                                    nGc.y--;
                                else
                                    nGc.y++;
                            }
                        }

                        //2. 마지막 상황에서는 무조건 빠져나가도록 이동 포인트 강제 지정
                        Vector3 movePos = agent.navService.GetWorldPosition(nGc);
                        RequestPathFind(movePos, true);
                    }
                }
            }
        }

        /// <summary>
        /// 인간 용병도시 적유닛이 겹쳤을 경우…
        /// </summary>
        void UpdateRtsOverLap()
        {
            // Runs at most once per second of elapsedTime: lastUpdateRtsOverLap holds the next
            // allowed time. For example, a run at 3.2 allows the next one at 4.2. Unit overlaps
            // are handled before building overlaps.
            if (battleRoom.BattleType != SimBattleRoom.eBattleType.RTS)
                return;

            if (lastUpdateRtsOverLap > elapsedTime)
                return;

            lastUpdateRtsOverLap = elapsedTime + 1.0f;

            UpdateRtsOverLapForUnit();
            UpdateRtsOverLapForBuilding();
        }

        void UpdateRtsOverLapForUnit()
        {
            // Only for living, non-casting ground units of size 2 or more that can move and have
            // positive agent priority. It walks each grid cell of the Size × Size footprint
            // starting at Pos. In any cell shared with another large ground agent of equal or
            // higher priority, it stops the unit and moves it one unit away.
            if (GameDef.IsTargetDead(this) || battleRoom.BattleType != SimBattleRoom.eBattleType.RTS)
                return;

            ///캐스팅 중이거나 소환유닛(사이즈가 1인 유닛은 제외), 안움직이는 유닛은 제외
            if (Casting || unitInfo.Size < 2 || agent.speed == 0)
                return;

            if (moveType == BaseTable.NrUnitInfo.eMoveType.Air)
                return;

            if (agent == null || agent.Cell == null || agent.Cell.cellAgentList == null)
                return;

            if (agent.Priority <= 0)
                return;

            List<INavAgent> lsAgents = null;
            GridCell cell = null;
            Vector3 cPos = Vector3.zero;

            for (int x = 0; x < agent.Size; x++)
            {
                for (int z = 0; z < agent.Size; z++)
                {
                    ////////////////////자기 위치에 있는지 체크
                    cPos = Pos;
                    cPos.x += x;
                    cPos.z += z;
                    cell = battleRoom.NavService.GetCell(cPos);
                    lsAgents = cell.cellAgentList;

                    // A cell holding one agent holds only this unit, so there is nothing to push
                    // against.
                    if (lsAgents.Count <= 1)
                        continue;

                    ///자신과 겹친 유닛들 모두를 체크한다.
                    for (int i = 0; i < lsAgents.Count; i++)
                    {
                        if (lsAgents[i].UnitType == NavMeshPlus.Plugin.UnitType.Air)
                            continue;
                        if (lsAgents[i] == agent)
                            continue;
                        if (lsAgents[i].Size < 2)
                            continue;
                        if (lsAgents[i].Priority <= 0)
                            continue;
                        // Agents with lower priority than this one are skipped here, so only equal
                        // or higher priority neighbors push this unit.
                        if (lsAgents[i].Priority < agent.Priority)
                            continue;
                            
                        Vector3 repulsive = Vector3.zero;
                            
                        // With a pending targeting point, the push points toward it. Otherwise it
                        // points away from the other agent. For example, the other at (0,0,0) and
                        // this at (2,0,0) gives (1,0,0), so the destination is one unit further
                        // along x.
                        if (targetingPosition != Vector3.zero)
                        {
                            repulsive = targetingPosition - agent.Position;
                        }
                        else
                        {
                            repulsive = (agent.Position - lsAgents[i].Position).normalized;

                            //  겹쳤는데 방향이 없다면 강제로 랜덤한 방향으로 비집고 나오게 만든다.
                            if(repulsive == Vector3.zero)
                            {
                                repulsive.x = battleRoom.simRandom.Range(-1f, 1f);
                                repulsive.z = battleRoom.simRandom.Range(-1f, 1f);
                            }
                        }

                        repulsive = repulsive.normalized;
                        repulsive += agent.Position;

                        Stop();
                        agent.State_OverLapMove(repulsive);

                        // The break leaves only the agent loop. Later footprint cells can still
                        // issue another push in the same call.
                        break;
                    }
                }
            }
        }

        void UpdateRtsOverLapForBuilding()
        {
            // Pushes a moving ground unit off a footprint cell with weight above 1. The first such
            // cell ends both loops. For example, with Size 2, a hit sets x to 3 and the outer
            // increment makes it 4. With no hit, the loop ends at x = 2, and the check after the
            // loops returns. cPos keeps the coordinates of the cell that was hit.
            if (GameDef.IsTargetDead(this) || battleRoom.BattleType != SimBattleRoom.eBattleType.RTS)
                return;

            if (Casting || agent.speed == 0)
                return;

            if (moveType == BaseTable.NrUnitInfo.eMoveType.Air)
                return;

            if (agent == null || agent.Cell == null)
                return;

            int z = 0, x = 0;
            Vector3 cPos = Vector3.zero;
            bool collideWithStructure = true;

            ////////////////////자기 위치에 물건이 있는지 체크
            for (x = 0; x < agent.Size; x++)
            {
                for (z = 0; z < agent.Size; z++)
                {
                    cPos.x = Pos.x + x;
                    cPos.z = Pos.z + z;
                    GridCell cell = battleRoom.NavService.GetCell(cPos);

                    if (cell.weight > 1)
                    {
                        // A weight of 255 or more is handled without a building lookup. Weights
                        // from 2 to 254 look up the building occupying that cell.
                        if (cell.weight >= 255)
                        {
                            collideWithStructure = false;
                        }
                        x = z = ((int)agent.Size + 1);
                        break;
                    }
                }
            }

            if (x < agent.Size + 1)
                return;

            if (collideWithStructure == true)
            {
                BattleUnit bu = battleRoom.GetBuildingPos((int)cPos.x, (int)cPos.z);
                // Overlapping a resource object produces no push.
                if (GameDef.IsResourceObject(bu.kind))
                    return;

                Vector3 repulsive = Vector3.zero;

                if (targetingPosition != Vector3.zero)
                {
                    repulsive = targetingPosition - agent.Position;
                }
                else
                {
                    // Away from the building's center, or in a random direction when the unit sits
                    // exactly on that center.
                    repulsive = (agent.Position - bu.CenterPos).normalized;

                    //  겹쳤는데 방향이 없다면 강제로 랜덤한 방향으로 비집고 나오게 만든다.
                    if (repulsive == Vector3.zero)
                    {
                        repulsive.x = battleRoom.simRandom.Range(-1f, 1f);
                        repulsive.z = battleRoom.simRandom.Range(-1f, 1f);
                    }
                }

                repulsive = repulsive.normalized;
                repulsive += agent.Position;

                agent.State_OverLapMove(repulsive);
            }
            else
            {
                // For weight 255 or more, the unit ignore-moves one unit toward its targeting
                // point, or in a random direction when there is none.
                Vector3 repulsive = Vector3.zero;

                if (targetingPosition != Vector3.zero)
                {
                    repulsive = targetingPosition - agent.Position;
                }
                else
                {
                    repulsive.x = battleRoom.simRandom.Range(-1f, 1f);
                    repulsive.z = battleRoom.simRandom.Range(-1f, 1f);
                }

                repulsive = repulsive.normalized;
                repulsive += agent.Position;

                agent.State_IgnoreMove(repulsive, false);
            }
        }

        /// <summary>
        /// 병사 및 장군 타겟팅 모양 만들기
        /// </summary>
        void UpdateSoldierOverLap()
        {
            // Only in siege battles, for ranged ground soldiers that are attacking or idle, have a
            // Target, can move and are not on an ONTHEFLOOR cell. Nearby teammates are counted by
            // which side of the line from this unit to its Target they stand on. A nonzero net
            // count sidesteps the unit perpendicular to that line. beforeSoldierOverLap blocks a
            // sidestep in the opposite direction until the count returns to 0 and resets it.
            if( kind == eKIND.MASTER_CHIEF02 ||
                    kind == eKIND.X_UNIT)
            {
                return;
            }
            if (battleRoom.BattleType != SimBattleRoom.eBattleType.SIEGE)
                return;

            if (moveType == BaseTable.NrUnitInfo.eMoveType.Air)
                return;
                
            if (unitType != GameDef.eUnitType.Soldier || Target == null || NonMove)
                return;
                
            if( State != eState.Attack && State != eState.Idle)
                return;
            
            if (AttackType == BaseTable.NrUnitInfo.eAttackType.Melee)
                return;
                
            if( agent != null && agent.Cell != null && agent.Cell.GetFlagMask(GridCell.GRID_FLAG_ONTHEFLOOR))
                return;
                
            float size = 0;

            List<BattleUnit> units = null;
            units = battleRoom.GetTeamUnitList(teamID);

            // Neighbors count as close when nearer than agent.Radius / 1.5. For example, radius
            // 1.5 gives 1.0.
            size = (float)SyncData.Round3(agent.Radius / 1.5);

            if (units == null || units.Count == 0)
                return;

            Vector3 myPos = CenterPos;
            myPos.y = 0.0f;
            Vector3 enemyPos = Vector3.zero;

            int angle = 0;

            for (int i = 0; i < units.Count; i++)
            {
                //공격, 대기 이외의 상태에서는 겹침을 노출 시키지 않는다.
                BattleUnit bu = units[i];

                if (bu.moveType == BaseTable.NrUnitInfo.eMoveType.Air)
                    continue;

                if (bu.unitType != GameDef.eUnitType.Soldier && bu.unitType != GameDef.eUnitType.General)
                    continue;

                if (bu.State != eState.Attack && bu.State != eState.Idle)
                    continue;

                if (bu.Dead == true)
                    continue;

                if (bu == this)
                    continue;

                enemyPos = bu.CenterPos;
                enemyPos.y = 0.0f;

                float dist = NkUtil.Distance2DFromVec3(myPos, enemyPos);

                //우선순위에 밀리면 윤곽선이 안보임
                if (agent.Priority > bu.agent.Priority)
                    continue;

                if (dist == 0)
                {
                    // A neighbor stacked exactly on this unit shifts the count by one, in a
                    // direction simRandom picks.
                    angle += battleRoom.simRandom.Range(0, 1) == 0 ? 1 : -1;
                }
                else if (SyncData.IsT1MoreT2(size, dist))
                {
                    float ccw = 0;

                    // The sign of NkUtil.CCW for this unit, its Target and the neighbor decides
                    // which way the count moves.
                    ccw = NkUtil.CCW(CenterPos, Target.CenterPos, bu.CenterPos);

                    if (ccw < 0)
                        angle++;
                    else if (ccw > 0)
                        angle--;
                }
            }

            if (angle != 0)
            {
                Vector3 dir = Target.CenterPos - CenterPos;

                dir.Normalize();
                SyncData.Round3(ref dir);

                if (angle < 0)
                {
                    if (beforeSoldierOverLap == 0 || beforeSoldierOverLap == 1)
                    {
                        // dir.y serves as temporary storage. A negative count turns (dx, dz) into
                        // (dz, -dx), and a positive count turns it into (-dz, dx). For example, a
                        // target straight along +x gives (0,0,-1) or (0,0,1) respectively.
                        dir.y = dir.x * -1;
                        dir.x = dir.z;
                        dir.z = dir.y;
                        dir.y = 0;
                        beforeSoldierOverLap = 1;

                        agent.State_ForceMove(CenterPos + dir, 0.3f, 0.1f);
                    }
                }
                else if (angle > 0)
                {
                    if (beforeSoldierOverLap == 0 || beforeSoldierOverLap == 2)
                    {
                        dir.y = dir.x;
                        dir.x = dir.z * -1;
                        dir.z = dir.y;
                        dir.y = 0;
                        beforeSoldierOverLap = 2;

                        agent.State_ForceMove(CenterPos + dir, 0.3f, 0.1f);
                    }
                }
            }
            else
            {
                beforeSoldierOverLap = 0;
            }
        }

        /// <summary>
        /// 정비사 겹쳤을(가까우면) 비키기
        /// </summary>
        void UpdateMechanicOverLap()
        {
            // Only in siege battles, for mechanics. Supply and drone kinds are skipped unless
            // idle. Every teammate mechanic closer than agent.Radius adds a push away from it, and
            // a DOCTOR ignores non-idle mechanics of other kinds. Pushes accumulate in
            // beforeDirVec across calls while overlap persists. beforeDirVec is reset once the
            // summed push is 0.1 or less.
            if (battleRoom.BattleType != SimBattleRoom.eBattleType.SIEGE)
                return;

            if (unitType != GameDef.eUnitType.Mechanic)
                return;

            if (State != eState.Idle)
                if (kind == eKIND.Supply || kind == eKIND.W_DRONE || kind == eKIND.DRONE)
                    return;

            //닥터는 모두 겹쳐있을테니 
            List<BattleUnit> units = battleRoom.GetTeamUnitList(teamID);
            Vector3 overLapVec = Vector3.zero;
            float bestDist = 0.0f;            

            Vector3 myPos = CenterPos;
            myPos.y = 0.0f;
            Vector3 enemyPos = Vector3.zero;
            
            for (int i = 0; i < units.Count; i++)
            {
                BattleUnit bu = units[i];

                if (bu.unitType != GameDef.eUnitType.Mechanic)
                    continue;

                if (bu == this)
                    continue;

                if (kind == eKIND.DOCTOR && kind != bu.kind && bu.State != eState.Idle)
                {
                    continue;
                }

                enemyPos = bu.CenterPos;
                enemyPos.y = 0.0f;

                float dist = NkUtil.Distance2DFromVec3(myPos, enemyPos);

                
                //윤곽선 강제 세팅 최소사이즈보다 가까우면
                if( dist < agent.Radius)
                {
                    // Push strength is half the overlap plus 0.1. For example, radius 1 and
                    // distance 0.4 give 0.4. bestDist keeps the largest strength found.
                    dist = (float)SyncData.Round3(((agent.Radius - dist) / 2.0) + 0.1);

                    if (SyncData.IsT1OverT2(dist,bestDist))
                        bestDist = dist;

                    Vector3 dirVec = Vector3.zero;
                    // Units nearly on top of each other (under 0.2 apart) get a random direction
                    // scaled by the strength. Others add their raw offset from the neighbor.
                    if (NkUtil.Distance2DFromVec3(myPos, enemyPos) < 0.2f)
                    {
                        dirVec.x = battleRoom.simRandom.Range(-1, 1);
                        dirVec.z = battleRoom.simRandom.Range(-1, 1);
                        dirVec = Vector3.Normalize(dirVec) * dist;
                    }
                    else
                    {
                        dirVec = (myPos - enemyPos);
                    }
                    dirVec.y = 0;
                    overLapVec += dirVec;
                }
            }

            if (NkUtil.Distance2DFromVec3(overLapVec, Vector3.zero) > 0.1f)
            {
                beforeDirVec += overLapVec;
                // The length of a normalized vector times bestDist is bestDist itself, so the
                // force-move size equals the strongest push whenever beforeDirVec is not zero.
                float size = NkUtil.Distance2DFromVec3(beforeDirVec.normalized * bestDist, Vector3.zero);
                agent.State_ForceMove((myPos + beforeDirVec), size, 0.1f );
            }
            else
            {
                beforeDirVec = Vector3.zero;
            }            
        }

        /// <summary>
        /// 공중 유닛 겹쳤을(가까우면) 비키기 (정비사하고 비슷하다)
        /// </summary>
        void UpdateAirUnitOverLap()
        {
            // Only in RTS battles, for idle air units whose agent is stopped and whose last move
            // is at least 0.5 seconds old. The check runs at most every 0.5 seconds through
            // lastAirUnitOverLapTimeCheck. Nearby air units from GetUnitInDivideDist push this
            // unit away with the same accumulation as the mechanic version.
            if (battleRoom.BattleType != SimBattleRoom.eBattleType.RTS)
                return;

            if (moveType != BaseTable.NrUnitInfo.eMoveType.Air)
                return;

            if (State != eState.Idle ||
                agent.State != ActionState.Stop ||
                SyncData.IsT1OverT2(lastMoveTime + 0.5f, elapsedTime))
            {
                return;
            }

            if (SyncData.IsT1OverT2(lastAirUnitOverLapTimeCheck, elapsedTime))
                return;
            lastAirUnitOverLapTimeCheck = elapsedTime + 0.5f;

            List<BattleUnit> units = battleRoom.GetUnitInDivideDist(CenterPos, 1.0f);
            Vector3 overLapVec = Vector3.zero;
            float bestDist = 0.0f;
            float size = agent.Radius;

            Vector3 myPos = CenterPos;
            myPos.y = 0.0f;
            Vector3 enemyPos = Vector3.zero;

            for (int i = 0; i < units.Count; i++)
            {
                BattleUnit bu = units[i];

                if (bu.moveType != BaseTable.NrUnitInfo.eMoveType.Air ||
                    bu == this)
                {
                    continue;
                }

                enemyPos = bu.CenterPos;
                enemyPos.y = 0.0f;

                float dist = NkUtil.Distance2DFromVec3(myPos, enemyPos);

                //윤곽선 강제 세팅 최소사이즈보다 가까우면
                if (SyncData.IsT1OverT2(size, dist))
                {
                    // Unlike the mechanic version, the overlap is not halved. For example, radius
                    // 1 and distance 0.3 give a strength of 0.8.
                    dist = size - dist + 0.1f;

                    if (bestDist < dist)
                        bestDist = dist;

                    Vector3 dirVec = Vector3.zero;
                    if (NkUtil.Distance2DFromVec3(myPos, enemyPos) < 0.2f)
                    {
                        dirVec.x = battleRoom.simRandom.Range(-1, 1);
                        dirVec.z = battleRoom.simRandom.Range(-1, 1);
                        dirVec = Vector3.Normalize(dirVec) * dist;
                    }
                    else
                    {
                        dirVec = (myPos - enemyPos);
                    }
                    dirVec.y = 0;
                    overLapVec += dirVec;
                }
            }

            if (NkUtil.Distance2DFromVec3(overLapVec, Vector3.zero) > 0.1f)
            {
                beforeDirVec += overLapVec;
                float resultSize = NkUtil.Distance2DFromVec3(beforeDirVec.normalized * bestDist, Vector3.zero);
                // The force-move uses 0.4 here, where the mechanic version uses 0.1.
                agent.State_ForceMove((myPos + beforeDirVec), resultSize, 0.4f);
            }
            else
            {
                beforeDirVec = Vector3.zero;
            }
        }

        public float GetTargetAngle(BattleUnit target)
        {
            // Uses the target's center x and z.
            var v = new Vector2(target.CenterPos.x, target.CenterPos.z);
            return GetTargetAngle(v);
        }

        public float GetTargetAngle(Vector3 target)
        {
            // The target's world z goes into the Vector2's y component, which the core overload
            // expects.
            Vector2 targetPos = new Vector2(target.x, target.z);
            return GetTargetAngle(targetPos);
        }

        public float GetTargetAngle(Vector2 target)
        {
            // Passing dx first to Atan2 measures the angle from +z toward +x. A target straight
            // along +z gives 0, along +x gives 90, and along -x gives -90, which the shift below
            // turns into 270. The result is rounded, shifted into the 0–360 range and rounded
            // again.
            double angle = Math.Atan2(target.x - CenterPos.x, target.y - CenterPos.z);
            var v = angle * 180 / Math.PI;

            v = SyncData.Round3(v);

            if (v < 0) v += 360;
            return (float)SyncData.Round3(v);
        }
    }
}
