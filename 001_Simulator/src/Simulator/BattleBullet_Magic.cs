/*
 * A magic effect that fires after a delay set by its table row's BULLETTYPE. BulletSetting fixes
 * the start and target points and computes hitTime. BULLET waits BULLETSPEED per unit of 2D
 * distance, INSTANT and ZONE wait BULLETSPEED, and ZONE also repeats until KEEPTIME. HOMING uses
 * hitTime -1 and chases the target. When the time comes, Update fires hitAction through
 * BattleMagicObj.ActiveMagicTarget with the copied owner data. It then reschedules (ZONE) or
 * reports REMOVE to the bullet manager.
 */
using System;
using BaseTable;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Simulator
{
	public class BattleBullet_Magic : BattleBullet
	{
		BaseTable.NrMagicInfo Info;
		
		BattleMagicAction hitAction;
		float hitTime;
		float loopTime = -1;
		
		float startTime;

		public BattleBullet_Magic(BattleUnit owner, Vector3 targetPos, int magicKind, BattleMagicAction _hitAction)
		{
			BulletSetting(owner, null, null, targetPos, magicKind, _hitAction);
		}
		
		public BattleBullet_Magic(BattleUnit owner, BattleUnit target, int magicKind, BattleMagicAction _hitAction)
		{
			BulletSetting(owner, null, target, Vector3.zero, magicKind, _hitAction);
		}
		
		public BattleBullet_Magic(BattlePlayer ownerPlayer, Vector3 targetPos, int magicKind, BattleMagicAction _hitAction)
		{
			BulletSetting(null, ownerPlayer, null,targetPos, magicKind, _hitAction);
		}

		/// <summary>
		/// A live owner unit makes a unit-owned bullet starting at its center; otherwise the player
		/// overload is used and the bullet starts at targetPos. A live target overrides targetPos
		/// with its current center.
		/// </summary>
		public void BulletSetting(BattleUnit owner, BattlePlayer ownerPlayer, BattleUnit target, Vector3 targetPos, int bulletKind, BattleMagicAction _hitAction)
		{
			if(GameDef.IsTargetLive(owner))
				InitBullet(owner);
			else
				InitBullet(ownerPlayer, targetPos);
			this.target = target;
			if (GameDef.IsTargetLive(target))  
				targetPosition = target.CenterPos;
			else
				targetPosition = targetPos;
			
			startPosition = Vector3.zero;
			if (GameDef.IsTargetLive(owner))  
				startPosition = owner.CenterPos;
			else
				startPosition = targetPos;
			bulletPosition = startPosition;
			
			magicKind = bulletKind;
			hitAction = _hitAction;

			startTime = battleRoom.ElapsedTime;
			
			Info = TableMagicInfo.Instance.Get(bulletKind, battleRoom.Type);
			if (Info.BULLETTYPE == NrMagicInfo.eBulletType.BULLET)
			{
				float dist = NkUtil.Distance2DFromVec3(startPosition, targetPosition);
				// Example: BULLETSPEED 0.05 and distance 10 fire 0.5 seconds after creation.
				hitTime = elapsedTime + Info.BULLETSPEED * dist;
			}
			else if (Info.BULLETTYPE == NrMagicInfo.eBulletType.INSTANT)
			{
				hitTime = elapsedTime + Info.BULLETSPEED;
			}
			else if (Info.BULLETTYPE == NrMagicInfo.eBulletType.ZONE)
			{
				hitTime = elapsedTime + Info.BULLETSPEED;
				// Example: created at 5 with KEEPTIME 3, the zone keeps rescheduling until time 8.
				loopTime = elapsedTime + Info.KEEPTIME;				
			}
			else if (Info.BULLETTYPE == NrMagicInfo.eBulletType.HOMING)
			{
				hitTime = -1;
			}
			else
			{
				MPLOG.LogError("Magic Bullet Type = NULL");
			}
		}
		
		public override BattleBullet Update()
		{
			// hitTime >= 0 keeps HOMING's -1 out of this wait.
			if (SyncData.IsT1OverT2(hitTime, elapsedTime) && hitTime >= 0)
			{
				result = STATE_BULLET.REUSE;
				return this;
			}

			// If the target is dead, the bullet is removed and the owner's first magic cooldown is
			// set to half of REUSETIME. While it is farther than both the target's Bound and one
			// step, the bullet moves one step of (time step) / BULLETSPEED toward the target's
			// center. Otherwise it falls through to fire; a 0.1 step with BULLETSPEED 0.05 moves 2
			// units.
			if (hitTime == -1 && Info.BULLETTYPE == NrMagicInfo.eBulletType.HOMING)
			{
				if (GameDef.IsTargetDead(target))
				{
					if(GameDef.IsTargetLive(owner) && owner.magics[0] != null)
						owner.magics[0].SetMagicCoolTime(Info.REUSETIME/2f);
					
					result = STATE_BULLET.REMOVE;
					return this;
				}

				var dist = NkUtil.Distance2DFromVec3(bulletPosition, target.CenterPos);
				var moveSpeed = SyncData.Round3((double)(elapsedTime - beforeTime) / Info.BULLETSPEED);
				if (SyncData.IsT1OverT2(dist, target.Bound) && SyncData.IsT1OverT2(dist, moveSpeed))
				{
					var moveVector = Vector3.Normalize(target.CenterPos - bulletPosition) * moveSpeed;
					bulletPosition = bulletPosition + moveVector;
					
					result = STATE_BULLET.REUSE;
					return this;
				}
			}
			
			if (Info.CANCEL_BREAK)
			{
				if (GameDef.IsTargetDead(owner) || !owner.Casting)
				{
					result = STATE_BULLET.REMOVE;
					return this;
				}
			}

			// The effect lands at targetPosition as set at creation, including for a homing bullet
			// that followed the target.
			if (hitAction != null)
			{
				BattleMagicObj.ActiveMagicTarget(
					battleRoom,
					ownerID, ownerKind, ownerUid, ownerTeamId, ownerPos,
					target, targetPosition, targetPosition,
					hitAction, Info);
			}

			// While loopTime is still ahead, the next firing is scheduled BULLETSPEED later.
			if (loopTime > 0 && SyncData.IsT1OverT2(loopTime, elapsedTime))
			{
				hitTime = elapsedTime + Info.BULLETSPEED;
				result = STATE_BULLET.REUSE;
				return this;
			}

			result = STATE_BULLET.REMOVE;
			return this;
		}
	}
}
