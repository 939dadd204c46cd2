/*
 * A stationary area effect at targetPos that lasts KEEPTIME from creation. The constructor shows
 * the table's effect, and each Update fires the loop action every loopTime. Once the end time is
 * reached it fires the finish action and removes itself.
 */
using System;
using BaseTable;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Simulator
{
	public class BattleBullet_Magic_Zone : BattleBullet
	{
		BaseTable.NrMagicInfo Info;
		
		BattleMagicAction finishAction;
		BattleMagicAction loopAction;

		/// <summary>
		/// Stays 0 if SetLoop is never called.
		/// </summary>
		float loopTime;
		float lastLoopTime;
		
		float startTime;
		float endTime;

		public BattleBullet_Magic_Zone(BattleUnit owner, Vector3 targetPos, int magicKind)
		{
			InitBullet(owner);
			
			this.magicKind = magicKind;
			
			Info = TableMagicInfo.Instance.Get(magicKind, owner.BattleRoom.Type);
			targetPosition = targetPos;

			startTime = owner.BattleRoom.ElapsedTime;
			endTime = startTime + Info.KEEPTIME;
			lastLoopTime = startTime;
			
			// Skipped when MAGIC_EFFECT is empty or "0"; the shown size is twice TARGET_AREA.
			if (Info.MAGIC_EFFECT != string.Empty && Info.MAGIC_EFFECT != "0")
			{
				owner.ShowEndPlayEffect(Info.MAGIC_EFFECT, targetPos, Info.TARGET_AREA * 2, Info.KEEPTIME, 2);
			}
		}

		public void SetLoop(BattleMagicAction _LoopAction, float _LoopTime)
		{
			loopAction = _LoopAction;
			loopTime = _LoopTime;
		}
		
		public void SetFinish(BattleMagicAction _hitAction)
		{
			finishAction = _hitAction;
		}

		public override BattleBullet Update()
		{
			if (Info.CANCEL_BREAK)
			{
				if (GameDef.IsTargetDead(owner) || !owner.Casting)
				{
					result = STATE_BULLET.REMOVE;
					return this;
				}
			}

			// The loop check comes before the end check, so on the final Update a due loop action
			// fires before the finish action.
			if (SyncData.IsT1OverT2(elapsedTime, lastLoopTime + loopTime))
			{
				lastLoopTime = elapsedTime;

				if (loopAction != null)
				{
					BattleMagicObj.ActiveMagicTarget(
						battleRoom,
						ownerID, ownerKind, ownerUid, ownerTeamId, ownerPos,
						null, targetPosition, targetPosition,
						loopAction, Info);
				}
			}
			
			if (SyncData.IsT1OverT2(elapsedTime, endTime))
			{
				if (finishAction != null)
				{
					BattleMagicObj.ActiveMagicTarget(
						battleRoom,
						ownerID, ownerKind, ownerUid, ownerTeamId, ownerPos,
						null, targetPosition, targetPosition,
						finishAction, Info);
				}
				
				result = STATE_BULLET.REMOVE;
				return this;
			}
			
			result = STATE_BULLET.REUSE;
			return this;
		}
	}
}
