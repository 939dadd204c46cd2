using System;
using System.Collections.Generic;
using UnityEngine;
using NavMeshPlus.Plugin;
using BaseTable;

namespace Simulator
{
    /// <summary>
    /// The unit's start (Create, after the room has built it and given it its viewer) and its
    /// fixed-frame step (Update): build-up, status timers, buffs, movement, the attack swing and the
    /// moves, hits and path requests that the AI orders.
    /// </summary>
    public partial class BattleUnit
    {
        WarpPortal usedPortal;

        /// <summary>
        /// Sets the unit up from its table rows, in this order: nav agent, stats, upgrades,
        /// weather, skills, facing, the settings of its unit type (its AI comes once the room
        /// and its player have it: SimBattleRoom.AddUnit).
        /// </summary>
        public void Create()
        {
            elapsedTime = battleRoom.ElapsedTime;
            bulletMgr = battleRoom.bulletMgr;
            NavAgentSetting();
            agent.elapsedTime = elapsedTime;
            UnitStatusDataSetting();
            UpgradeStateSetting();
            WeatherStateSetting();
            MagicStateSetting();

            simViewer.Create(this);
            battleRoom.simBattleViewer.SetEvent_BuildStart(uid, kind);

            AngleStateSetting();
            CreateGeneralSetting();
            CreateSoldierSetting();
            CreateMechanicSetting();
            CreateBuildingSetting();
            CreateDecorationSetting();
            CreateRoadSetting();
            CreateQuestSetting();
            CreateExtensionSetting();

            AddFogSight((int)CenterPos.x, (int)CenterPos.z, (int)sight, teamID);
            simViewer.SetPosition(CenterPos, GetSteeringPosition());
            createFinish = true;
        }

        /// <summary>
        /// One fixed frame of the unit.
        /// </summary>
        public void Update(float deltaTime)
        {
            logicDeltaTime = deltaTime;
            elapsedTime = battleRoom.ElapsedTime;

            if (Dead || stopUpdate)
                return;

            if (State == eState.Buildup)
            {
                UpdateBuildUp(deltaTime);
                return;
            }

            CheckTimeValue();
            buffs.Update(elapsedTime);
            if (Dead)
                return;

            if (agent != null)
                agent.FixedUpdate(deltaTime);

            AttackProcess();
            CheckAttackTarget();

            UpdateHeal();
            // A unit with a skill tells each frame whether its first skill is ready.
            if (magics != null && magics.Count > 0 && magics[0] != null)
                simViewer.SetEventUnitSkillEnableCheck(uid, kind, State, magics[0].GetMagicCoolTime() <= 0f);
            UpdateAlert();
            UpdateTimeStat();
            MakeUnit_Ai_Execute();

            UpdateRtsOverLap();
            UpdateSoldierOverLap();
            UpdateMechanicOverLap();
            UpdateAirUnitOverLap();
            CheckOntheWallFloor();

            if (State == eState.Move)
                lastMoveTime = elapsedTime;

            simViewer.SetPosition(CenterPos, GetSteeringPosition());
        }

        /// <summary>
        /// A building under construction counts its make time down; a mechanic being set up its
        /// build-up time. Either becomes ready at zero.
        /// </summary>
        void UpdateBuildUp(float deltaTime)
        {
            if (unitType == GameDef.eUnitType.Building)
            {
                if (makeTime > 0f)
                {
                    makeTime -= deltaTime;
                    Show_PVP_BuildingGuage(true, completeTime, makeTime);
                    if (makeTime <= 0f)
                    {
                        makeTime = -1f;
                        HP = MaxHP;
                        SetBuildState(false);
                        simViewer.SetEventBuildComplete(uid, kind);
                    }
                }
                return;
            }

            buildup_time -= deltaTime;
            if (buildup_time > 0f)
                return;

            State = eState.Idle;
            simViewer.BuildUp(false);
            CreateAI();
        }

        /// <summary>
        /// Shortens a construction by the given seconds.
        /// </summary>
        public void BuildBuildingProgress(float seconds)
        {
            if (State == eState.Buildup && makeTime > 0f)
                makeTime = Math.Max(0.001f, makeTime - seconds);
        }

        #region attack
        /// <summary>
        /// Whether the unit can hit the target from where it stands now.
        /// </summary>
        public eCanAttackResult CanAttack(BattleUnit _target)
        {
            if (NonAttack || attacklimit == 0 || GameDef.IsTargetDead(_target))
                return eCanAttackResult.FAIL;

            if (battleRoom.BattleType == SimBattleRoom.eBattleType.RTS && isTargetInFog(_target))
                return eCanAttackResult.FAIL_FOG;

            if (!CanAttackMoveType(_target))
                return eCanAttackResult.FAIL;

            float dist;
            int range = CheckDistanceRange(_target, AttackRange, AttackRangeMin, out dist);
            if (range > 0)
                return eCanAttackResult.FAIL_Range;
            if (range < 0)
                return eCanAttackResult.FAIL_SHORTRANGE;

            return eCanAttackResult.SUCCESS;
        }

        /// <summary>
        /// 0 when the gap between the two footprints lies within [rangeMin, range], 1 when it is
        /// beyond range, -1 when it is inside the minimum range.
        /// </summary>
        public int CheckDistanceRange(BattleUnit _target, float range, float rangeMin, out float dist)
        {
            dist = GetRectSideDistance(CenterPos, sizeX, sizeY, _target.CenterPos, _target.sizeX, _target.sizeY);
            if (SyncData.IsT1OverT2(dist, range))
                return 1;
            if (rangeMin > 0f && SyncData.IsT1OverT2(rangeMin, dist))
                return -1;
            return 0;
        }

        /// <summary>
        /// The gap between two footprints (width by height, centred on the given points) on the
        /// ground; 0 when they touch or overlap.
        /// </summary>
        public float GetRectSideDistance(Vector3 center1, float width1, float height1, Vector3 center2, float width2, float height2)
        {
            float dx = Math.Max(0f, Math.Abs(center1.x - center2.x) - (width1 + width2) * 0.5f);
            float dz = Math.Max(0f, Math.Abs(center1.z - center2.z) - (height1 + height2) * 0.5f);
            return SyncData.Round3(Math.Sqrt(dx * dx + dz * dz));
        }

        bool isTargetInFog(BattleUnit _target)
        {
            return battleRoom.IsPosFog(_target.CenterPos, teamID);
        }

        /// <summary>
        /// Starts a swing at the target: the hit lands at the key time of the attack, and the next
        /// swing may start once the attack speed has passed.
        /// </summary>
        public void Attack()
        {
            if (Dead || NonAttack || GameDef.IsTargetDead(Target))
                return;

            Stop();
            State = eState.Attack;
            lastAttackTime = elapsedTime;
            attackProcessTarget = Target;
            attackProcessTargetPos = Target.CenterPos;

            float keyTime = Info.attack_KeyTime > 0f ? Info.attack_KeyTime : attackAniTime;
            attackKeyTime = SyncData.Round3((double)elapsedTime + keyTime);
            attackEndTime = SyncData.Round3((double)elapsedTime + AttackSpeed);

            if (attacklimit > 0)
                attacklimit--;

            simViewer.Attack(Target.ID, true);
        }

        /// <summary>
        /// Lands the swing once its key time has come: the AI's attack action (a bullet or a
        /// melee hit), or a plain hit.
        /// </summary>
        void AttackProcess()
        {
            if (State != eState.Attack || attackKeyTime < 0f)
                return;
            if (SyncData.IsT1OverT2(attackKeyTime, elapsedTime))
                return;

            attackKeyTime = -1f;
            BattleUnit _target = attackProcessTarget;
            attackProcessTarget = null;
            State = eState.Idle;

            if (attacklimit >= 0)
                simViewer.ShowAttackLimit(attacklimit);

            if (GameDef.IsTargetDead(_target))
                return;

            if (AttackAction != null)
                AttackAction(_target);
            else
                Hit(false, _target);
        }

        public void Hit(bool killInstantly, BattleUnit _target)
        {
            Hit(killInstantly, AttackPower, _target);
        }

        /// <summary>
        /// Damage = attack power x the damage weight of this kind against the target's (table,
        /// then any weight a buff added) - the target's defence, at most the target's hit points.
        /// </summary>
        public void Hit(bool killInstantly, int attackPower, BattleUnit _target)
        {
            if (GameDef.IsTargetDead(_target))
                return;

            float weight = NrTSingleton<TableDamageWeight>.Instance.GetDamageWeight(kind, _target.Kind, battleRoom.Type);
            if (weight <= 0f)
                weight = 1f;
            float buffWeight;
            if (dicAttackWeight.TryGetValue(_target.Kind, out buffWeight))
                weight *= buffWeight;

            int damage = (int)SyncData.Round3((double)attackPower * weight) - _target.acstat.DefensePower;
            if (killInstantly || damage > _target.HP)
                damage = _target.HP;

            targetAggroUnit = _target;
            _target.OnDamaged(this, damage, true);

            float distance = 0f;
            float speed = 0f;
            if (NrTSingleton<TableKnockbackSpeed>.Instance.Get(kind, ref distance, ref speed)
                && _target.UnitType != GameDef.eUnitType.General && GameDef.IsTargetLive(_target))
            {
                _target.Knockback(CenterPos, distance, speed);
            }

            if (GameDef.IsTargetDead(_target) && Target == _target)
                Target = null;
        }

        /// <summary>
        /// Hits every live, visible enemy within the attack area around pos.
        /// </summary>
        public void SplashHit(Vector3 pos)
        {
            List<BattleUnit> around = battleRoom.GetUnitInDivideDist(pos, Info.AttackArea);
            for (int i = 0; i < around.Count; i++)
            {
                BattleUnit e = around[i];
                if (e.teamID == teamID || GameDef.IsTargetDead(e) || e.IsHide() || GameDef.IsNonHitUnit(e.Kind))
                    continue;
                if (NkUtil.Distance2DFromVec3(pos, e.CenterPos) <= Info.AttackArea)
                    Hit(false, e);
            }
        }

        /// <summary>
        /// Shields take the damage first, each up to what it has left; a spent shield is removed.
        /// </summary>
        void ReduceDamageByShield(ref int damage)
        {
            for (int i = 0; i < buffShield.Count && damage > 0; )
            {
                BuffOption shield = buffShield[i];
                int absorb = (int)Math.Min(shield.value, damage);
                shield.value -= absorb;
                damage -= absorb;
                if (shield.value <= 0f)
                    buffs.RemoveBuff(shield);
                else
                    i++;
            }
        }

        /// <summary>
        /// In RTS battles the player whose palace falls is out of the battle.
        /// </summary>
        void CheckPvPGameEnd(BattlePlayer attackPlayer)
        {
            if (battleRoom.BattleType != SimBattleRoom.eBattleType.RTS || HP > 0)
                return;
            if (kind == GameDef.KIND_PALACE && curPlayer.playerPalace == this && !curPlayer.GameOver)
                battleRoom.PlayerDefeat(uid);
        }
        #endregion

        #region move
        public int MoveTo(Vector3 pos)
        {
            return MoveTo(pos, false);
        }

        /// <summary>
        /// Sends the agent along a path to pos; returns the id of the first obstacle on the path
        /// (GameDef.DONTFINDPATH when the unit cannot move).
        /// </summary>
        public int MoveTo(Vector3 pos, bool isOrder)
        {
            if (Dead || NonMove || agent == null || MoveSpeed <= 0f)
                return GameDef.DONTFINDPATH;

            movePoint = pos;
            lastMoveTime = elapsedTime;
            if (isOrder)
                lastTargetingPosition = pos;
            return agent.State_Move(pos);
        }

        public void RequestPathFind(Vector3 pos)
        {
            RequestPathFind(pos, false);
        }

        /// <summary>
        /// Asks for a path to pos; the nav service answers in its turn (CallBackPathFind), so many
        /// units asking in one frame are served in order.
        /// </summary>
        public void RequestPathFind(Vector3 pos, bool useRoadPoint)
        {
            if (Dead || NonMove || agent == null)
                return;
            requestPos = pos;
            requestRoadPoint = useRoadPoint;
            movePoint = pos;
            agent.RequestPathFind();
        }

        /// <summary>
        /// The nav service's turn for this unit: moves to the requested place, by the road points
        /// first when they were asked for and the map has them.
        /// </summary>
        int CallBackPathFind()
        {
            if (Dead || requestPos == Vector3.zero)
                return GameDef.DONTFINDPATH;

            Vector3 pos = requestPos;
            rpPath.Clear();
            if (requestRoadPoint && battleRoom.RPMain != null)
            {
                bool found;
                List<Vector3> path = battleRoom.RPMain.SearchPath(Pos, pos, false, 1, -1, out found);
                if (found && path.Count > 1)
                {
                    for (int i = path.Count - 1; i > 0; i--)
                        rpPath.Push(path[i]);
                    pos = path[0];
                }
            }
            requestPos = Vector3.zero;
            return MoveTo(pos, false);
        }

        void RemoveRPSetting()
        {
            rpPath.Clear();
            requestRoadPoint = false;
            requestPos = Vector3.zero;
        }

        public void MoveStraight(Vector3 pos)
        {
            if (Dead || agent == null)
                return;
            movePoint = pos;
            agent.State_Straight(pos);
        }

        public void MoveStraightIgnore(Vector3 pos)
        {
            if (Dead || agent == null)
                return;
            movePoint = pos;
            agent.State_StraightIgnoreUnit(pos);
        }

        /// <summary>
        /// The nearest floor point within dist of the unit on a wall floor (where an archer
        /// climbs); x is 0 when there is none.
        /// </summary>
        Vector3 FindToFloor(float dist)
        {
            MapCell cell = battleRoom.CellManager.FindNearestCell(CenterPos, MapCell.eCELLATB.CELLATB_WALLFLOOR, (int)Math.Ceiling(dist));
            if (cell == null)
                return Vector3.zero;
            return new Vector3(cell.X + 0.5f, 0f, cell.Y + 0.5f);
        }

        /// <summary>
        /// The wall nearest pos: dst on the wall floor, goal the place just outside it where a
        /// lift or siege tower docks.
        /// </summary>
        public bool MoveToWallSide_New(Vector3 pos, out Vector3 goal, out Vector3 dst)
        {
            goal = Vector3.zero;
            dst = Vector3.zero;
            if (Dead)
                return false;

            MapCell cell = battleRoom.CellManager.FindNearestCell(pos, MapCell.eCELLATB.CELLATB_WALLFLOOR, 30);
            if (cell == null)
                return false;

            dst = new Vector3(cell.X + 0.5f, 0f, cell.Y + 0.5f);
            Vector3 away = pos - dst;
            away.y = 0f;
            if (away == Vector3.zero)
                away = Vector3.forward;
            goal = dst + away.normalized * (Info.Size * 0.5f + 1f);
            SyncData.Round3(ref goal);
            return MoveTo(goal, true) != GameDef.DONTFINDPATH;
        }

        /// <summary>
        /// A soldier that rides lifts joins the least busy lift of its team within 5.5 and walks
        /// to it.
        /// </summary>
        public void RideTheLift()
        {
            if (unitInfo.JoinSoldierMover == 0)
                return;

            BattleTeam team = battleRoom.GetTeam(teamID);
            if (team == null)
                return;

            WarpPortal best = null;
            int minWait = int.MaxValue;
            float minDist = float.MaxValue;
            for (int i = 0; i < team.portalList.Count; i++)
            {
                WarpPortal portal = team.portalList[i];
                float dist = NkUtil.Distance2DFromVec3(CenterPos, portal.Src);
                if (dist >= 5.5f)
                    continue;
                if (portal.waitUnitNum < minWait || (portal.waitUnitNum == minWait && dist < minDist))
                {
                    minWait = portal.waitUnitNum;
                    minDist = dist;
                    best = portal;
                }
            }
            if (best == null)
                return;

            rideLift = best;
            rideLift.waitUnitNum++;
            Target = null;
            MoveTo(best.Src, true);
        }

        /// <summary>
        /// While the unit waits for a lift: walks to it, and when it is there and the lift is free,
        /// is carried onto the wall. True while the lift keeps the unit busy.
        /// </summary>
        public bool MoveToPortal()
        {
            if (unitInfo.JoinSoldierMover == 0 || usedPortal != null)
                return false;

            if (rideLift == null || GameDef.IsTargetDead(rideLift.unit))
            {
                rideLift = null;
                return false;
            }

            if (NkUtil.Distance2DFromVec3(CenterPos, rideLift.Src) > 3.0f)
                return true;

            if (SyncData.IsT1OverT2(rideLift.nextUseTime, elapsedTime))
                return true;

            Stop();
            Warp(rideLift.Dst);
            rideLift.waitUnitNum--;
            rideLift.SetNextUseTime(elapsedTime + rideLift.delay);
            usedPortal = rideLift;
            rideLift = null;
            Target = null;
            return true;
        }
        #endregion

        /// <summary>
        /// Takes the unit off the battle without a death (a worker home, a scout done): no kill,
        /// no loot, no break point.
        /// </summary>
        public void RemoveUnit()
        {
            if (Dead)
                return;
            ReleaseProcess();
            if (unitType == GameDef.eUnitType.Building || unitType == GameDef.eUnitType.Decoration)
                EnableObstacle(false);
            curPlayer.RemoveUnit(this);
            simViewer.RemoveUnit();
        }

        /// <summary>
        /// The building becomes the given kind (an upgrade), keeping its level and place.
        /// </summary>
        public void ChangeBuilding(int changeKind)
        {
            NrUnitInfo info = NrTSingleton<TableUnitInfo>.Instance.Get(changeKind, acstat.Level, battleRoom.Type);
            if (info == null)
                return;
            kind = changeKind;
            unitInfo = info;
            buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(changeKind, acstat.Level, battleRoom.Type);
            UnitStatusDataSetting();
            simViewer.Create(this);
        }
    }
}
