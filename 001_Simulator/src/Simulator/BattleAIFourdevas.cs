/*
 * Drives a ranged unit that picks an enemy, walks to a point near it with attacks switched off,
 * and turns attacks back on once close. Execute runs State_Normal at most once per second. The
 * targetPos field holds the walk goal that the search branch sets and the approach branch uses.
 * AttackAction, installed in the constructor, fires a bullet with a random offset.
 */
using Simulator;
using System;
using NavMeshPlus.Plugin;
using UnityEngine;

namespace Simulator
{
	public class BattleAIFourdevas : BattleAIOrder
	{
		private delegate void AIUPDATE();
		private float elapsedTime;
		private BattleAIFourdevas.AIUPDATE AiUpdate;
		private Vector3 targetPos = Vector3.zero;
		public BattleAIFourdevas(BattleUnit unit)
		{
			this._room = unit.BattleRoom;
			this._unit = unit;
			this._interval = 1f;
			this.AiUpdate = new BattleAIFourdevas.AIUPDATE(this.State_Normal);
			this._unit.AttackAction = new BattleUnit.ATTACKACTION(this.AttackAction);
			this._unit.isAttackTypeNormal = false;
		}
		public override AiStateReturn Execute(IAiStateContainer asc)
		{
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
			this.elapsedTime = this._unit.BattleRoom.ElapsedTime;
			if (this.IsSkipByInterval())
			{
				return AiStateReturn.NoCountState;
			}
			this.AiUpdate();
			return AiStateReturn.CountState;
		}
		private void State_Normal()
		{
			// A new goal is chosen when the target is dead or a search is requested.
			// ForceNonAttack ends this branch as true, so the unit walks without stopping to
			// fight.
			if (GameDef.IsTargetDead(this._unit.Target) || this._unit.searchTarget)
			{
				this._unit.ForceNonAttack = false;
				BattleUnit battleUnit = this._room.FindEnemy(this._unit, false);
				if (GameDef.IsTargetLive(battleUnit))
				{
					this._unit.Target = battleUnit;
					// A value of 0 or more is read as a blocking unit's ID. With a negative
					// result, the target's center becomes the goal.
					int blockerID = this._unit.MoveTo(this._unit.Target.CenterPos, true);
					if (blockerID >= 0)
					{
						battleUnit = this._room.GetUnit((short)blockerID);
						if (GameDef.IsTargetLive(battleUnit))
						{
							// If the original target is kind 999, the blocker becomes the target.
							// Otherwise a kind 17 blocker sets the goal to a point that
							// GetCloseATBPoint finds within 10 of the target. Any other blocker
							// keeps the target's center as the goal.
							if (this._unit.Target.Kind == 999)
							{
								this._unit.Target = battleUnit;
								this.targetPos = this._unit.Target.CenterPos;
							}
							else
							{
								if (battleUnit.Kind == 17)
								{
									Point p;
									if (this._room.cellManager.GetCloseATBPoint(this._unit.Target.CenterPos, 10, this._unit.agent.Size, out p, new CellManager.CLOSEFUNCTOR(this._room.cellManager.closeFunc_closeOutSide)))
									{
										this.targetPos = this._unit.agent.navService.GetWorldPosition(p);
									}
								}
								else
								{
									this.targetPos = this._unit.Target.CenterPos;
								}
							}
						}
					}
					else
					{
						this.targetPos = this._unit.Target.CenterPos;
					}
				}
				this._unit.searchTarget = false;
				this._unit.ForceNonAttack = true;
			}
			if (GameDef.IsTargetLive(this._unit.Target))
			{
				if (this._unit.ForceNonAttack)
				{
					float pointDist = NkUtil.Distance2DFromVec3(this.targetPos, this._unit.Pos);
					float targetDist = NkUtil.Distance2DFromVec3(this._unit.Target.CenterPos, this._unit.Pos);
					// Coming within 0.5 of the goal or within 3 of the target ends the approach:
					// the unit stops and may attack again.
					if (pointDist < 0.5f || targetDist < 3f)
					{
						this._unit.Stop();
						this._unit.ForceNonAttack = false;
					}
				}
				// A path is requested whenever the move point differs from a non-zero goal.
				if (this._unit.movePoint != this.targetPos)
				{
					if (this.targetPos != Vector3.zero)
					{
						this._unit.RequestPathFind(this.targetPos, true);
					}
				}
			}
		}
		public void AttackAction(BattleUnit _target)
		{
			float d = _target.Bound / 2f;
			Vector3 b = new Vector3(this._room.simRandom.Range(-d, d), 0f, this._room.simRandom.Range(-d, d));
			this._unit.bulletMgr.Create(new BattleBullet_Normal(this._unit, _target, this._room.ElapsedTime, this._unit.Info.HitCode));
			this._unit.simViewer.ShowBullet(_target.ID, _target.CenterPos + b, this._unit.Info.HitCode);
		}
	}
}
