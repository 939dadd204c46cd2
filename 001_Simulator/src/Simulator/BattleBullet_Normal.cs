/*
 * A basic attack bullet with no flight path of its own. It waits hitInfo.bulletSpeed per unit of
 * 2D distance, then its owner deals damage. That damage is either splash at the aimed point or a
 * direct hit on the target, depending on the owner's AttackArea.
 */
using System;
using BaseTable;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Simulator
{
	public class BattleBullet_Normal : BattleBullet
	{
		float hitTime;
		int damege;
		float splashRadius;
		
		BaseTable.NrUnitInfoType type;
		
		int hitCode = -1;
		
		public BattleBullet_Normal(BattleUnit owner, BattleUnit target, float elapsedTime, int hitCode)
		{
			BulletSetting(owner, target, elapsedTime, hitCode);
		}

		public void BulletSetting(BattleUnit owner, BattleUnit target, float elapsedTime, int hitCode)
		{
			InitBullet(owner);
			
			this.owner = owner;
			this.target = target;
			targetPosition = target.CenterPos;
			startPosition = owner.CenterPos;

			this.hitCode = hitCode;
			type = TableUnitInfo.Instance.GetInfoType(owner.BattleRoom.Type);
			NrHitInfo hitInfo = TableHitInfo.Instance.Get(hitCode);
			float dist = NkUtil.Distance2DFromVec3(owner.CenterPos, target.CenterPos);
			// Example: bulletSpeed 0.02 and distance 15 land 0.3 seconds after the given
			// elapsedTime.
			hitTime = elapsedTime + hitInfo.bulletSpeed * dist;
		}
		
		public override BattleBullet Update()
		{
			if (SyncData.IsT1OverT2(hitTime, elapsedTime))
			{
				result = STATE_BULLET.REUSE;
				return this;
			}
			
			NrUnitInfo unitInfo = TableUnitInfo.Instance.Get(ownerKind, type);
			// With AttackArea > 0 the splash lands at the point fixed at creation; otherwise the
			// target is hit wherever it is. Without an owner the bullet is removed with no damage.
			if(unitInfo.AttackArea > 0)
			{
				if (owner != null)
					owner.SplashHit(targetPosition);
			}
			else
			{
				if (owner != null)
					owner.Hit(false, target);
			}

			result = STATE_BULLET.REMOVE;
				return this;
		}		
	}
}
