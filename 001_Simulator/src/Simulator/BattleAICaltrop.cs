/*
 * Drives a hidden caltrop unit: it waits until an opposing unit comes within its AttackArea, then
 * reveals itself and raises an alert. After attack_KeyTime seconds it calls DoCaltrop on every
 * later check. Checks run at most every 0.2 seconds through IsSkipByInterval. A dead unit releases
 * the state, and a unit owned by a NATURAL player or held by stopUpdate does nothing.
 */
using System.Collections.Generic;

namespace Simulator
{
	public class BattleAICaltrop : BattleAIOrder
	{
		private bool isworked;

		private float worktime;

		private static List<GameDef.eUnitType> _unittypes;

		public BattleAICaltrop(BattleUnit unit)
		{
			this._interval = 0.2f;
			this._unit = unit;
			this._room = unit.BattleRoom;
		}

		static BattleAICaltrop()
		{
			List<GameDef.eUnitType> types = new List<GameDef.eUnitType>();
			types.Add(GameDef.eUnitType.Soldier);
			types.Add(GameDef.eUnitType.General);
			BattleAICaltrop._unittypes = types;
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
				// In siege rooms of the default, CONQUEST or SIEGE_GUILD type, a still-building
				// unit or one with SubKind 0 drops this AI; in RTS rooms SubKind 0 only pauses it.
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
				// worktime anchors the delay: with worktime 10 and attack_KeyTime 0.5, DoCaltrop
				// first runs on the first check after 10.5.
				this.worktime = this._unit.BattleRoom.ElapsedTime;
				this._unit.Show(true);
				this._unit.Alert();
			}
			else if (this.isworked && SyncData.IsT1OverT2(this._unit.BattleRoom.ElapsedTime, this.worktime + this._unit.Info.attack_KeyTime))
			{
				this._unit.BattleRoom.DoCaltrop(this._unit, this._unit.Info.AttackRangeMax, this._unit.Info.AttackPower, this._unit.Info.attack_EndTime, this._unit.Info.AttackSpeed);
				return AiStateReturn.CountState;
			}
			return AiStateReturn.NoCountState;
		}
	}
}
