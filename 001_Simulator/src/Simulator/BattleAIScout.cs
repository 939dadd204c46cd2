/*
 * Runs a unit sent out from a host. Once it is no longer following a call, it shows an
 * exclamation, waits 5 seconds, then walks back to the host and removes itself on arrival. It
 * steps once per second through State_Normal, State_ReturnWait and State_Return, and the AI is
 * released when the unit or its host dies.
 */
using Simulator;
using NavMeshPlus.Plugin;
using UnityEngine;

namespace Simulator
{
	public class BattleAIScout : BattleAIOrder
	{
		private delegate void AIUPDATE();
		private float elapsedTime;
		private float waitTime;
		private BattleAIScout.AIUPDATE AiUpdate;
		private Vector3 targetPos = Vector3.zero;
		public BattleAIScout(BattleUnit unit)
		{
			this._room = unit.BattleRoom;
			this._unit = unit;
			this._interval = 1f;
			this.AiUpdate = new BattleAIScout.AIUPDATE(this.State_Normal);
		}
		public override AiStateReturn Execute(IAiStateContainer asc)
		{
			if (this._unit.Dead || GameDef.IsTargetDead(this._unit.hostTarget))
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
			if (!this._unit.CallFlag)
			{
				this._unit.simViewer.ShowExclamation(3f);
				// For example, if this runs at 12.0 s, the return starts on the first tick after
				// 17.0 s.
				this.waitTime = this.elapsedTime + 5f;
				this.AiUpdate = new BattleAIScout.AIUPDATE(this.State_ReturnWait);
			}
		}
		private void State_ReturnWait()
		{
			if (this.waitTime < this.elapsedTime)
			{
				this.AiUpdate = new BattleAIScout.AIUPDATE(this.State_Return);
			}
		}
		private void State_Return()
		{
			if (GameDef.IsTargetDead(this._unit.hostTarget))
			{
				return;
			}
			if (!this._unit.CallFlag)
			{
				this._unit.CallSoldier(this._unit.hostTarget, 4f, true);
			}
			// The distance is measured between the two units' rectangles, so a value under 1 means
			// their sides are close. The host's first magic cooldown is then reset to zero and its
			// link list is cleared.
			float rectSideDistance = this._unit.GetRectSideDistance(this._unit.CenterPos, this._unit.sizeX, this._unit.sizeY, this._unit.hostTarget.CenterPos, this._unit.hostTarget.sizeX, this._unit.hostTarget.sizeY);
			if (rectSideDistance < 1f)
			{
				this._unit.hostTarget.magics[0].SetMagicCoolTime(0f);
				this._unit.RemoveUnit();
				this._unit.hostTarget.linkUnitList.Clear();
			}
		}
	}
}
