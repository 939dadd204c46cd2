/*
 * Keeps a ground damage area alive for a fixed lifetime, showing its effect through the battle
 * viewer when it is created. On each tick interval it damages nearby enemy units. Units come from
 * the room's distance query around the target point and are filtered by life, team, rectangle-side
 * distance and height before weighted damage is applied.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Simulator
{
	public class BattleBullet_Dmg_Zone : BattleBullet
	{
		private float loopTime;

		private float lastLoopTime;

		private float startTime;

		private float endTime;

		private float radius;

		private int damage;

		private float targetHeight;

		private float sizeX;

		private float sizeY;

		private Vector3 centerPos;

		public BattleBullet_Dmg_Zone(BattleUnit owner, Vector3 targetPos, float height, float radius, int damage, float lifeTime, float tickTime, string effect)
		{
			InitBullet(owner);
			targetPosition = targetPos;
			startTime = owner.BattleRoom.ElapsedTime;
			endTime = startTime + lifeTime;
			lastLoopTime = startTime;
			loopTime = tickTime;
			targetHeight = height;
			this.radius = radius;
			this.damage = damage;
			battleRoom.simBattleViewer.MakeInstantObjectForEndPlay(effect, targetPosition, radius, lifeTime, 1f, -1);
		}

		public override BattleBullet Update()
		{
			// Expiry is checked before any tick, so no damage is applied once lifetime ends.
			if (SyncData.IsT1OverT2(elapsedTime, endTime))
			{
				result = STATE_BULLET.REMOVE;
				return this;
			}
			// Ticks at most once per update. lastLoopTime takes the actual elapsed time, so a late
			// update shifts later ticks instead of catching up.
			if (SyncData.IsT1OverT2(elapsedTime, lastLoopTime + loopTime))
			{
				lastLoopTime = elapsedTime;
				List<BattleUnit> unitInDivideDist = battleRoom.GetUnitInDivideDist(targetPosition, radius);
				for (int i = 0; i < unitInDivideDist.Count; i++)
				{
					BattleUnit battleUnit = unitInDivideDist[i];
					if (!GameDef.IsTargetDead(battleUnit) && ownerTeamId != battleUnit.TeamID)
					{
						float rectSideDistance = owner.GetRectSideDistance(targetPosition, sizeX, sizeY, battleUnit.CenterPos, battleUnit.sizeX, battleUnit.sizeY);
						// Only units whose nearest side lies within the radius and whose feet are
						// within 2 units of the zone height are hit.
						if (SyncData.IsT1OverT2(radius, rectSideDistance) && !(System.Math.Abs(targetHeight - battleUnit.Pos.y) > 2f))
						{
							float damageWeight = NrTSingleton<BaseTable.TableDamageWeight>.Instance.GetDamageWeight(ownerKind, battleUnit.Kind, battleRoom.Type);
							// Damage is scaled by the owner-kind versus target-kind weight and
							// truncated. For example, 100 at weight 0.755 gives 75.
							battleUnit.OnDamaged(null, ownerPlayer, (int)((float)damage * damageWeight), false);
						}
					}
				}
				result = STATE_BULLET.REUSE;
				return this;
			}
			// Between ticks the zone stays, so only expiry removes it.
			result = STATE_BULLET.REUSE;
			return this;
		}
	}
}
