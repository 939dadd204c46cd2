/*
 * Drives one unit's AI each tick. Execute first drops ticks where the room, the unit's state or
 * the interval say the unit must not act. It then runs, in order, the enemy search, the
 * return-to-host check, movement toward the target and, in PVP rooms only, the viewer's
 * target-trailer highlight. The constructor registers AttackAction_Normal as the unit's attack
 * callback, which fires a ranged bullet with a sound or hits directly. CheckGoHome and OrderMove
 * share the unit's Target and targetPos, where Vector3.zero means "no destination". The trailer
 * fields remember the last handled target, so the viewer is only touched when the target changes.
 */
using System;
using NavMeshPlus.Plugin;
using UnityEngine;
using BaseTable;

namespace Simulator
{
    public class BattleAIPoongSan : BattleAIOrder
    {
        /// <summary>
        /// Last target handled by process_target_trailer, compared by reference so the trailer
        /// logic runs once per change of target.
        /// </summary>
        private BattleUnit targettrailer_oldtarget;
        /// <summary>
        /// Set once the first highlight (effect plus trailer) has been shown. It is never reset
        /// here, so later target changes only update the trailer through the aggro checks.
        /// </summary>
        private bool targettrailer_firstsearch;
        /// <summary>
        /// Limits the targetAggroUnit branch to a single trailer update until a dead target clears
        /// it.
        /// </summary>
        private bool targettrailer_aggroSearch;
        /// <summary>
        /// Room time copied on each acting tick; CheckGoHome compares against it.
        /// </summary>
        private float elapsedTime;
        /// <summary>
        /// Room time after which an idle unit is sent back to its host; 0 means no check is
        /// pending.
        /// </summary>
        private float GoHomeCheckTime;
        
        /// <summary>
        /// AttackAction_Normal is bound to this AI instance, so the unit's attacks run with this
        /// class's _unit and _room.
        /// </summary>
        public BattleAIPoongSan(BattleUnit unit)
        {
            _unit = unit;
            _room = unit.BattleRoom;

            _interval = 0.5f;
            _unit.AttackAction = AttackAction_Normal; //공격 방식 지정 및 등록
            _unit.isAttackTypeNormal = true;
        }

        /// <summary>
        /// Each early return yields NoCountState, except a dead unit, which returns ReleaseState.
        /// Only a tick that passes every gate runs the four steps and returns CountState.
        /// </summary>
        public override AiStateReturn Execute(IAiStateContainer asc)
        {
            // A siege quest room that is not running keeps the unit waiting.
            if (!_room.IsBattleRun && _room.Type == SimBattleRoom.eType.SIEGE_QUEST ) //공성전
                return AiStateReturn.NoCountState;
            
            if (_unit.Dead)
                return AiStateReturn.ReleaseState;

            // Units owned by a NATURAL-type player take no AI action here.
            if (_unit.CurPlayer != null && _unit.CurPlayer.PLAYERTYPE == BattlePlayer.eType.NATURAL)
                return AiStateReturn.NoCountState;
            
            if (_unit.stopUpdate)
                return AiStateReturn.NoCountState;
            
            // Must be refreshed before CheckGoHome, which reads elapsedTime.
            elapsedTime = _unit.BattleRoom.ElapsedTime;

            // Units building up, casting, stunned, trapped or frozen skip the tick.
            if (_unit.State == BattleUnit.eState.Buildup || _unit.State == BattleUnit.eState.Casting || _unit.BeStun || _unit.BeTrap || _unit.BeFreezing)
                return AiStateReturn.NoCountState;

            if(_unit.NonAttack && _unit.NonMove)
                return AiStateReturn.NoCountState;
			
            //기타 클라이언트의 유닛 처리
            if (IsSkipByInterval())
                return AiStateReturn.NoCountState;
            
            // FindEnemy runs first so the later steps see its result. CheckGoHome may clear Target
            // and request the path home itself; OrderMove then returns early because Target is
            // null.
            FindEnemy();
            CheckGoHome();
            OrderMove();
            process_target_trailer();
            
            return AiStateReturn.CountState;
        }
        
        /// <summary>
        /// Works as a two-phase timer. The first idle tick arms GoHomeCheckTime 10 seconds ahead,
        /// and the timer resets either way once that time passes. At that point a unit that is
        /// still idle drops its target and paths to its host. Example: idle at t=20 arms 30. At the
        /// first tick past 30 an idle unit heads home, while a busy unit only resets to 0 and
        /// re-arms on its next idle tick.
        /// </summary>
        private void CheckGoHome()
        {
            // A host that GameDef reports dead leaves nothing to return to.
            if (GameDef.IsTargetDead(_unit.hostLink))
                return;
            
            if (_unit.State == BattleUnit.eState.Idle && GoHomeCheckTime == 0)
            {
                GoHomeCheckTime = elapsedTime + 10f;
            }
            
            if (GoHomeCheckTime < elapsedTime)
            {
                if (_unit.State == BattleUnit.eState.Idle)
                {
                    _unit.Target = null;
                    _unit.targetPos = _unit.hostLink.Pos;
                    _unit.RequestPathFind(_unit.hostLink.Pos, true);
                }
                    
                GoHomeCheckTime = 0;
            }
        }
        
        /// <summary>
        /// Turns the target into a destination and requests a path only when needed. Movement is
        /// skipped while the unit can't move, is attacking or casting, or is following a call.
        /// </summary>
        private void OrderMove()
        {
            if (_unit.NonMove)
                return;
            
            if (_unit.MoveSpeed <= 0)
                return;
             
            if (_unit.Target == null)
                return;
                
            if (_unit.State == BattleUnit.eState.Attack)
                return;
            
            if (_unit.State == BattleUnit.eState.Casting)
                return;
            
            if (_unit.Casting)
                return;
            
            if(_unit.CallFlag || _unit.CallFollow)
                return;
            
            // The attack position is recomputed only when the target moved or no destination is
            // set, so a stationary target costs no recomputation each tick.
            if(GameDef.IsTargetLive(_unit.Target) && !_unit.NonAttack)
            {
                if (_unit.lastTargetPos != _unit.Target.Pos || _unit.targetPos == Vector3.zero) {
                    _unit.lastTargetPos = _unit.Target.Pos;
                    _unit.targetPos = _unit.GetAttackablePos(_unit.Target);
                }
                    
                // Already in range: zeroing targetPos stops the path request below.
                if (_unit.CanAttack(_unit.Target) == BattleUnit.eCanAttackResult.SUCCESS)
                    _unit.targetPos = Vector3.zero;
            }
            else if (_unit.targetPos == Vector3.zero && _unit.targetingPosition != Vector3.zero)
            {
                // When the target can't be attacked, a pending targetingPosition becomes the
                // destination, but only if none is set.
                _unit.targetPos = _unit.targetingPosition;
            }
            
            if(_unit.targetPos != Vector3.zero)
            {
                // Re-path when the destination differs from the agent's current movePoint. It also
                // re-paths when callBackStopChance is set and the agent has stopped, restarting a
                // halted move.
                if (_unit.targetPos != _unit.movePoint ||  (_unit.callBackStopChance && _unit.agent.State == ActionState.Stop))
                {
                    float dist = NkUtil.Distance2DFromVec3(_unit.targetPos, _unit.Pos);

                    // Requests within 0.1 units in 2D are skipped. For example, targetPos (5,0,5)
                    // against Pos (5.05,0,5) is 0.05 away and sends no request.
                    if(dist > 0.1f)
                        _unit.RequestPathFind(_unit.targetPos, true);
                }                
            }
        }

        /// <summary>
        /// Runs in PVP rooms only. In RTS battles the first highlight waits until the target is
        /// within Sight + 8 (Sight 6 gives 14); other battle types highlight the first target at
        /// once. The old target is recorded before the range test. A first target seen out of range
        /// therefore goes to the aggro checks and isn't retested until the target changes.
        /// </summary>
        private void process_target_trailer()
        {
            if (_unit.BattleRoom.Type != SimBattleRoom.eType.PVP &&
                _unit.BattleRoom.Type != SimBattleRoom.eType.PVP_QUEST)
                return;
            
            if (GameDef.IsTargetDead(_unit.Target))
            {
                // A dead target re-enables the one-time targetAggroUnit trailer update for
                // whichever target comes next.
                targettrailer_aggroSearch = false;
                return;
            }
            
            if (ReferenceEquals(targettrailer_oldtarget, _unit.Target))
                return;

            var cur = _unit.Target;
            targettrailer_oldtarget = cur;

            if (_unit.BattleRoom.BattleType == SimBattleRoom.eBattleType.RTS)
            {
                float dist = NkUtil.Distance2DFromVec3(_unit.Target.CenterPos, _unit.CenterPos);
                if (dist < _unit.Info.Sight + 8 && targettrailer_firstsearch == false)
                {
                    // The grid effect marks only enemy targets; the trailer is set for allies too.
                    if (_unit.TeamID != _unit.Target.TeamID)
                    {
                        _unit.simViewer.MakeInstantObjectDmPos("prefabs/effects/eff_grid_target",1f,1f,_unit.Target.ID);
                    }

                    _unit.simViewer.SetTrailerTarget(_unit.Target.ID );
                    targettrailer_firstsearch = true;
                    return;
                }
            }
            
            else
            {
                if (targettrailer_firstsearch == false)
                {
                    _unit.simViewer.MakeInstantObjectDmPos("Prefabs/Effects/eff_grid_target",1f,1f,_unit.Target.ID);
                    _unit.simViewer.SetTrailerTarget(_unit.Target.ID );
                    targettrailer_firstsearch = true;
                    return;
                }
            }
            
            // After the first highlight, the trailer follows a new target if it holds aggro toward
            // this unit. It also follows once if the target is the unit's targetAggroUnit.
            if (_unit.Target.getAggro(_unit.UID) > 0)
            {
                _unit.simViewer.SetTrailerTarget(_unit.Target.ID );
            }
            else if (ReferenceEquals(_unit.targetAggroUnit, _unit.Target)&& targettrailer_aggroSearch == false)
            {
                _unit.simViewer.SetTrailerTarget(_unit.Target.ID );
                targettrailer_aggroSearch = true;
            }
        }

        private void FindEnemy()
        {
            _unit.BattleUnitFindEnemy(_unit, true);
        }

        //Attack Action 정의
        public void AttackAction_Normal(BattleUnit _target)
        {
            // Ranged units queue a BattleBullet_Normal that deals the damage later; other units
            // hit at once. The scatter offsets only the bullet the viewer shows, within ±half the
            // target's Bound on x and z (Bound 2 gives ±1). It still draws twice from the room's
            // simRandom.
            if (_unit.AttackType == BaseTable.NrUnitInfo.eAttackType.Range)
            {
                float bound = (_target.Bound / 2);
                Vector3 rangeScatter = new Vector3(_room.simRandom.Range(-bound, bound), 0, _room.simRandom.Range(-bound, bound));
                _unit.bulletMgr.Create(new BattleBullet_Normal(_unit, _target, _room.ElapsedTime, _unit.Info.HitCode));
                _unit.simViewer.ShowBullet(_target.ID, _target.CenterPos + rangeScatter, _unit.Info.HitCode);

                // For Info.Type 3 the sound is picked by Kind: three listed kinds get fixed clips,
                // four listed kinds play none, and any other kind uses a clip named from
                // Info.Code.
                if (_unit.Info.Type == 3)
                {
                    if (_unit.Kind == 999)
                        _unit.simViewer.PlayAudio(false, "BUILDING/sfx_firewagon_attack_01", true, 1);
                    else if (_unit.Kind == 1023 || _unit.Kind == 1053)
                        _unit.simViewer.PlayAudio(false, "CHAR/archer_attack_01", true, 1);
                    else if (_unit.Kind != 1010 && _unit.Kind != 1016 && _unit.Kind != 1003 && _unit.Kind != 998)
                        _unit.simViewer.PlayAudio(false, string.Format("CHAR/{0}_attack_01", _unit.Info.Code), true, 1);
                }
            }
            else
                _unit.Hit(false,_target);
        }
    }
}
