/*
 * Drives an aura centered on the owner's current position, with the target point as the second
 * point of each hit. After SetLoop and SetFinish configure it, Update fires the loop hit once per
 * interval while KEEPTIME lasts, then fires the finish hit and asks for removal. The owner's
 * Casting flag is never read, so only the owner's death cancels it early, and stopping the cast
 * does not.
 */
using UnityEngine;

namespace Simulator
{
	public class BattleBullet_Magic_Aura2 : BattleBullet
	{
		private BaseTable.NrMagicInfo Info;

		private BattleMagicAction hitAction;

		private BattleMagicAction multiHitAction;

		private float multiHitLoopTime;

		private float lastMultiHitLoopTime;

		private float startTime;

		private float keepTime;

		private bool startFlag = true;

		public BattleBullet_Magic_Aura2(BattleUnit owner, Vector3 targetPos, int magicKind)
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
			// With CANCEL_BREAK set, death removes the aura before the forceSkillFinish test, so
			// no finish hit fires. Without CANCEL_BREAK, that test still fires the finish hit.
			if (Info.CANCEL_BREAK && GameDef.IsTargetDead(owner))
			{
				result = STATE_BULLET.REMOVE;
				return this;
			}
			if (SyncData.IsT1OverT2(owner.forceSkillFinish, elapsedTime))
			{
				if (hitAction != null)
				{
					BattleMagicObj.ActiveMagicTarget(battleRoom, ownerID, ownerKind, ownerUid, ownerTeamId, owner.CenterPos, null, owner.CenterPos, targetPosition, hitAction, Info);
				}
				result = STATE_BULLET.REMOVE;
				return this;
			}
			if (GameDef.IsTargetDead(owner))
			{
				result = STATE_BULLET.REMOVE;
				return this;
			}
			// Stays in the loop phase while keepTime is over the elapsed time. A zero or negative
			// interval skips straight to the finish hit.
			if (SyncData.IsT1OverT2(keepTime, elapsedTime) && multiHitLoopTime > 0f)
			{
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
			// Reached once KEEPTIME has passed. The finish hit fires here and the bullet then asks
			// for removal.
			if (hitAction != null)
			{
				BattleMagicObj.ActiveMagicTarget(battleRoom, ownerID, ownerKind, ownerUid, ownerTeamId, owner.CenterPos, null, owner.CenterPos, targetPosition, hitAction, Info);
			}
			result = STATE_BULLET.REMOVE;
			return this;
		}
	}
}
