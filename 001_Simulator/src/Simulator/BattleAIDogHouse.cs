/*
 * Runs a stationary unit that reveals one cloaked enemy kind and keeps a linked soldier present by
 * respawning it. Every 0.5 seconds, outside Buildup, State_Normal looks for an enemy. When
 * linkUnitCount is zero, it arms a 3-second timer and creates a link soldier of kind 1054 once
 * that timer runs out.
 */
using Simulator;
using NavMeshPlus.Plugin;
using BaseTable;
using UnityEngine;

namespace Simulator
{
	public class BattleAIDogHouse : BattleAIOrder
	{
		private delegate AiStateReturn AIUPDATE();
		private float elapsedTime;
		private float remakeTime_poongsan;
		private bool make_delay;
		private BattleAIDogHouse.AIUPDATE AiUpdate;
		public BattleAIDogHouse(BattleUnit unit)
		{
			this._unit = unit;
			this._room = unit.BattleRoom;
			this._interval = 0.5f;
			// Starting value only; it is overwritten when the first respawn delay is armed.
			this.remakeTime_poongsan = this._unit.BattleRoom.ElapsedTime;
			this.AiUpdate = new BattleAIDogHouse.AIUPDATE(this.State_Normal);
		}
		public override AiStateReturn Execute(IAiStateContainer asc)
		{
			if (this._unit.Dead)
			{
				return AiStateReturn.ReleaseState;
			}
			if (this._unit.CurPlayer != null && this._unit.CurPlayer.PLAYERTYPE == BattlePlayer.eType.NATURAL)
			{
				return AiStateReturn.NoCountState;
			}
			this.elapsedTime = this._unit.BattleRoom.ElapsedTime;
			if (this.IsSkipByInterval() || this._unit.State == BattleUnit.eState.Buildup)
			{
				return AiStateReturn.NoCountState;
			}
			if (this._unit.stopUpdate)
			{
				return AiStateReturn.NoCountState;
			}
			return this.AiUpdate();
		}
		private AiStateReturn State_Normal()
		{
			BattleUnit battleUnit = this._unit.BattleRoom.FindEnemy(this._unit, true);
			// A found enemy of kind 1029 that is cloaking gets DeCloakingTime set to 1E+06 and
			// full visibility, and an uncloaking effect plays at its position.
			if (battleUnit != null && battleUnit.Kind == 1029 && battleUnit.Cloaking)
			{
				this._unit.simViewer.ShowExclamation(3f);
				battleUnit.DeCloakingTime = 1E+06f;
				battleUnit.simViewer.SetVisiblelity(1f);
				battleUnit.simViewer.MakeInstantObject("prefabs/Effects/eff_cast_uncloaking", battleUnit.CenterPos, 1f, 3f, battleUnit.ID);
			}
			if (this._unit.linkUnitCount == 0)
			{
				// make_delay latches the timer so it is armed once per loss. For example, if the
				// link count hits zero at 10.0 s, the respawn is due after 13.0 s and happens on
				// the first tick past that.
				if (!this.make_delay)
				{
					this.make_delay = true;
					this.remakeTime_poongsan = this.elapsedTime + 3f;
				}
				if (this.remakeTime_poongsan < this.elapsedTime)
				{
					this.make_delay = false;
					this._unit.BattleRoom.CreateLinkSoldier(this._unit.UID, 1054, this._unit.Level, this._unit.Pos.x, this._unit.Pos.z, this._unit, null);
				}
			}
			// This always returns NoCountState, so no tick of this AI is counted.
			return AiStateReturn.NoCountState;
		}
	}
}
