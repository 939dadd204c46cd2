/*
 * A projectile that flies straight from its owner toward a fixed point at BULLETSPEED units per
 * second. It can fire a loop action at intervals along the way and a finish action on arrival.
 * SetLoop and SetFinish are only read during Update, so they must be called before the manager's
 * next Update to take effect from the start. Each Update moves the bullet, checks cancellation,
 * fires any due loop action at the current position, and reports REUSE until it reaches
 * targetPosition.
 */
using System;
using BaseTable;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Simulator
{
	public class BattleBullet_Magic_Bullet : BattleBullet
	{
		BaseTable.NrMagicInfo Info;
		
		BattleMagicAction finishAction;
		BattleMagicAction loopAction;
		
		float loopTime = -1;
		float lastLoopTime;

		float startTime;
		
		public BattleBullet_Magic_Bullet(BattleUnit owner, Vector3 targetPos, int magicKind)
		{
			BulletSetting(owner, null, targetPos, magicKind, -1);
		}

		public BattleBullet_Magic_Bullet(BattleUnit owner, Vector3 targetPos, int magicKind, float endPlayTime)
		{
			BulletSetting(owner, null, targetPos, magicKind, endPlayTime);
		}

		public BattleBullet_Magic_Bullet(BattleUnit owner, BattleUnit target, int magicKind)
		{
			BulletSetting(owner, target, Vector3.zero, magicKind, -1);
		}

		/// <summary>
		/// A targetPos of Vector3.zero means aiming at the target's current center, so that path
		/// needs a non-null target. The bullet starts one unit from the owner along the aim
		/// direction.
		/// </summary>
		public void BulletSetting(BattleUnit owner, BattleUnit target, Vector3 targetPos, int magicKind, float endPlayTime)
		{
			InitBullet(owner);

			this.magicKind = magicKind;
			
			Info = TableMagicInfo.Instance.Get(magicKind, owner.BattleRoom.Type);
			this.owner = owner;
			this.target = target;
			
			if (targetPos == Vector3.zero)
				targetPosition = target.CenterPos;
			else
				targetPosition = targetPos;
			
			startPosition = owner.CenterPos;
			bulletPosition = startPosition + (targetPosition - startPosition).normalized;

			startTime = owner.BattleRoom.ElapsedTime;
			lastLoopTime = startTime;
			
			var dist = NkUtil.Distance2DFromVec3(startPosition, targetPosition);
			
			// Arrival time minus endPlayTime, rounded to 3 decimals. Example: now 2, distance 20,
			// BULLETSPEED 10, endPlayTime 0.5 gives 2 + 2 - 0.5 = 3.5.
			if (endPlayTime > 0)
				endMotionTime = SyncData.Round3(elapsedTime + ((double)dist / Info.BULLETSPEED) - endPlayTime);
		}

		public void SetLoop(BattleMagicAction _loopAction, float _loopTime)
		{
			loopAction = _loopAction;
			loopTime = _loopTime;
		}
		
		public void SetFinish(BattleMagicAction _hitAction)
		{
			finishAction = _hitAction;
		}

		public override BattleBullet Update()
		{
			// The step is (time step) × BULLETSPEED, so speed 10 and step 0.1 move 1 unit. When
			// the remaining distance isn't larger than the step, the bullet snaps to
			// targetPosition.
			if (SyncData.IsT1OverT2(NkUtil.Distance2DFromVec3(bulletPosition, targetPosition), (elapsedTime - beforeTime) * Info.BULLETSPEED))
			{
				var moveVector = Vector3.Normalize(targetPosition - bulletPosition) * ((elapsedTime - beforeTime) * Info.BULLETSPEED);
				bulletPosition = bulletPosition + moveVector;
			}
			else
			{
				bulletPosition = targetPosition;
			}

			if (Info.CANCEL_BREAK)
			{
				if (GameDef.IsTargetDead(owner) || !owner.Casting)
				{
					result = STATE_BULLET.REMOVE;
					return this;
				}
			}

			// A negative loopTime (the default -1) disables looping. Otherwise an action fires
			// once loopTime has passed since the last one, counting from creation.
			if (loopTime >= 0 && SyncData.IsT1OverT2(elapsedTime, lastLoopTime + loopTime))
			{
				lastLoopTime = elapsedTime;

				if (loopAction != null)
				{
					BattleMagicObj.ActiveMagicTarget(
						battleRoom,
						ownerID, ownerKind, ownerUid, ownerTeamId, ownerPos,
						null, bulletPosition, bulletPosition,
						loopAction, Info);
				}
			}
			
			// The snap above makes this exact comparison end the flight.
			if (bulletPosition != targetPosition)
			{
				result = STATE_BULLET.REUSE;
				return this;
			}

			if (finishAction != null)
			{
				BattleMagicObj.ActiveMagicTarget(
					battleRoom,
					ownerID, ownerKind, ownerUid, ownerTeamId, ownerPos,
					target, targetPosition, targetPosition,
					finishAction, Info);
			}

			result = STATE_BULLET.REMOVE;
			return this;
		}
	}
}
