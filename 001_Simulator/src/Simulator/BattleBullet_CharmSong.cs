/*
 * Moves a projectile from just in front of its owner toward a target point and, every 0.05 seconds
 * of battle time, tries the hit action at the projectile's current position. Update asks for
 * removal as soon as a tick's ActiveMagicTarget returns a live target, or once the projectile
 * reaches the target point. Otherwise it asks to be reused for the next update.
 */
using UnityEngine;

namespace Simulator
{
	public class BattleBullet_CharmSong : BattleBullet
	{
		private BaseTable.NrMagicInfo Info;

		private BattleMagicAction hitAction;

		private float lastLoopTime;

		private float startTime;

		private float loopTime = 0.05f;

		public BattleBullet_CharmSong(BattleUnit owner, Vector3 targetPos, int magicKind, BattleMagicAction magicAction)
		{
			BulletSetting(owner, targetPos, magicKind, magicAction);
		}

		public void BulletSetting(BattleUnit owner, Vector3 targetPos, int magicKind, BattleMagicAction magicAction)
		{
			InitBullet(owner);
			this.magicKind = magicKind;
			Info = NrTSingleton<BaseTable.TableMagicInfo>.Instance.Get(magicKind, owner.BattleRoom.Type);
			this.owner = owner;
			targetPosition = targetPos;
			hitAction = magicAction;
			startPosition = owner.CenterPos;
			// Starts one unit from the owner's center along the direction to the target, not at
			// the center itself.
			bulletPosition = startPosition + (targetPosition - startPosition).normalized;
			startTime = owner.BattleRoom.ElapsedTime;
			lastLoopTime = startTime;
		}

		public override BattleBullet Update()
		{
			float dist = NkUtil.Distance2DFromVec3(bulletPosition, targetPosition);
			// Distance for this update is elapsedTime minus beforeTime, times the table speed. For
			// example, 0.1 s at speed 10 gives 1 unit.
			float step = (elapsedTime - beforeTime) * Info.BULLETSPEED;
			if (SyncData.IsT1OverT2(dist, step))
			{
				Vector3 vector = Vector3.Normalize(targetPosition - bulletPosition) * step;
				bulletPosition += vector;
			}
			else
			{
				// When the step is not over the remaining distance, the projectile snaps onto the
				// target, so the arrival test below can use exact equality.
				bulletPosition = targetPosition;
			}
			if (loopTime >= 0f && SyncData.IsT1OverT2(elapsedTime, lastLoopTime + loopTime))
			{
				lastLoopTime = elapsedTime;
				if (hitAction != null)
				{
					target = BattleMagicObj.ActiveMagicTarget(battleRoom, ownerID, ownerKind, ownerUid, ownerTeamId, ownerPos, null, bulletPosition, bulletPosition, hitAction, Info);
					if (GameDef.IsTargetLive(target))
					{
						result = STATE_BULLET.REMOVE;
						return this;
					}
				}
			}
			// Arrival is tested after the tick, so the update that lands on the target can still
			// try one hit there.
			if (bulletPosition != targetPosition)
			{
				result = STATE_BULLET.REUSE;
				return this;
			}
			result = STATE_BULLET.REMOVE;
			return this;
		}
	}
}
