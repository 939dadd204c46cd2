/*
 * Controls a unit that searches for enemies, walks into attack range, drops a target that keeps
 * running in RTS battles, and marks its target for the viewer. Execute filters out ticks where the
 * unit is dead, belongs to a natural player, is stopped, busy, disabled, inside the interval or
 * heading to a portal. It then runs FindEnemy, checkEnemyRunAway, OrderMove and
 * process_target_trailer in that order, so each later step sees the target chosen on this tick.
 * The constructor installs AttackAction_Normal as the unit's attack callback.
 */
using Simulator;
using System;
using NavMeshPlus.Plugin;
using BaseTable;
using UnityEngine;

namespace Simulator
{
	public class BattleAIFlagMan : BattleAIOrder
	{
		private float _lastSearchTime;
		private bool firstSearch;
		private BattleUnit targettrailer_oldtarget;
		private bool targettrailer_firstsearch;
		private bool targettrailer_aggroSearch;
		public BattleAIFlagMan(BattleUnit unit)
		{
			this._unit = unit;
			this._room = unit.BattleRoom;
			// The interval is set to 0.5 only for SIEGE and RTS battles; other battle types keep
			// the base class value.
			if (this._room.BattleType == SimBattleRoom.eBattleType.SIEGE)
			{
				this._interval = 0.5f;
			}
			else
			{
				if (this._room.BattleType == SimBattleRoom.eBattleType.RTS)
				{
					this._interval = 0.5f;
				}
			}
			this._unit.AttackAction = new BattleUnit.ATTACKACTION(this.AttackAction_Normal);
			this._unit.isAttackTypeNormal = true;
		}
		public override AiStateReturn Execute(IAiStateContainer asc)
		{
			// In a SIEGE_QUEST room nothing runs until the battle is running.
			if (!this._room.IsBattleRun && this._room.Type == SimBattleRoom.eType.SIEGE_QUEST)
			{
				return AiStateReturn.NoCountState;
			}
			if (this._unit.Dead)
			{
				return AiStateReturn.ReleaseState;
			}
			if (this._unit.CurPlayer != null && this._unit.CurPlayer.PLAYERTYPE == BattlePlayer.eType.NATURAL)
			{
				return AiStateReturn.NoCountState;
			}
			if (this._unit.stopUpdate)
			{
				return AiStateReturn.NoCountState;
			}
			if (this._unit.State == BattleUnit.eState.Buildup || this._unit.State == BattleUnit.eState.Casting || this._unit.BeStun || this._unit.BeTrap || this._unit.BeFreezing)
			{
				return AiStateReturn.NoCountState;
			}
			// A unit that can neither attack nor move has nothing to do on this tick.
			if (this._unit.NonAttack && this._unit.NonMove)
			{
				return AiStateReturn.NoCountState;
			}
			if (this.IsSkipByInterval())
			{
				return AiStateReturn.NoCountState;
			}
			// When MoveToPortal returns true, the usual steps are skipped for this tick.
			if (this._unit.MoveToPortal())
			{
				return AiStateReturn.NoCountState;
			}
			this.FindEnemy();
			this.checkEnemyRunAway();
			this.OrderMove();
			this.process_target_trailer();
			return AiStateReturn.CountState;
		}
		/// <summary>
		/// In RTS only, this drops a live moving target once more than 3 seconds have passed since
		/// the last target set, attack, damage taken and move, provided a last targeting position
		/// exists. For example, at ElapsedTime 20 with all four times at 16.9 or earlier, the
		/// target is dropped, attacks are blocked for 0.1 s and the unit paths back to that
		/// position.
		/// </summary>
		private void checkEnemyRunAway()
		{
			if (this._room.BattleType == SimBattleRoom.eBattleType.RTS && GameDef.IsTargetLive(this._unit.Target) && this._unit.Target.State == BattleUnit.eState.Move && this._unit.lastSetTargetTime + 3f < this._room.ElapsedTime && this._unit.lastAttackTime + 3f < this._room.ElapsedTime && this._unit.lastOnDamagedTime + 3f < this._room.ElapsedTime && this._unit.lastMoveTime + 3f < this._room.ElapsedTime && this._unit.lastTargetingPosition != Vector3.zero)
			{
				this._unit.Target = null;
				this._unit.NonAttackTime = this._room.ElapsedTime + 0.1f;
				this._unit.targetPos = this._unit.lastTargetingPosition;
				this._unit.RequestPathFind(this._unit.lastTargetingPosition, true);
			}
		}
		/// <summary>
		/// Leaves the unit alone when it cannot move, has no magic, is following a call, or its
		/// first magic's cooldown ends more than 1 second from now.
		/// </summary>
		private void OrderMove()
		{
			if (this._unit.NonMove || this._unit.MoveSpeed <= 0f)
			{
				return;
			}
			if (this._unit.magics.Count == 0)
			{
				return;
			}
			// For example, Time_UseMagic 10 and REUSETIME 5 give 15, so movement waits until
			// ElapsedTime reaches 14.
			if (this._unit.magics[0].Time_UseMagic + this._unit.magics[0].magicInfo.REUSETIME > this._unit.BattleRoom.ElapsedTime + 1f)
			{
				return;
			}
			if (this._unit.CallFlag)
			{
				return;
			}
			if (GameDef.IsTargetLive(this._unit.Target) && !this._unit.NonAttack)
			{
				// The attack position is recomputed only when the target has moved or none is set.
				// Once CanAttack succeeds, targetPos is cleared so the unit stops walking.
				if (this._unit.lastTargetPos != this._unit.Target.Pos || this._unit.targetPos == Vector3.zero)
				{
					this._unit.lastTargetPos = this._unit.Target.Pos;
					this._unit.targetPos = this._unit.GetAttackablePos(this._unit.Target);
				}
				if (this._unit.CanAttack(this._unit.Target) == BattleUnit.eCanAttackResult.SUCCESS)
				{
					this._unit.targetPos = Vector3.zero;
				}
			}
			if (this._unit.targetPos != Vector3.zero)
			{
				// A path is requested only when the goal differs from the current move point or
				// the agent has stopped, and the goal is more than 0.1 away.
				if (this._unit.targetPos != this._unit.movePoint || this._unit.agent.State == ActionState.Stop)
				{
					float dist = NkUtil.Distance2DFromVec3(this._unit.targetPos, this._unit.Pos);
					if (dist > 0.1f)
					{
						this._unit.RequestPathFind(this._unit.targetPos, true);
					}
				}
			}
		}
		/// <summary>
		/// Tells the viewer about the target only when it changes. The first target gets a red grid
		/// effect and a trailer mark; in RTS this happens only within Sight + 8. Later targets are
		/// marked when they hold aggro from this unit, or once when they are the aggro unit.
		/// </summary>
		private void process_target_trailer()
		{
			// Clearing the aggro latch on the target's death lets the next aggro target be marked
			// again.
			if (GameDef.IsTargetDead(this._unit.Target))
			{
				this.targettrailer_aggroSearch = false;
				return;
			}
			if (this.targettrailer_oldtarget == this._unit.Target)
			{
				return;
			}
			this.targettrailer_oldtarget = this._unit.Target;
			if (this._unit.BattleRoom.BattleType == SimBattleRoom.eBattleType.RTS)
			{
				float dist = NkUtil.Distance2DFromVec3(this._unit.Target.CenterPos, this._unit.CenterPos);
				if (dist < this._unit.Info.Sight + 8f && !this.targettrailer_firstsearch)
				{
					this._unit.simViewer.MakeInstantObjectDmPos("Prefabs/Effects/eff_grid_target_red", 1f, 1f, this._unit.Target.ID);
					this._unit.simViewer.SetTrailerTarget(this._unit.Target.ID);
					this.targettrailer_firstsearch = true;
					return;
				}
			}
			else
			{
				if (!this.targettrailer_firstsearch)
				{
					this._unit.simViewer.MakeInstantObjectDmPos("Prefabs/Effects/eff_grid_target_red", 1f, 1f, this._unit.Target.ID);
					this._unit.simViewer.SetTrailerTarget(this._unit.Target.ID);
					this.targettrailer_firstsearch = true;
					return;
				}
			}
			if (this._unit.Target.getAggro(this._unit.UID) > 0)
			{
				this._unit.simViewer.SetTrailerTarget(this._unit.Target.ID);
			}
			else
			{
				if (this._unit.targetAggroUnit == this._unit.Target)
				{
					if (!this.targettrailer_aggroSearch)
					{
						this._unit.simViewer.SetTrailerTarget(this._unit.Target.ID);
						this.targettrailer_aggroSearch = true;
					}
				}
			}
		}
		/// <summary>
		/// Searches when searchTarget is set, when the search time has passed, or when the current
		/// target is dead; otherwise the current target is kept.
		/// </summary>
		private void FindEnemy()
		{
			if (this._unit.NonAttack)
			{
				return;
			}
			// _lastSearchTime is set to ElapsedTime + 1 when a new target is taken below. This
			// comparison turns searchTarget back on once the clock passes it.
			if (SyncData.IsT1OverT2(this._room.ElapsedTime, this._lastSearchTime))
			{
				this._unit.searchTarget = true;
			}
			if (!this._unit.searchTarget && !GameDef.IsTargetDead(this._unit.Target))
			{
				return;
			}
			BattleUnit battleUnit = this._room.FindEnemy(this._unit, false);
			if (battleUnit == null)
			{
				if (GameDef.IsTargetLive(this._unit.SubTarget))
				{
					// With no enemy found, a sub target or the host's target is taken only for a
					// positive priority.
					int priority = NrTSingleton<TableBattlePriority>.Instance.GetPriority(this._unit.Kind, this._unit.SubTarget.Kind, this._room.Type);
					if (priority > 0)
					{
						this._unit.Target = this._unit.SubTarget;
					}
				}
				else
				{
					if (GameDef.IsTargetLive(this._unit.hostTarget) && GameDef.IsTargetLive(this._unit.hostTarget.Target))
					{
						int priority2 = NrTSingleton<TableBattlePriority>.Instance.GetPriority(this._unit.Kind, this._unit.hostTarget.Kind, this._room.Type);
						if (priority2 > 0)
						{
							this._unit.Target = this._unit.hostTarget;
						}
					}
					else
					{
						if (GameDef.IsTargetDead(this._unit.Target))
						{
							this._unit.Target = null;
						}
					}
				}
			}
			else
			{
				// A new find replaces the target unless a live target is held and the find is the
				// current ObstacleTarget. In that case the target stays as it is.
				if (GameDef.IsTargetDead(this._unit.Target) || battleUnit != this._unit.Target)
				{
					bool flag = true;
					if (GameDef.IsTargetLive(this._unit.Target) && GameDef.IsTargetLive(this._unit.ObstacleTarget))
					{
						if (this._unit.ObstacleTarget == battleUnit)
						{
							flag = false;
						}
					}
					if (flag)
					{
						this._unit.ObstacleTarget = null;
						this._unit.Target = battleUnit;
					}
					this._lastSearchTime = this._room.ElapsedTime + 1f;
				}
			}
			// Finding a live enemy ends the search and clears any walk-to position.
			if (GameDef.IsTargetLive(battleUnit))
			{
				this._unit.searchTarget = false;
				this._unit.targetPos = Vector3.zero;
			}
			// When the frame hash logger is active, each search result is logged with the room's
			// frame and time.
			if (this._unit.BattleRoom.simulator.FrameHashLogger.active)
			{
				if (battleUnit != null)
				{
					string data = string.Format("[AIFind: {0}{1}.{2} > {3}.{4}]", new object[]
					{
						this._unit.CurPlayer.NickName,
						this._unit.ID,
						this._unit.Info.Name,
						battleUnit.ID,
						battleUnit.Info.Name
					});
					this._unit.BattleRoom.simulator.FrameHashLogger.Log(this._room.SIMFRAME, this._room.ELAPSEDTIME, data);
				}
				else
				{
					string data2 = string.Format("[AIFind: {0}{1}.{2} > null]", this._unit.CurPlayer.NickName, this._unit.ID, this._unit.Info.Name);
					this._unit.BattleRoom.simulator.FrameHashLogger.Log(this._room.SIMFRAME, this._room.ELAPSEDTIME, data2);
				}
			}
		}
		/// <summary>
		/// Ranged units create a bullet and show it at a point offset at random on x and z by up to
		/// half the target's Bound, using the room's simRandom. A Bound of 2 gives offsets between
		/// -1 and 1. Other units hit directly.
		/// </summary>
		public void AttackAction_Normal(BattleUnit _target)
		{
			if (this._unit.AttackType == NrUnitInfo.eAttackType.Range)
			{
				float d = _target.Bound / 2f;
				Vector3 b = new Vector3(this._room.simRandom.Range(-d, d), 0f, this._room.simRandom.Range(-d, d));
				this._unit.bulletMgr.Create(new BattleBullet_Normal(this._unit, _target, this._room.ElapsedTime, this._unit.Info.HitCode));
				this._unit.simViewer.ShowBullet(_target.ID, _target.CenterPos + b, this._unit.Info.HitCode);
				return;
			}
			this._unit.Hit(false, _target);
		}
	}
}
