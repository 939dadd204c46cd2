/*
 * Implements the default combat AI for a unit, run once per queue pass. Execute filters out units
 * that cannot act and throttles by interval. In order, it then finds an enemy, drops a target that
 * seems to be fleeing in RTS battles, orders movement toward the target or a commanded position,
 * and updates the viewer's target trailer in PVP rooms. The constructor also plugs an attack
 * callback into the unit: a single persistent bullet for kind 1000, a melee-or-ranged attack for
 * the rest.
 */
namespace Simulator
{
	using UnityEngine;
    using NavMeshPlus.Plugin;

    public class BattleAINormal : BattleAIOrder
    {
        /// <summary>
        /// The trailer fields remember the last target seen by process_target_trailer and whether
        /// the first-target and aggro trailers were already shown.
        /// </summary>
        BattleUnit targettrailer_oldtarget = null;
        bool targettrailer_firstsearch = false;
        bool targettrailer_aggroSearch = false;
        /// <summary>
        /// The one bullet held for kind 1000; null until created and again after its removal
        /// callback.
        /// </summary>
        BattleBullet_WatchTower watchtower_bullet = null;
		
        public BattleAINormal(BattleUnit unit)
        {
            _unit = unit;
			_room = unit.BattleRoom;
			
			// SIEGE and RTS rooms think every 0.5 s; other types keep the base 1.0 s.
			if( _room.BattleType == SimBattleRoom.eBattleType.SIEGE )
			{
				_interval = 0.5f;
			}
            else if (_room.BattleType == SimBattleRoom.eBattleType.RTS)
            {
                _interval = 0.5f;
            }

            if ( _unit.Kind == 1000 )
            {
                _unit.AttackAction = AttackAction_WatchTower;
                _unit.OnBulletRemoveCallBack = WatchTower_OnBulletRemove;
            }
            else
            {
                _unit.AttackAction = AttackAction_Normal;
            }

            _unit.isAttackTypeNormal = true;
        }

        public override AiStateReturn Execute(IAiStateContainer asc)
        {
            // Siege quests hold every unit until the battle starts.
            if (!_room.IsBattleRun && _room.Type == SimBattleRoom.eType.SIEGE_QUEST)
                return AiStateReturn.NoCountState;

            // unit is dead?
            if ( _unit.Dead )
                return AiStateReturn.ReleaseState;

            // is unit natural ?
            if ( _unit.CurPlayer != null &&
                _unit.CurPlayer.PLAYERTYPE == BattlePlayer.eType.NATURAL )                 
            {
                 return AiStateReturn.NoCountState;
            }
            
            // stop update.
            if ( _unit.stopUpdate )
                return AiStateReturn.NoCountState;
            
            // unit state is doing something.
            if ( _unit.State == BattleUnit.eState.Buildup ||
				 _unit.State == BattleUnit.eState.Casting ||
				 _unit.BeStun ||
				 _unit.BeTrap ||
				 _unit.BeFreezing)
            {
                return AiStateReturn.NoCountState;
            }
            
            // can't attack and can't move
            if (_unit.NonAttack && _unit.NonMove)
            {
                return AiStateReturn.NoCountState;
            }
            
            // The interval check follows the state guards, so passes cut short by stun, casting or
            // build-up do not restart the interval window.
            if (IsSkipByInterval())
            {
                return AiStateReturn.NoCountState;
            }
            
            // While MoveToPortal reports a portal move, the unit does nothing else this pass.
            if (_unit.MoveToPortal())
            {
                return AiStateReturn.NoCountState;
            }

			// find enemy.
			FindEnemy();

            // the enemy is running away
            checkEnemyRunAway();

            checkBattleReturn();

            // unit movement order
            OrderMove();
			
			// trailer
			process_target_trailer();
			
			// CountState makes this order use two steps of the queue's per-pass budget.
			return AiStateReturn.CountState;
		}
		
        protected void checkEnemyRunAway()
        {
            // In RTS rooms, a moving target is given up when this unit has for over 3 s neither
            // set a target, attacked, taken damage nor moved, e.g. all four times at 10.0 and
            // ElapsedTime 13.5. The unit then pauses attacking for 0.1 s and paths back to
            // lastTargetingPosition, which must be non-zero.
            if (_room.BattleType == SimBattleRoom.eBattleType.RTS)
            {
                if (GameDef.IsTargetLive(_unit.Target) &&
                    _unit.Target.State == BattleUnit.eState.Move &&
                    _unit.lastSetTargetTime + 3.0f < _room.ElapsedTime &&
                    _unit.lastAttackTime + 3.0f < _room.ElapsedTime &&
                    _unit.lastOnDamagedTime + 3.0f < _room.ElapsedTime &&
                    _unit.lastMoveTime + 3.0f < _room.ElapsedTime && 
                    _unit.lastTargetingPosition != Vector3.zero)
                {
                    _unit.Target = null;
                    _unit.NonAttackTime = _room.ElapsedTime + 0.1f;

                    _unit.targetPos = _unit.lastTargetingPosition;
                    _unit.RequestPathFind(_unit.lastTargetingPosition, true);
                }
            }
        }

        protected void checkBattleReturn()
        {
        }
        protected void OrderMove()
        {
            // No movement while the unit can't move, has zero speed, or is attacking or casting; a
            // pending CallFlag or CallFollow also leaves movement alone.
            if (_unit.NonMove ||
			    _unit.MoveSpeed <= 0.0f ||
			    _unit.State == BattleUnit.eState.Attack ||
			    _unit.State == BattleUnit.eState.Casting ||
			    _unit.Casting)
            {
                return;
            }

            if (_unit.CallFlag || _unit.CallFollow)
            {
                return;
            }

            if (GameDef.IsTargetLive(_unit.Target) && !_unit.NonAttack)
            {
                // The attack position is recomputed only when the target has moved or none is
                // cached, so GetAttackablePos does not run on every pass.
                if (_unit.lastTargetPos != _unit.Target.Pos || _unit.targetPos == Vector3.zero)
                {
                    _unit.lastTargetPos = _unit.Target.Pos;
                    _unit.targetPos = _unit.GetAttackablePos(_unit.Target);
                }

                if (_unit.CanAttack(_unit.Target) == BattleUnit.eCanAttackResult.SUCCESS)
                {
                    // Once the unit can already attack, clearing targetPos keeps it from pathing.
                    _unit.targetPos = Vector3.zero;
                }
            }
            else
            {
                // A zero vector means no position is set. Without a target, the unit heads for
                // targetingPosition. If that same point was already used, the unit is under 4
                // units from it and CheckAgentCell is false for its cell, the point is cleared, so
                // targetPos ends up zero and no path is requested.
                if (_unit.targetPos == Vector3.zero && _unit.targetingPosition != Vector3.zero)
                {
                    if (_unit.lastTargetPos == _unit.targetingPosition)
                    {
                        float distance = NkUtil.Distance2DFromVec3(_unit.Pos, _unit.targetingPosition);
                        GridCell cell = _room.NavService.GetCell(_unit.targetingPosition);
                        if (SyncData.IsT1OverT2(4.0f, distance) && _room.NavService.curContext.CheckAgentCell(cell, _unit.agent) == false)
                        {
                            _unit.targetingPosition = Vector3.zero;
                        }
                    }

                    _unit.lastTargetPos = _unit.targetingPosition;
                    _unit.targetPos = _unit.targetingPosition;
                }
            }

            if (_unit.targetPos != Vector3.zero)
            {

                // A path is requested when the goal differs from movePoint, or when
                // callBackStopChance is set and the agent has stopped, and only if the goal is
                // over 0.1 units away.
                if (_unit.targetPos != _unit.movePoint || (_unit.callBackStopChance && _unit.agent.State == ActionState.Stop))
                {
                    float dist = NkUtil.Distance2DFromVec3(_unit.targetPos, _unit.Pos);
                    if (0.1f < dist)
                    {
                        _unit.RequestPathFind(_unit.targetPos, true);
                    }
                }
            }
        }

        protected void process_target_trailer()
        {
            // Trailer effects run only in PVP and PVP_QUEST rooms.
            if (_unit.BattleRoom.Type != SimBattleRoom.eType.PVP && _unit.BattleRoom.Type != SimBattleRoom.eType.PVP_QUEST)
                return;

            // target is dead, return
            if (GameDef.IsTargetDead(_unit.Target))
            {
                // A dead target re-arms the one-time aggro trailer for the next target.
                targettrailer_aggroSearch = false;
                return;
            }

            // same target
            if (targettrailer_oldtarget == _unit.Target)
                return;

            // target changed, change old and new
            BattleUnit newtarget = targettrailer_oldtarget = _unit.Target;
            // find first target, trailer ON
            if (_unit.BattleRoom.BattleType == SimBattleRoom.eBattleType.RTS)
            {
                // In RTS the first trailer needs the target within Sight + 8, e.g. under 18 for
                // Sight 10, and the ground effect shows only for enemy teams; out of that range
                // the checks below run instead.
                float dis = NkUtil.Distance2DFromVec3(_unit.Target.CenterPos, _unit.CenterPos);
                if (dis < _unit.Info.Sight + 8 && !targettrailer_firstsearch)
                {
                    if (_unit.TeamID != _unit.Target.TeamID)
                        _unit.simViewer.MakeInstantObjectDmPos("prefabs/effects/eff_grid_target", 1f, 1f, _unit.Target.ID);
                    _unit.simViewer.SetTrailerTarget(_unit.Target.ID);
                    targettrailer_firstsearch = true;
                    return;

                }
            }
            else if (!targettrailer_firstsearch)
            {
                // Other battle types mark the first target at any distance.
                _unit.simViewer.MakeInstantObjectDmPos("Prefabs/Effects/eff_grid_target", 1f, 1f, _unit.Target.ID);
                _unit.simViewer.SetTrailerTarget(_unit.Target.ID);
                targettrailer_firstsearch = true;
                return;
            }
            // missile, trailer always on
            if (_unit.Kind == 1019)
            {
                // Kind 1019 sets the trailer on every target change; otherwise the trailer shows
                // when the target holds aggro from this unit's UID, or once for targetAggroUnit
                // until a target dies.
                _unit.simViewer.SetTrailerTarget(_unit.Target.ID);
            }
            // special case
            // Is damaged recently?
            else if (_unit.Target.getAggro(_unit.UID) > 0)
            {
                _unit.simViewer.SetTrailerTarget(_unit.Target.ID);
            }
            // it was the target who was damaged by me.
            else if (_unit.targetAggroUnit == _unit.Target && !targettrailer_aggroSearch)
            {
                _unit.simViewer.SetTrailerTarget(_unit.Target.ID);
                targettrailer_aggroSearch = true;
            }
        }
		
		// find virtual function
		protected virtual void FindEnemy()
		{
            // Uses the unit's own search; subclasses override this to choose targets differently.
            _unit.BattleUnitFindEnemy(_unit, false);
		}

        public void AttackAction_Normal(BattleUnit _target)
        {
            // Ranged units fire a bullet; the two simRandom draws only shift where the viewer
            // shows it, within ±Bound/2 on x and z, e.g. ±1 for Bound 2.
            if (_unit.AttackType == BaseTable.NrUnitInfo.eAttackType.Range)
            {
                Vector3 randompos = Vector3.zero;
                float range = _target.Bound / 2.0f;
                randompos.x = _room.simRandom.Range(-range, range);
                randompos.z = _room.simRandom.Range(-range, range);
                _unit.bulletMgr.Create(new BattleBullet_Normal(_unit, _target, _room.ElapsedTime, _unit.Info.HitCode));
                _unit.simViewer.ShowBullet(_target.ID, _target.CenterPos + randompos, _unit.Info.HitCode);
            }
            else
            {
                // Other attack types apply the hit at once.
                _unit.Hit(false, _target);
            }
        }

        public void WatchTower_OnBulletRemove(BattleBullet bullet)
        {
            // Only the bullet this order holds is forgotten, but the tower view stops for any
            // removed bullet.
            if (watchtower_bullet == bullet)
            {
                watchtower_bullet = null;
            }

            _unit.simViewer.WatchTower_Stop();
        }

        public void AttackAction_WatchTower( BattleUnit _target )
        {
            // A held bullet is retargeted instead of a new one being fired; the time value from
            // watchtower_change_target is discarded.
            if ( watchtower_bullet != null )
            {
                // change target
                if (watchtower_bullet.target != _target)
                {
                    float dummy = 0.0f;
                    watchtower_bullet.watchtower_change_target(_room.ElapsedTime, _target, ref dummy);
                    _unit.simViewer.WatchTower_ChangeTarget(_target.ID);
                }

                return;
            }

            // create bullet
            watchtower_bullet = _unit.bulletMgr.Create(new BattleBullet_WatchTower(_unit, _target, _room.ElapsedTime)) as BattleBullet_WatchTower;
            _unit.simViewer.WatchTower_Attack(_target.ID);
        }        
    }
}
