/*
 * Runs a channelled magic effect at a fixed target point while the owner keeps casting. After
 * construction, SetLoop sets the repeating hit and its interval, and SetFinish sets the closing
 * hit. Update fires the repeating hit once per interval until KEEPTIME has passed, then fires the
 * closing hit and asks for removal. The owner dying or stopping casting ends it with no closing
 * hit.
 */
using UnityEngine;

namespace Simulator
{
	public class BattleBullet_Magic_Attack : BattleBullet
	{
		private BaseTable.NrMagicInfo Info;

		private BattleMagicAction hitAction;

		private BattleMagicAction multiHitAction;

		private float multiHitLoopTime;

		private float lastMultiHitLoopTime;

		private float startTime;

		private float keepTime;

		public BattleBullet_Magic_Attack(BattleUnit owner, Vector3 targetPos, int magicKind)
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
			// Absolute battle time at which the repeating phase ends. For example, start 10 with
			// KEEPTIME 3 gives 13.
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
			// This is checked before the cancel tests, so the closing hit still fires here even if
			// the owner is dead or has stopped casting.
			if (owner.forceSkillFinish > elapsedTime)
			{
				if (hitAction != null)
				{
					BattleMagicObj.ActiveMagicTarget(battleRoom, ownerID, ownerKind, ownerUid, ownerTeamId, ownerPos, null, targetPosition, targetPosition, hitAction, Info);
				}
				result = STATE_BULLET.REMOVE;
				return this;
			}
			if (Info.CANCEL_BREAK && (GameDef.IsTargetDead(owner) || !owner.Casting))
			{
				result = STATE_BULLET.REMOVE;
				return this;
			}
			// This removal applies whatever CANCEL_BREAK holds.
			if (GameDef.IsTargetDead(owner) || !owner.Casting)
			{
				result = STATE_BULLET.REMOVE;
				return this;
			}
			// With a zero or negative interval, the repeating phase is skipped and the closing hit
			// fires on the first update that passes the checks above.
			if (SyncData.IsT1OverT2(keepTime, elapsedTime) && multiHitLoopTime > 0f)
			{
				if (SyncData.IsT1OverT2(elapsedTime, lastMultiHitLoopTime + multiHitLoopTime))
				{
					lastMultiHitLoopTime = elapsedTime;
					if (multiHitAction != null)
					{
						BattleMagicObj.ActiveMagicTarget(battleRoom, ownerID, ownerKind, ownerUid, ownerTeamId, ownerPos, null, targetPosition, targetPosition, multiHitAction, Info);
					}
				}
				result = STATE_BULLET.REUSE;
				return this;
			}
			if (hitAction != null)
			{
				BattleMagicObj.ActiveMagicTarget(battleRoom, ownerID, ownerKind, ownerUid, ownerTeamId, ownerPos, null, targetPosition, targetPosition, hitAction, Info);
			}
			result = STATE_BULLET.REMOVE;
			return this;
		}
	}
}
