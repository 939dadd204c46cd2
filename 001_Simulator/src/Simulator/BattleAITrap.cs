/*
 * Drives a hidden trap unit: it waits for an opposing unit within AttackArea, then reveals itself
 * and alerts. After attack_KeyTime it calls DoTrap exactly once and then removes itself by Die, at
 * once for every kind but 2001 and after a timed delay for kind 2001.
 */
namespace Simulator
{
	public class BattleAITrap : BattleAIOrder
	{
		/// <summary>
		/// True until DoTrap has run; clearing it stops the trap from firing a second time.
		/// </summary>
		private bool isAlreadyTrapped = true;

		private bool isworked;

		private float worktime;

		public BattleAITrap(BattleUnit unit)
		{
			this._interval = 0.2f;
			this._unit = unit;
			this._room = unit.BattleRoom;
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
			if (this._unit.stopUpdate)
			{
				return AiStateReturn.NoCountState;
			}
			if (this._unit.BattleRoom.BattleType == SimBattleRoom.eBattleType.SIEGE)
			{
				if (this._unit.BattleRoom.Type == default(SimBattleRoom.eType) || this._unit.BattleRoom.Type == SimBattleRoom.eType.CONQUEST || this._unit.BattleRoom.Type == SimBattleRoom.eType.SIEGE_GUILD)
				{
					if (this._unit.IsBuild || this._unit.SubKind == 0)
					{
						return AiStateReturn.ReleaseState;
					}
				}
			}
			else if (this._unit.BattleRoom.BattleType == SimBattleRoom.eBattleType.RTS && this._unit.SubKind == 0)
			{
				return AiStateReturn.NoCountState;
			}
			if (this._unit.State == BattleUnit.eState.Dead || this.IsSkipByInterval())
			{
				return AiStateReturn.NoCountState;
			}
			if (!this.isworked)
			{
				if (!this._unit.BattleRoom.HasCloseOpponentUnit(this._unit, this._unit.Info.AttackArea))
				{
					return AiStateReturn.CountState;
				}
				this.isworked = true;
				this.worktime = this._unit.BattleRoom.ElapsedTime;
				this._unit.Show(true);
				this._unit.Alert();
			}
			else if (this.isAlreadyTrapped)
			{
				if (SyncData.IsT1OverT2(this._unit.BattleRoom.ElapsedTime, this.worktime + this._unit.Info.attack_KeyTime))
				{
					this._unit.BattleRoom.DoTrap(this._unit, this._unit.Info.AttackRangeMax, this._unit.Info.AttackPower, this._unit.Info.AttackSpeed);
					this.isAlreadyTrapped = false;
					return AiStateReturn.CountState;
				}
			}
			else if (this._unit.Kind == 2001)
			{
				// For kind 2001 the unit's AttackPower acts as a lifetime in seconds from
				// worktime: with worktime 10 and AttackPower 5, Die runs on the first check after
				// 15.
				if (this._unit.BattleRoom.ElapsedTime > this.worktime + this._unit.AttackPower)
				{
					this._unit.Die(this._unit);
					return AiStateReturn.ReleaseState;
				}
			}
			else
			{
				// Any other kind dies on the first check after it has fired.
				this._unit.Die(this._unit);
				return AiStateReturn.ReleaseState;
			}
			return AiStateReturn.NoCountState;
		}
	}
}
