/*
 * Works out where a battle unit should stand to attack, whether a straight move or shot is
 * blocked, and handles warping, vehicle boarding, construction state, alerts, target search and
 * capturable buff objects. attackPoint is the entry point for positioning. It first tries a
 * castle-entry cell for siege attackers, then uses either SurroundPosition, which hands out
 * angular slots around the target, or MinRangePosition for RTS units with a minimum range.
 * SurroundPosition and decreaseTargetRound share per-target slot counters and versusUnitAggro,
 * with beforeTarget and beforeMinIndex remembering the slot this unit holds so it is released
 * before a new one is claimed. The warp and vehicle methods drop targets and stop movement so the
 * unit starts clean after being moved.
 */
using System.Collections.Generic;
using UnityEngine;
using BaseTable;
using Vector3 = UnityEngine.Vector3;

namespace Simulator
{
    public partial class BattleUnit
    {
        #region IsIntersection
        /// <summary>
        /// Tests whether segment AP1-AP2 and segment BP1-BP2 cross by solving both parametric line
        /// equations: r is the position along A and s the position along B, each in 0..1 when the
        /// crossing lies on the segment, endpoints included. Example: A from (0,0) to (2,2) and B
        /// from (0,2) to (2,0) give c = -8, n = -4 and m = -4, so r = s = 0.5 and the result is
        /// true.
        /// </summary>
        public bool IsIntersection(Vector2 AP1, Vector2 AP2, Vector2 BP1, Vector2 BP2)
        {
            double c = (BP2.y - BP1.y) * (AP2.x - AP1.x) - (BP2.x - BP1.x) * (AP2.y - AP1.y);

            // c is the cross product of the two directions, and zero means the segments are
            // parallel or collinear. Those cases are reported as not crossing, which also keeps
            // the divisions below from dividing by zero.
            if (c == 0)
            {
                return false;
            }

            double n = (BP2.x - BP1.x) * (AP1.y - BP1.y) - (BP2.y - BP1.y) * (AP1.x - BP1.x);
            double m = (AP2.x - AP1.x) * (AP1.y - BP1.y) - (AP2.y - AP1.y) * (AP1.x - BP1.x);


            double r = n / c;
            double s = m / c;
            if ((r < 0) || (r > 1) || (s < 0) || (s > 1))
            {
                return false;
            }

            // n and m both zero means r = s = 0, so the only contact is AP1 lying on BP1; a shared
            // start point is not counted as a crossing.
            if ((n == 0) && (m == 0))
            {
                return false;
            }

            return true;
        }
        #endregion IsIntersection

        #region attackCalc
        /// <summary>
        /// Chooses the world point this unit moves to in order to attack _target. Battle types
        /// other than SIEGE and RTS fall through with the target's centre.
        /// </summary>
        private Vector3 attackPoint(BattleUnit _target)
        {
            Vector3 resultPos = _target.CenterPos;

            // 차량이 성으로 들어가야 할때 들어갈 위치를 지정합니다. 
            if (attackInToOutCastle(_target, ref resultPos))
            {
                // Units with uid above 1 push the chosen point into the debug buffer; this does
                // not change the returned position.
                if (this.uid > 1)
                {
                    debugCheck(resultPos);
                }

                return resultPos;
            }

            if (battleRoom.BattleType == SimBattleRoom.eBattleType.SIEGE)
            {
                // Siege attackers are spread around the target on square-mapped slot directions,
                // with no extra radius and no extra cell test.
                resultPos = SurroundPosition(_target, 0f, RotateSquareVec, null);
            }
            else if (battleRoom.BattleType == SimBattleRoom.eBattleType.RTS)
            {
                // Units with a minimum range that can move stand off at that range plus the
                // target's Bound plus one. For example, AttackRangeMin 3 and Bound 2 give a point
                // 6 units from the target. Other units close in on the centre.
                if (AttackRangeMin > 0.0f && MoveSpeed > 0.0f)
                {
                    resultPos = MinRangePosition(AttackRangeMin + _target.Bound + 1, CenterPos, _target.CenterPos);
                }
                else
                {
                    resultPos = _target.CenterPos;
                }
            }

            if (this.uid > 1)
            {
                debugCheck(resultPos);
            }

            return resultPos;
        }

        /// <summary>
        /// Writes a cell within reach of the target into answerPos and returns true only for a
        /// siege attacker that is not on the defending team, attacks at range, has a nonzero
        /// JoinSoldierMover, and whose target sits on a cell with no user info flags. Every other
        /// case returns false and leaves answerPos untouched, so attackPoint falls back to its
        /// usual choice.
        /// </summary>
        private bool attackInToOutCastle(BattleUnit _target, ref Vector3 answerPos)
        {
            if (battleRoom.BattleType != SimBattleRoom.eBattleType.SIEGE)
                return false;

            NavMeshPlus.Plugin.GridCell c = battleRoom.NavService.GetCell(_target.Pos);

            BattleTeam team = battleRoom.GetTeam(this.teamID);
            if (team.Type == BattleTeam.eTeamType.Defense)
                return false;

            if (_target == null || c == null || c.GetUserInfoFlag() > 0)
                return false;

            if (AttackType == NrUnitInfo.eAttackType.Range)
            {
                if (this.Info.JoinSoldierMover == 0)
                    return false;

                NavMeshPlus.Plugin.Point p;
                // The target's grid coordinate seeds a search, ignoring walls, for the nearest ATB
                // point within CALLBACKPATHFIND_LEASTTOKEN that fits the agent size; p is reused
                // to receive the result.
                if (!battleRoom.NavService.GetGridCoord(_target.CenterPos, out p))
                    return false;

                if (!battleRoom.cellManager.GetCloseATBPoint(p, CALLBACKPATHFIND_LEASTTOKEN, agent.Size, out p, battleRoom.cellManager.closeFunc_Wall_Ignore))
                    return false;

                // The point is converted back to world space only after both grid lookups have
                // succeeded.
                answerPos = battleRoom.NavService.GetWorldPosition(p);
                
                return true;
            }

            return false;
        }
        /// <summary>
        /// Places the unit minRange away from the target, on the ground-plane line from the target
        /// toward this unit. If that cell is missing or weighted above 1, it probes other bearings
        /// at the same distance and keeps the first cell whose weight is exactly 1. If none
        /// qualifies, the unit's own position is returned.
        /// </summary>
        private Vector3 MinRangePosition(float minRange, Vector3 _myPos, Vector3 _targetPos)
        {
            Vector3 vectorToDefender = Vector3.Normalize(_myPos - _targetPos);
            vectorToDefender.y = 0.0f;
            Vector3 resultPos = vectorToDefender * minRange + _targetPos;

            NavMeshPlus.Plugin.GridCell cell = battleRoom.NavService.GetCell(resultPos);
            if (cell == null || cell.weight > 1)
            {
                resultPos = _myPos;

                int back = 5;
                float centerAngle = this.GetTargetAngle(_targetPos);
                // The loop tries offsets of +5, -5, +10, -10, +15, -15 degrees and so on from the
                // current bearing. The increment flips the sign, and after each negative try n is
                // pushed 5 further out, so the next flip lands on the next positive step. The loop
                // ends once a positive offset reaches ATTACK_ROUND_ANGLE.
                for (int n = back; n < ATTACK_ROUND_ANGLE; n *= -1)
                {
                    vectorToDefender = RotateCircleVec(centerAngle + n, 1f, 1f) * minRange + _targetPos;

                    cell = battleRoom.NavService.GetCell(vectorToDefender);
                    if (cell != null && cell.weight == 1)
                    {
                        resultPos = vectorToDefender;
                        break;
                    }

                    if (n < 0)
                        n -= back;
                }
            }

            return resultPos;
        }

        /// <summary>
        /// Releases the slot this unit claimed on its previous target in SurroundPosition. It picks
        /// the counter array by the same kind 1020, melee or ranged test, decrements beforeMinIndex
        /// without going below zero, and takes back the 4 aggro points added when the slot was
        /// claimed. Does nothing when no previous target is recorded.
        /// </summary>
        private void decreaseTargetRound()
        {
            if (beforeTarget != null)
            {
                if (kind == 1020)
                {
                    if (beforeTarget.targetMachanicRound[beforeMinIndex] > 0)
                        beforeTarget.targetMachanicRound[beforeMinIndex]--;
                }
                else if (AttackType == NrUnitInfo.eAttackType.Melee)
                {
                    if (beforeTarget.targetMeleeRound[beforeMinIndex] > 0)
                        beforeTarget.targetMeleeRound[beforeMinIndex]--;
                }
                else if (attackType == NrUnitInfo.eAttackType.Range)
                {
                    if (beforeTarget.targetRangeRound[beforeMinIndex] > 0)
                        beforeTarget.targetRangeRound[beforeMinIndex]--;
                }

                beforeTarget.versusUnitAggro -= 4;
            }
        }

        // 해당 타겟을 공격할 수 있는 공격범위를 구합니다. ( 원거리기준 어느방향에서 공격할 것인가 )
        private Vector3 SurroundPosition(BattleUnit _target, float radious, calcAnglePosition calfFunc, surroundFunctor checkFunc)
        {
            // 타겟이 더이상 유효하지 않으면 제자리 
            if (GameDef.IsTargetDead(_target))
                return CenterPos;

            // Set only in siege battles. When this unit is inside the castle, candidate cells
            // outside it are skipped, so the unit picks a spot on its own side of the wall.
            bool fromOutCastle = false;

            NavMeshPlus.Plugin.GridCell c = battleRoom.NavService.GetCell(_target.CenterPos);
            // A missing cell, or flag 8 on the target's cell, returns the target centre without
            // touching any slot counter or aggro.
            if (c == null || c.GetFlagMask(8))
            {
                // 벽이 있는 위치에 타겟이 있다면 제자리 
                return _target.CenterPos;
            }

            // The old slot is released before a new one is claimed, so each unit holds at most one
            // slot at a time. Aggro is raised here and lowered again on failure or on the next
            // release.
            decreaseTargetRound();

            _target.versusUnitAggro += 4;

            if (battleRoom.BattleType == SimBattleRoom.eBattleType.SIEGE)
            {
                fromOutCastle = battleRoom.cellManager.IsUnitInCastle(this);
            }

            int stepAngle = 0;
            byte[] arrTargetRound;

            // Each attacker class uses its own counter array on the target and its own slot width:
            // kind 1020 uses 30 degree slots, melee 20 and everything else 15, so coarser slots
            // keep those attackers further apart.
            if (kind == 1020)
            {
                arrTargetRound = _target.targetMachanicRound;
                stepAngle = 30;
            }
            else if (AttackType == NrUnitInfo.eAttackType.Melee)
            {
                arrTargetRound = _target.targetMeleeRound;
                stepAngle = 20;
            }
            else
            {
                arrTargetRound = _target.targetRangeRound;
                stepAngle = 15;
            }

            float distanceToGeneral = 0f;
            bool tooCloseGeneral = false;

            float reverseAngle = GetTargetAngle(_target);
            // The starting slot is the one nearest the bearing toward the target. For example, a
            // bearing of 47 with 15 degree slots gives (47 + 7) / 15 = 3.6, which is truncated to
            // slot 3 (45 degrees).
            int nextIndex = (int)((reverseAngle + stepAngle / 2) / stepAngle);
            
            int minIndex = nextIndex;
            int arraySize = ATTACK_ROUND_ANGLE / stepAngle;
            int loop = ATTACK_ROUND_ANGLE / stepAngle;
            
            // minValue tracks the lowest occupancy seen so far; starting at 0xFF lets any slot
            // below 255 win.
            byte minValue = 0xFF;
            Vector3 resultPos = Vector3.zero, attackPos = Vector3.zero;

            List<BattleUnit> generalList = this.curPlayer.GetGeneralList();

            // The offset from the target centre reaches half the footprint plus radious, plus 0.1,
            // so the point lands just outside the target's edge. The x and z offsets scale
            // separately for non-square targets.
            double distX = (_target.sizeX + radious) / 2 + 0.1;
            double distY = (_target.sizeY + radious) / 2 + 0.1;

            for (int n = 0; n < loop; n++)
            {
                // Walks slots outward from the start in alternating order, giving offsets of 0,
                // +1, -1, +2, -2 and so on, because adding -n on even n and +n on odd n nets one
                // more step to each side. Indices are wrapped once into 0..arraySize-1.
                nextIndex += (n % 2 == 0) ? (n * -1) : n;

                if( nextIndex < 0 )
                    nextIndex = arraySize + nextIndex;
                else if( nextIndex >= arraySize )
                    nextIndex -= arraySize;

                // Only a slot strictly less used than the best so far is examined, so ties keep
                // the earlier slot, which is closer to the bearing.
                if (arrTargetRound[nextIndex] < minValue)
                {
                    // 해당주변에서 공격할 수 있는 위치인지
                    attackPos = calfFunc(nextIndex * stepAngle, 1f, 1f);
                    // Positions are rounded to three decimals through SyncData, so every
                    // simulation computes the same point.
                    attackPos.x = SyncData.Round3(_target.CenterPos.x + (distX * attackPos.x));
                    attackPos.z = SyncData.Round3(_target.CenterPos.z + (distY * attackPos.z));

                    // 해당 방위가 갈수있는 위치인가 
                    // 그리고 성벽 안에 있는 유닛은 타겟위치가 어디에있던 성안쪽을 지정해야 한다. 
                    NavMeshPlus.Plugin.GridCell attackCell = battleRoom.NavService.GetCell(attackPos);
                    if (attackCell == null)
                        continue;

                    if ( fromOutCastle && battleRoom.cellManager.IsCellInCastle(attackCell) == false)
                        continue;

                    // 해당위치에서 공격할 수 없으면.. 
                    if (CanAttackPos(_target, attackPos) == false)
                    {
                        // Marking a slot 123 makes it look heavily used, so later attackers of
                        // this target pass over it whenever a slot with a lower count passes the
                        // checks.
                        arrTargetRound[nextIndex] = 123; // 이 방향은 다른 유닛이 쓰지않도록 설정 
                        continue;
                    }

                    if (checkFunc != null && checkFunc(attackCell) == false)
                    {
                        arrTargetRound[nextIndex] = 123; // 이 방향은 다른 유닛이 쓰지않도록 설정 
                        continue;
                    }

                    // Soldiers reject spots too close to any of their own player's generals, using
                    // a 1.5 threshold on 2D distance, so generals keep room around them.
                    if (unitType == GameDef.eUnitType.Soldier)
                    {
                        tooCloseGeneral = false;
                        for (int i = 0; i < generalList.Count; i++)
                        {
                            distanceToGeneral = NkUtil.Distance2DFromVec3(generalList[i].CenterPos, attackPos);
                            if (SyncData.IsT1OverT2(1.5f, distanceToGeneral))
                            {
                                tooCloseGeneral = true;
                                break;
                            }
                        }
                        if (tooCloseGeneral)
                            continue;
                    }

                        minIndex = nextIndex;
                    minValue = arrTargetRound[nextIndex];
                    resultPos = attackPos;

                    // An empty slot cannot be beaten, so the search stops early.
                    if (minValue == 0)
                        break;
                }
            }

            // 공격포지션 지정 실패 ; 이경우에는 타겟의 반대 위치로 간다? 
            if (resultPos == Vector3.zero)
            {
                // When no slot qualifies, the unit aims at a point 0.1 from the target centre on
                // its own side. It also withdraws the aggro it just added and clears beforeTarget,
                // so the next call releases nothing.
                resultPos = (Vector3.Normalize(this.CenterPos - _target.CenterPos) / 10.0f) + _target.CenterPos;
                _target.versusUnitAggro -= 4;
                beforeTarget = null;
                return resultPos;
            }

            // Remembering the target and slot lets decreaseTargetRound undo exactly this claim
            // later; the increment records one more attacker in that direction.
            beforeMinIndex = minIndex;
            beforeTarget = _target;

            arrTargetRound[minIndex]++;

            return resultPos;
        }

        // 선형으로 계속 이동할 경우 유닛에 부딪히는가..?
        public bool CheckLineInWeight(Vector3 Pos1, Vector3 pos2)
        {
            // Returns true as soon as the straight ground path from Pos1 toward pos2 hits a
            // missing, weighted (above 1), non-navigable or wall-floor cell, or a cell holding an
            // agent from another team. A general is also stopped by any allied agent with Size
            // above 1. The unit's own agent is ignored.
            MapCell cell;

            Vector3 lastPosition = Pos1;

            float length = NkUtil.Distance2DFromVec3(Pos1, pos2);
            Vector3 maxVector;

            maxVector = pos2 - Pos1;
            maxVector.y = 0.0f;

            maxVector = Vector3.Normalize(maxVector);
            maxVector *= 0.4f;
            // Samples every 0.4 units, starting one step past Pos1 and continuing while the
            // remaining length is not negative, so the last sample may lie up to 0.4 past pos2. A
            // length of 1.0 samples at 0.4, 0.8 and 1.2. Equal points normalise to a zero step, so
            // only Pos1's cell is checked.
            while (length >= 0.0f)
            {
                length -= 0.4f;
                lastPosition += maxVector;
                cell = battleRoom.CellManager.GetCell(lastPosition.x, lastPosition.z);
                if (cell == null || cell.gridCell == null || cell.gridCell.weight > 1 || !cell.gridCell.isNavigable || cell.IsATB(MapCell.eCELLATB.CELLATB_WALLFLOOR))
                {
                    return true;
                }
                else
                {
                    for (int n = 0; n < cell.gridCell.cellAgentList.Count; n++)
                    {
                        if (cell.gridCell.cellAgentList[n].Id == this.ID)
                            continue;

                        if (cell.gridCell.cellAgentList[n].TeamId != teamID)
                        {
                            return true;
                        }
                        else if (UnitType == GameDef.eUnitType.General)
                        {
                            // 내가 장군인 경우 10x10유닛의 출입을 막는다.
                            if (cell.gridCell.cellAgentList[n].Size > 1)
                                return true;
                        }
                    }
                }
            }
            return false;
        }

        // 벽을 침범하는가...
        public bool CheckLineInWall(Vector3 Pos1, Vector3 pos2)
        {
            // Returns true when the line from Pos1 to pos2 passes over something higher than
            // Pos1.y + 1.5, or over a live kind 17 building, and then comes back down below that
            // height, or when a sample leaves the map. A line that rises onto high ground and
            // stays there returns false.
            MapCell cell;
            Vector3 lastPosition, maxVector;
            BattleUnit targetBuilding;

            bool startHighWall = false;
            bool heightLimitBuilding = false;

            lastPosition = Pos1;
            float length = NkUtil.Distance2DFromVec3(Pos1, pos2);
            maxVector = pos2 - Pos1;
            maxVector.y = 0.0f;

            maxVector = Vector3.Normalize(maxVector);
            maxVector *= 0.9f;

            // The start is advanced one 0.9 step before the loop and again inside it, so the first
            // sample is 1.8 from Pos1. With a length of 3.0 the samples fall at 1.8, 2.7 and 3.6.
            lastPosition += maxVector;
            float lineHeight = Pos1.y + 1.5f;
            while (length > 0.9f)
            {
                length -= 0.9f;
                lastPosition += maxVector;

                cell = battleRoom.CellManager.GetCell(lastPosition.x, lastPosition.z);
                if (cell == null || cell.gridCell == null)
                {
                    // 100500 is a sentinel above the 100000 threshold tested at the end; it marks
                    // the line as blocked and ends the walk.
                    length = 100500f;
                    break;
                }

                targetBuilding = battleRoom.GetBuildingPos(cell.X, cell.Y);
                heightLimitBuilding = (targetBuilding != null) && (targetBuilding.Kind == 17) && (!targetBuilding.Dead);

                if (cell.gridCell.height > lineHeight || heightLimitBuilding)
                {
                    startHighWall = true;
                }
                else if (startHighWall == true && cell.gridCell.height < lineHeight)
                {
                    length = 100500f;
                    break;
                }
            }

            // The destination cell is also checked, so a high stretch followed by a low target
            // cell counts as crossing a wall even when no sampled point dropped.
            cell = battleRoom.CellManager.GetCell(pos2.x, pos2.z);
            if (startHighWall && cell.gridCell != null && cell.gridCell.height < lineHeight)
                length = 100500f;

            if (length > 100000f)
                return true;

            return false;
        }
        #endregion attackCalc

        #region RTS battleUnit method

        // 사다리에 걸려있으면 더 올라갈 수 있는 사다리일 경우 계속 올라 간다. 
        private void ClimbCatleStair()
        {
            // Handles ladder climbing for living siege units of climb-capable kinds. When not
            // climbing, and the agent's cell differs from its steering target's cell while both
            // carry flag 128, it records the start cell, suppresses attacks and switches the agent
            // to climbing toward the next cell. While climbing, leaving the recorded cell ends the
            // climb and allows attacks again.
            if (GameDef.IsTargetDead(this))
                return;

            if (battleRoom.BattleType != SimBattleRoom.eBattleType.SIEGE)
                return;

            if (GameDef.IsCanClimbStair(kind) == false)
                return;

            Vector3 steeringTargetPos = agent.steeringTarget;
            NavMeshPlus.Plugin.GridCell cell = agent.Cell;
            NavMeshPlus.Plugin.GridCell steerCell = battleRoom.NavService.GetCell(steeringTargetPos);

            if (climbCheck == false)
            {
                if (cell != null && steerCell != null)
                {
                    if (cell != steerCell)
                    {
                        if (cell.GetFlagMask(128) &&
                            steerCell.GetFlagMask(128))
                        {
                            climbCheck = true;
                            climbCell = cell;
                            this.ForceNonAttack = true;

                            agent.State_ClimbStair(battleRoom.NavService.GetWorldPosition(steerCell.coord));
                        }
                    }
                }
            }
            else
            {
                if( cell != null )
                {
                    if( cell.coord != climbCell.coord )
                    {
                        climbCheck = false;
                        climbCell = null;
                        this.ForceNonAttack = false;
                    }
                }
            }
        }

        public void ShowUnitDrop(long uid)
        {
            simViewer.ShowDropUnit(CenterPos, kind, uid);
        }

        public void SetCatapultAngle(Vector3 pos)
        {
            simViewer.SetCatapultAngle(pos);
        }
        /// <summary>
        /// The effect is tagged with this unit's id; ShowTargetMagic and ShowTargetLookEffect
        /// instead take a caller-supplied id, which shadows the field.
        /// </summary>
        public void ShowMagic(string prefName, Vector3 position, float scale, float time)
        {
            simViewer.ShowEffect(prefName, position, scale, time, id);
        }

        public void ShowEndPlayEffect(string prefName, Vector3 position, float scale, float time, float endTime)
        {
            simViewer.ShowEffectEndTime(prefName, position, scale, time, endTime, id);
        }

        public void ShowTargetMagic(string prefName, Vector3 position, float scale, float time, short id)
        {
            simViewer.ShowEffect(prefName, position, scale, time, id);
        }

        public void ShowEffectLook(string prefName, Vector3 posOwner, Vector3 posTarget, float scale, float time)
        {
            simViewer.ShowEffectLook(prefName, posOwner, posTarget, scale, time, id);
        }

        public void ShowTargetLookEffect(string prefName, Vector3 posOwner, Vector3 posTarget, float scale, float time, short id)
        {
            simViewer.ShowEffectLook(prefName, posOwner, posTarget, scale, time, id);
        }

        public void Show(bool isshow)
        {
            simViewer.Show(isshow);
        }

        /// <summary>
        /// Stores a debug point, lifted to height 100, together with its colour in the debugVec and
        /// debugCol buffers at index debugSize.
        /// </summary>
        void debugPush(Vector3 line, Color color)
        {
            line.y = 100.0f;
            debugVec[debugSize] = line;
            debugCol[debugSize] = color;
            debugSize = (debugSize + 1) % 1;
        }

        void debugTest()
        {
        }

        void debugCheck(Vector3 position)
        {
            this.debugPush(position, Color.blue);
        }

        #endregion RTS battleUnit method

        public void BuildDropEnd(Vector3 position)
        {
            simViewer.BuildDropEnd(UID, position);
        }

        #region 적 건물이 어디서 공격하는지 확인하는 경보.

        /// <summary>
        /// Starts a timed alert that UpdateAlert clears once elapsedTime reaches alert_time. A call
        /// while an alert is showing neither restarts nor extends it. Example: at elapsedTime 10,
        /// Alert(2) keeps the alert up until the first UpdateAlert at 12 or later.
        /// </summary>
        public void Alert(float time)
        {
            if (alert)
                return;

            alert = true;
            alert_time = elapsedTime + time;

            simViewer.ShowAlert(true);
        }

        // 방어타워만 호출 되도록..?
        public void Alert()
        {
            // Fires at most once per unit, guarded by alert_worked. Only a finished unit whose
            // unitInfo.Type is 3 and that is a defense tower or a trap raises a one-second alert.
            // alert_worked is set only when an alert actually starts.
            if (IsBuild)
                return;

            bool alertNow = false;

            if (alert_worked)
                return;

            if (unitInfo.Type != 3)
                return;

            if ((GameDef.IsDefenseTower(kind) == true) || (isTrap == true))
                alertNow = true;

            if (!alertNow)
                return;

            if (alert)
                return;

            alert_worked = true;
            alert = true;
            alert_time = elapsedTime + 1.0f;

            simViewer.ShowAlert(true);
        }
        
        public void UpdateAlert()
        {
            // This is where alerts turn off, so a timed alert stays visible until this is called
            // at or after alert_time.
            if (alert == false)
                return;

            float elapsed = elapsedTime;
            if (elapsed >= alert_time)
            {
                simViewer.ShowAlert(false);
                alert = false;
                alert_time = 0.0f;
            }
        }

        #endregion 적 건물이 어디서 공격하는지 확인하는 경보.


        public void OnBulletRemoved(BattleBullet bullet)
        {
            // With no subscriber the notification is dropped.
            if (OnBulletRemoveCallBack != null)
                OnBulletRemoveCallBack(bullet);
        }

        /// <summary>
        /// Passing true puts the unit into construction: Buildup state, BUILDING status, sight cut
        /// to 1 and, for units with an attack angle, a range preview on the viewer. Passing false
        /// finishes construction through BuildComplete, restores sight from the unit table for this
        /// room's info type, gives traps the Trap subkind and fixes the turret facing. Both paths
        /// then update the viewer's build and upgrade display and play the same audio cue.
        /// </summary>
        public void SetBuildState(bool buildState) // 건축상태에서 준비상태로 바꿈
        {
            if (buildState)
            {
                State = eState.Buildup;
                buildstatus = (int)GameDef.eBUILD_STATUS.BUILDING;
                sight = 1.0f;

                // 포탑일 경우 범위 보여줌 
                if (Info.AttackAngle > 0f)
                {
                    simViewer.SetDummyRange(Info.AttackAngle, Info.AttackRangeMax, Info.AttackRangeMin);
                    simViewer.SetChangeRotate(true, true);
                }
            }
            else
            {
                State = eState.Idle;
                buildstatus = (int)GameDef.eBUILD_STATUS.BUILDED;
                BuildComplete();

                BaseTable.NrUnitInfoType nrUnitInfoType = NrTSingleton<TableUnitInfo>.Instance.GetInfoType(battleRoom.Type);
                this.sight = NrTSingleton<TableUnitInfo>.Instance.Get(this.kind, nrUnitInfoType).Sight;
                if (isTrap)
                    subkind = (int)UnitSubKindType.Trap;

                // 포탑일 경우 범위 보여줌 
                if (Info.AttackAngle > 0f)
                {
                    simViewer.SetChangeRotate(false);
                    simViewer.SetTowerAngle(angle);
                }
            }

            simViewer.SetBuildUp(buildState);
            simViewer.ShowUpgrade(buildState, false);
            simViewer.PlayAudio(false, "BUILDING/UI_SFX_BUILD_START", true);
        }
        public void SetRemoveState(bool bRemoveActive)
        {
            if (bRemoveActive)
            {
                // Removal writes the state field directly, while cancelling returns to Idle
                // through the State property.
                state = eState.Remove;
            }
            else
            {
                State = eState.Idle;
            }
        }
        public void SetRemoveCompleteFrame(int i32CompleteFrame)
        {
            m_i32RemoveCompleteFrame = i32CompleteFrame;
        }
        /// <summary>
        /// In RTS battles, kind 998 spawns two linked soldiers of kind 1023 at fixed offsets from
        /// createPos. Kind 0 spawns one of kind 1024 at Pos shifted by -0.5 on x and z, and adds
        /// that kind's table Space to the owner's Total_UnitSpace. All battle types then show a
        /// level-up effect for 5 seconds, scaled by the larger footprint side.
        /// </summary>
        public void BuildComplete()
        {
            if (battleRoom.BattleType == SimBattleRoom.eBattleType.RTS)
            {
                // 방어타워 제작확정시 총탄 넘겨주기 체크
                if (kind == 998)
                {
                    ISimUnitViewer viewer = battleRoom._UnitViewerCtor();
                    battleRoom.CreateLinkSoldier(this.uid, 1023, acstat.Level, createPos.x + 1.25f, createPos.z + 0.75f, this, null);
                    viewer = battleRoom._UnitViewerCtor();
                    battleRoom.CreateLinkSoldier(this.uid, 1023, acstat.Level, createPos.x + 0.6f, createPos.z + 1.25f, this, null);
                }
                if (kind == 0)
                {
                    ISimUnitViewer viewer_k = battleRoom._UnitViewerCtor();
                    battleRoom.CreateLinkSoldier(this.uid, 1024, acstat.Level, Pos.x - 0.5f, Pos.z - 0.5f, this, null);

                    BaseTable.NrUnitInfoType nrUnitInfoType_k = NrTSingleton<TableUnitInfo>.Instance.GetInfoType(battleRoom.Type);
                    BaseTable.NrUnitInfo info = NrTSingleton<TableUnitInfo>.Instance.Get(1024, nrUnitInfoType_k);
                    this.curPlayer.Total_UnitSpace += info.Space;
                }
                simViewer.PVP_BuidCompelte(UID);
            }
            float scale = sizeX > sizeY ? sizeX : sizeY;
            string effPrefabTest = "Prefabs/Effects/eff_levelup_building";
            simViewer.MakeInstantObject(effPrefabTest, CenterPos, scale, 5.0f);
            simViewer.PlayAudio(false, "BUILDING/UI_SFX_BUILD_COMPLETE", false);
        }
        /// <summary>
        /// Moves the agent to exactly warpPos with no cell search, syncs the viewer, drops both
        /// targets, requests a new target search, and stops movement and soldier calls.
        /// </summary>
        public void Warp(Vector3 warpPos)
        {
            agent.Warp(warpPos);
            simViewer.SetPosition(agent.Position, GetSteeringPosition());
            Target = null;
            SubTarget = null;
            searchTarget = true;
            ResetCallSoldier();
            Stop();
        }

        // 빈위치 찾아 워프, 실패시 return false, 여기서 type = 0 : weight != 0, type = 1 : isNavigable
        public bool Warp(Vector3 warpPos, string effectPref, float effectTime, int type)
        {
            // Units not yet placed, or already dead, refuse to warp and report failure.
            if (!createFinish || Dead)
            {
                return false;
            }

            NavMeshPlus.Plugin.Point WarpingPoint = new NavMeshPlus.Plugin.Point(-1, -1);
            Vector3 closePos;
            int worldSizeY = agent.navService.GetSize();


            // type 0 searches within 30 for a weighted cell, 1 within 30 for a navigable one, and
            // 2 within 50 for a navigable cell free of units. Any other value takes the grid cell
            // under warpPos as is.
            if (type == 0)
            {
                battleRoom.cellManager.GetCloseATBPoint(warpPos, 30, agent.Size, out WarpingPoint, battleRoom.cellManager.closeFunc_isWeight);
            }
            else if (type == 1)
            {
                battleRoom.cellManager.GetCloseATBPoint(warpPos, 30, agent.Size, out WarpingPoint, battleRoom.cellManager.closeFunc_isNavigable);
            }
            else if (type == 2)
            {
                // 게이트 워프는 수정 합니다. navigation 없는곳을 허용
                battleRoom.cellManager.GetCloseATBPoint(warpPos, 50, agent.Size, out WarpingPoint, battleRoom.cellManager.closeFunc_isNavigableNoUnit);
            }
            else
            {
                battleRoom.NavService.GetGridCoord(warpPos, out WarpingPoint);
            }

            // The search's own return value is not used; the point is accepted only if both
            // coordinates lie within 0..GetSize(), which treats the grid as square.
            if (WarpingPoint.x < 0 || WarpingPoint.y < 0 || WarpingPoint.x >= worldSizeY || WarpingPoint.y >= worldSizeY)
            {
                return false;
            }

            if (battleRoom.simulator.FrameHashLogger.active)
            {
                string logText = string.Format("[Warp] {0} unit:{1} {2}]", curPlayer.NickName, ID, Info.Name);
                battleRoom.simulator.FrameHashLogger.Log(battleRoom.SIMFRAME, battleRoom.ELAPSEDTIME, logText);
            }

            closePos = agent.navService.GetWorldPosition(WarpingPoint);
            agent.Warp(closePos);
            simViewer.SetPosition(agent.Position, GetSteeringPosition());
            Target = null;
            SubTarget = null;
            searchTarget = true;
            ResetCallSoldier();
            Stop();

            // Passing string.Empty suppresses the arrival effect, as GetOffVehicle does.
            if (effectPref != string.Empty)
            {
                simViewer.MakeInstantObject(effectPref, CenterPos, 1.0f, effectTime);
            }

            return true;
        }

        /// <summary>
        /// Undoes a pending boarding. This unit and each of its general soldiers are removed from
        /// the vehicle's reservation list, stopped, and allowed to attack again; only the soldiers
        /// are flagged to search for a new target.
        /// </summary>
        public void GetOnVehicleFail(BattleUnit _target)
        {
            Stop();
            ResetCallSoldier();
            this.ForceNonAttack = false;
            _target.vehicleReserve.Remove(this);
            if (this.generalSoldiers != null)
            {
                for (int n = 0; n < generalSoldiers.Count; n++)
                {
                    _target.vehicleReserve.Remove(generalSoldiers[n]);
                    generalSoldiers[n].Stop();
                    generalSoldiers[n].ResetCallSoldier();
                    generalSoldiers[n].ForceNonAttack = false;
                    generalSoldiers[n].searchTarget = true;
                }
            }
        }

        /// <summary>
        /// Takes the unit off the field into _target, returning at once if it is already aboard a
        /// vehicle. It clears the vehicle reservation and target, cancels magic, stops, halts
        /// updates and hides the view. Controllable units add one to the vehicle's ride count,
        /// which GetOffVehicle subtracts again.
        /// </summary>
        public void GetOnVehicle(BattleUnit _target)
        {
            if (isGetOnVehicle != null)
                return;

            if (battleRoom.simulator.FrameHashLogger.active)
            {
                string logText = string.Format("[GetOnVehicle] {0} unit:{1} {2}]", curPlayer.NickName, _target.ID, _target.Info.Name);
                battleRoom.simulator.FrameHashLogger.Log(battleRoom.SIMFRAME, battleRoom.ELAPSEDTIME, logText);
            }

            vehicleTarget = null;
            isGetOnVehicle = _target;
            isReservedVehicle = null;
            createFinish = false; // 전장에서 제거
            this.stopUpdate = true;
            Target = null;
            targetingPosition = Vector3.zero;
            GeneralUseMagicCancel(); // 사용중인 매직 취소
            ResetCallSoldier();
            Stop(); // 움직임 멈춤
            simViewer.SetActive(false);
            if (Info.canControl > 0)
                _target.vehicleRideCnt++;
        }

        /// <summary>
        /// Puts the unit back on the field near pos with a type 2 warp (a navigable, unit-free cell
        /// within 50); if no such cell is found, the unit dies instead. It also removes the unit
        /// from _target.vehicleRide and reverses GetOnVehicle's ride count change for controllable
        /// units.
        /// </summary>
        public void GetOffVehicle(BattleUnit _target, Vector3 pos)
        {
            if (battleRoom.simulator.FrameHashLogger.active)
            {
                string logText = string.Format("[GetOffVehicle] {0} unit:{1} {2}]", curPlayer.NickName, _target.ID, _target.Info.Name);
                battleRoom.simulator.FrameHashLogger.Log(battleRoom.SIMFRAME, battleRoom.ELAPSEDTIME, logText);
            }

            isGetOnVehicle = null; // 타겟 위치를 알고 있을때 알수 없는 상황에서 마우스로 타겟 지정해서 공격시 문제 발생 가능성, 만약 있다면 지웠다 다시 만들어지게 처리 해줘야함
            createFinish = true; // 전장에 다시 설치
            this.stopUpdate = false;
            _target.vehicleRide.Remove(this);

            if (!Warp(pos, string.Empty, 0.0f, 2))
            {
                Die();
            }
            
            lastTargetingPosition = Vector3.zero;

            simViewer.SetPositionForce(CenterPos);
            simViewer.SetActive(true);
            ResetCallSoldier();
            Stop(); // 움직임 멈춤

            if (Info.canControl > 0)
                _target.vehicleRideCnt--;
        }

        /// <summary>
        /// Rebuilds targetPath toward _targetPos. It uses RPMain's path search when one exists,
        /// ignoring its success flag; otherwise it uses the agent's path, whose stack is copied in
        /// pop order.
        /// </summary>
        public void GetTargetPath(Vector3 _targetPos)
        {
			targetPath.Clear();

            var _type = 1;

            if (battleRoom.RPMain != null)
            {
                bool bSucceded;

                targetPath.AddRange(battleRoom.RPMain.SearchPath(Pos, _targetPos, false, _type, -1, out bSucceded));
            }
            else
            {
                int closePointIndex;
                Stack<Vector3> targetPathTemp = agent.GetTargetPath(_targetPos, out closePointIndex);
                targetPath.AddRange(targetPathTemp.ToArray());
            }
        }

        /// <summary>
        /// Returns -1 outside RTS, or when targetPath has fewer than two points. Otherwise it paths
        /// to the start location of a randomly picked live enemy player (x,y mapped to x,z) and
        /// returns the bearing toward the second path point. With no live enemies the path is not
        /// rebuilt, so the angle comes from whatever targetPath already holds.
        /// </summary>
        public float AutoFindAngle()
        {
            float tempAngle = -1.0f;

            if (battleRoom.BattleType != SimBattleRoom.eBattleType.RTS)
                return tempAngle;

            List<Vector3> enemyPosList = new List<Vector3>();
            Dictionary<long, BattlePlayer> dicPlayer = battleRoom.GetPlayerDic();

            foreach (BattlePlayer player in dicPlayer.Values)
            {
                if (player.GameOver == false && player.teamID != teamID)
                {
                    Vector3 enemyPos = new Vector3(player.startLocation.x, 0, player.startLocation.y);
                    enemyPosList.Add(enemyPos);
                }
            }

            if (enemyPosList.Count > 0)
            {
                int index = battleRoom.simRandom.Range(0, enemyPosList.Count - 1);
                GetTargetPath(enemyPosList[index]);
            }

            if (targetPath != null && targetPath.Count > 1)
            {
                if (targetPath.Count > 1)
                {
                    tempAngle = GetTargetAngle(targetPath[1]);
                }
                else
                {
                    tempAngle = GetTargetAngle(targetPath[0]);
                }
            }

            return tempAngle;
        }

        /// <summary>
        /// Reports whether the segment touches an edge of this unit's footprint. The footprint is
        /// shifted by movePos on both x and z and shrunk by gap on every side: 0.5 when sizeX is
        /// above 2, 0.7 above 4. For sizeX 3 the x edges run from Pos.x+movePos+0.5 to
        /// Pos.x+movePos+2.5. A segment lying wholly inside touches no edge and returns false.
        /// </summary>
        public bool IsInLine(Vector2 startLinePos, Vector2 endLinePos, float movePos)
        {
            float gap = 0f;

            if (sizeX > 2.0f)
                gap = 0.5f;

            if( sizeX > 4.0f )
                gap = 0.7f;

            Vector2 pos1 = new Vector2(this.Pos.x + movePos + gap, this.Pos.z + movePos + gap);
            Vector2 pos2 = new Vector2(this.Pos.x + movePos + sizeX - gap, this.Pos.z + movePos + gap);
            Vector2 pos3 = new Vector2(this.Pos.x + movePos + gap, this.Pos.z + movePos + sizeY - gap);
            Vector2 pos4 = new Vector2(this.Pos.x + movePos + sizeX - gap, this.Pos.z + movePos + sizeY - gap);

            if (false == NkUtil.IsIntersection(pos1, pos2, startLinePos, endLinePos))
                if (false == NkUtil.IsIntersection(pos2, pos4, startLinePos, endLinePos))
                    if (false == NkUtil.IsIntersection(pos4, pos3, startLinePos, endLinePos))
                        if (false == NkUtil.IsIntersection(pos3, pos1, startLinePos, endLinePos))
                            return false;

            return true;
        }
        #region battle unit action2 only for XL
        /// <summary>
        /// Refreshes Target for normal attackers that are not blocked from attacking or casting. A
        /// live target is kept until the search timer lapses or searchTarget is set. Otherwise the
        /// room search runs; when it finds nothing, the method tries, in order, the aggro unit, the
        /// host's target and the sub-target, each needing a positive battle priority, and finally
        /// clears a dead target.
        /// </summary>
        public void BattleUnitFindEnemy(BattleUnit obj, bool findForce = false)
        {
            if (!isAttackTypeNormal)
                return;

            if (NonAttack || Casting)
                return;

            if ( SyncData.IsT1OverT2( elapsedTime, lastSearchTime ) )
            {
                searchTarget = true;
            }

            if (searchTarget == false && GameDef.IsTargetDead(Target) == false) // 타겟이 유효한 상황에서는 다시 타겟잡기 시도 안함 ..
                return;

            BattleUnit newTarget = battleRoom.FindEnemy(obj, findForce);

            if (newTarget == null)
            {
                if (GameDef.IsTargetLive(targetAggroUnit) && targetAggroUnit.invincible == false)
                {//타겟이 잡히면 감지 불가로 판단해도 그 뒤쪽의 타겟 공격 시도
                    int priority = NrTSingleton<TableBattlePriority>.Instance.GetPriority(this.Kind, targetAggroUnit.Kind, battleRoom.Type);
                    if (priority > 0)
                    {
                        Target = targetAggroUnit;
                    }
                }
                else if (GameDef.IsTargetLive(hostTarget) && GameDef.IsTargetLive(hostTarget.Target) && hostTarget.Target.invincible == false)
                {
                    int priority = NrTSingleton<TableBattlePriority>.Instance.GetPriority(this.Kind, hostTarget.Kind, battleRoom.Type);
                    if (priority > 0)
                    {
                        Target = hostTarget.Target;
                    }
                }
                // 대상을 찾지못했다면 서브타겟 (타겟이 가까우면 타겟, 멀다면 서브타겟을 공격하도록 )
                else if (GameDef.IsTargetLive(SubTarget) && SubTarget.invincible == false)
                {
                    // In RTS a sub-target hidden in fog is dropped; one on this unit's own team is
                    // kept but not attacked.
                    if (BattleRoom.BattleType == SimBattleRoom.eBattleType.RTS && isTargetInFog(SubTarget) == true) // 서브타겟이 안개안에 들어갔을경우 서브타겟도 없앤다.
                        SubTarget = null;
                    else if (SubTarget.teamID != this.teamID)
                    {
                        int priority = NrTSingleton<TableBattlePriority>.Instance.GetPriority(this.Kind, SubTarget.Kind, battleRoom.Type);
                        if (priority > 0)
                        {
                            Target = SubTarget;
                        }
                    }
                }
                else if (GameDef.IsTargetDead(Target))
                {
                    Target = null;
                }
            }
            else if (GameDef.IsTargetDead(Target) || newTarget != Target)
            {
                // The switch is skipped only when the current target is alive and the new find is
                // the live ObstacleTarget; otherwise the obstacle is cleared and the new target
                // taken.
                bool bObjStructure = true;

                if (GameDef.IsTargetLive(Target))
                {
                    if (GameDef.IsTargetLive(ObstacleTarget) && ObstacleTarget == newTarget) 
                    {//obj타겟이 존재하는 상태인데 타겟이 obj라면 타겟 변경을 하지 않는다.
                        bObjStructure = false;
                    }
                }
                
                if(bObjStructure )
                {
                    ObstacleTarget = null;
                    Target = newTarget;
                }
            }

            // An invincible target is never kept, whichever branch chose it.
            if (GameDef.IsTargetLive(Target) && Target.invincible == true)
                Target = null;

            if (GameDef.IsTargetLive(Target))
            { // 타겟을 찾았으면 1초후에 다시 찾기
                // A live target postpones the next forced search by one second. Without one, the
                // next call searches again because the live-target check above fails.
                lastSearchTime = elapsedTime + 1f;
                searchTarget = false;
            }

            if (battleRoom.simulator.FrameHashLogger.active)
            {
                if (newTarget != null)
                {
                    string logText = string.Format("[Find : {0} {1}.{2} > {3}.{4}]", CurPlayer.NickName, ID, Info.Name, newTarget.ID, newTarget.Info.Name);
                    battleRoom.simulator.FrameHashLogger.Log(battleRoom.SIMFRAME, battleRoom.ELAPSEDTIME, logText);
                }
                else
                {
                    string logText = string.Format("[Find : {0} {1}.{2} > null]", CurPlayer.NickName, ID, Info.Name);
                    battleRoom.simulator.FrameHashLogger.Log(battleRoom.SIMFRAME, battleRoom.ELAPSEDTIME, logText);
                }
            }
        }

        /// <summary>
        /// Only the first entry of magics is consulted; an empty list gives null.
        /// </summary>
        public BaseTable.NrMagicInfo GetUseMagicInfo() // 사용하는 매직 목록에서 첫번째것 반환
        {
            if (magics.Count > 0)
            {
                return magics[0].GetMagicInfo();
            }
            return null;
        }

        /// <summary>
        /// Linear search in which the first magic with a matching kind wins; returns null when none
        /// matches.
        /// </summary>
        public BattleMagicObj GetMagics(int magicKind)
        {
            for (int i = 0; i < magics.Count; i++) 
            {
                if (magics[i].magicKind == magicKind)
                    return magics[i];
            }
            return null;
        }
        #endregion battle unit action2 only for XL

        #region battle object action only for XL

        /// <summary>
        /// Runs at most every 0.5 seconds for units carrying a buff object. Once BuffObjectAction
        /// has scheduled removal, it only waits for that time and then removes the unit. Before
        /// that, a Touch object is captured by the first live general near the centre, other than
        /// this unit, whose footprint edge passes the 0.5 distance test against the object's edge.
        /// </summary>
        public void BuffObjectCheck()
        {
            if (buffObject == null)
                return;

            if (lastBuffObjectCheck > elapsedTime)
                return;

            lastBuffObjectCheck = elapsedTime + 0.5f;

            if (buffObjectRemoveTime > 0f)
            {
                if (buffObjectRemoveTime < elapsedTime)
                {
                    buffObjectRemoveTime = 0f;
                    buffObject = null;
                    RemoveUnit();
                }

                return;
            }

            bool captured = false;
            BattleUnit capturedUnit = null;

            if (buffObject.captureType == BaseTable.NrPvpBuffObject.eCapture.Touch)
            {
                List<BattleUnit> listGen = battleRoom.GetUnitInDivideDist(CenterPos, 2f);
                for (int n = 0; n < listGen.Count; n++)
                {
                    BattleUnit gen = listGen[n];
                    if (GameDef.IsTargetDead(gen))
                        continue;

                    if (gen.unitType != GameDef.eUnitType.General)
                        continue;

                    if (gen.uid == uid)
                        continue;

                    float distance = GetRectSideDistance(this.CenterPos, sizeX, sizeY, gen.CenterPos, gen.sizeX, gen.sizeY);
                    if (SyncData.IsT1OverT2(0.5f, distance))
                    {
                        captured = true;
                        capturedUnit = gen;
                        break;
                    }
                }
            }
            
            if (captured && GameDef.IsTargetLive(capturedUnit ))
            {
                BuffObjectAction(capturedUnit);
            }
        }

        /// <summary>
        /// Applies the buff once. It refuses when there is no object, the activator is dead,
        /// removal is already scheduled, or the object is limited to a team the activator is not
        /// on; a captureTeamID below 0 allows any team. The magic is fired as a bullet from the
        /// object's centre at the activator, or at its live host if it has one. The object then
        /// becomes invincible and untargetable until BuffObjectCheck removes it removeTime seconds
        /// later.
        /// </summary>
        public bool BuffObjectAction(BattleUnit activeUnit)
        {
            if (buffObject == null || GameDef.IsTargetDead(activeUnit))
                return false;

            if (buffObjectRemoveTime > 0f)
                return false;

            if (buffObject.captureTeamID >= 0 && buffObject.captureTeamID != activeUnit.teamID)
                return false;

            if (buffObject.notifyMessageKey >= 0)
                battleRoom.simBattleViewer.SetSystemNotifyMessage(buffObject.notifyMessageKey, string.Empty, string.Empty, activeUnit.uid);

            BaseTable.NrMagicInfo magicInfo = NrTSingleton<TableMagicInfo>.Instance.Get(buffObject.magicKind, battleRoom.Type);
            if (magicInfo == null)
            {
                MPLOG.LogServerError("[BuffObjectAction] buff object is NULL " + buffObject.magicKind);
            }

            // 상태이상 통합 소스에 다른 에러 체크가 있어서 일단 방어
            if (GameDef.IsTargetLive(activeUnit.hostTarget))
                activeUnit = activeUnit.hostTarget;

            BattleMagicAction act = new BattleMagicAction(activeUnit, buffObject.magicKind);
            this.bulletMgr.Create(new BattleBullet_Magic(activeUnit, this.CenterPos, buffObject.magicKind, act));
            battleRoom.simBattleViewer.MakeInstantObjectForEndPlay(magicInfo.MAGIC_EFFECT, this.CenterPos, magicInfo.TARGET_AREA * 2f, magicInfo.KEEPTIME, buffObject.removeTime, id);

            // A nonzero buffObjectRemoveTime is what blocks repeat activations here and switches
            // BuffObjectCheck into waiting for removal.
            buffObjectRemoveTime = elapsedTime + buffObject.removeTime;
            simViewer.DeActiveTarget(true);
            invincible = true;

            return true;
        }
        #endregion battle object action only for XL
    }
}
