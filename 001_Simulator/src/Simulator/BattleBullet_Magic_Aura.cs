/*
 * Runs a channelled aura whose hits use the owner's current center, with the target point as the
 * second point. After SetLoop and SetFinish configure it, Update repeats the loop hit once per
 * interval until KEEPTIME ends, then fires the finish hit and asks for removal. The owner dying or
 * stopping casting ends the aura without a finish hit.
 */
using UnityEngine;

namespace Simulator
{
	public class BattleBullet_Magic_Aura : BattleBullet
	{
		private BaseTable.NrMagicInfo Info;

		private BattleMagicAction hitAction;

		private BattleMagicAction multiHitAction;

		private float multiHitLoopTime;

		private float lastMultiHitLoopTime;

		private float startTime;

		private float keepTime;

		private bool startFlag = true;

		public BattleBullet_Magic_Aura(BattleUnit owner, Vector3 targetPos, int magicKind)
		{
			BulletSetting(owner, targetPos, magicKind);
		}

		public void BulletSetting(BattleUnit owner, Vector3 targetPos, int magicKind)
		{
			InitBullet(owner);
			this.magicKind = magicKind;
			Info = NrTSingleton<BaseTable.TableMagicInfo>.Instance.Get(magicKind, owner.BattleRoom.Type);
			this.owner = owner;
			startPosition = owner.CenterPos;
			targetPosition = targetPos;
			startTime = owner.BattleRoom.ElapsedTime;
			lastMultiHitLoopTime = startTime;
			keepTime = (float)Info.KEEPTIME + startTime;
		}

		public void SetLoop(BattleMagicAction _multiHitAction, float _multiHitLoopTime)
		{
			multiHitAction = _multiHitAction;
			multiHitLoopTime = _multiHitLoopTime;
		}

		public void SetFinish(BattleMagicAction _hitAction)
		{
			hitAction = _hitAction;
		}

		public override BattleBullet Update()
		{
			// With CANCEL_BREAK set, death or a stopped cast removes the aura before the
			// forceSkillFinish test. Without CANCEL_BREAK, that test comes first and can still
			// fire the finish hit.
			if (Info.CANCEL_BREAK && (GameDef.IsTargetDead(owner) || !owner.Casting))
			{
				result = STATE_BULLET.REMOVE;
				return this;
			}
			if (SyncData.IsT1OverT2(owner.forceSkillFinish, elapsedTime))
			{
				if (hitAction != null)
				{
					// owner.CenterPos is read at this update, so each hit follows the owner as it
					// moves.
					BattleMagicObj.ActiveMagicTarget(battleRoom, ownerID, ownerKind, ownerUid, ownerTeamId, owner.CenterPos, null, owner.CenterPos, targetPosition, hitAction, Info);
				}
				result = STATE_BULLET.REMOVE;
				return this;
			}
			if (GameDef.IsTargetDead(owner) || !owner.Casting)
			{
				result = STATE_BULLET.REMOVE;
				return this;
			}
			if (SyncData.IsT1OverT2(keepTime, elapsedTime) && multiHitLoopTime > 0f)
			{
				// lastMultiHitLoopTime takes the actual elapsed time. For example, interval 0.5
				// from start 10 fires near 10.5, 11 and 11.5, shifting later if an update is late.
				if (SyncData.IsT1OverT2(elapsedTime, lastMultiHitLoopTime + multiHitLoopTime))
				{
					lastMultiHitLoopTime = elapsedTime;
					if (multiHitAction != null)
					{
						BattleMagicObj.ActiveMagicTarget(battleRoom, ownerID, ownerKind, ownerUid, ownerTeamId, owner.CenterPos, null, owner.CenterPos, targetPosition, multiHitAction, Info);
					}
				}
				result = STATE_BULLET.REUSE;
				return this;
			}
			// Reached once KEEPTIME has passed, or at once when the interval is zero or negative.
			if (hitAction != null)
			{
				BattleMagicObj.ActiveMagicTarget(battleRoom, ownerID, ownerKind, ownerUid, ownerTeamId, owner.CenterPos, null, owner.CenterPos, targetPosition, hitAction, Info);
			}
			result = STATE_BULLET.REMOVE;
			return this;
		}
	}
}
