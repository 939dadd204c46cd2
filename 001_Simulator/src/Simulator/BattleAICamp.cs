/*
 * Spawns soldiers from a camp building. The constructor splits the owner's reserved normal units
 * evenly over its camps and cavalry camps, loads the recharge time from the camp capacity table,
 * and Execute then runs a small state machine. INIT_DEPLOY spawns that initial share in one tick.
 * After that the camp alternates between CHECK_DEPLOY, which waits for spare camp capacity and
 * sets a deadline, and WAIT_DEPLOY, which spawns one soldier once the deadline has passed. Every
 * spawn goes through ReserveDeploySoldier and is followed by DecreaseCampCapacity for the spawned
 * kind.
 */
namespace Simulator
{
	public class BattleAICamp : BattleAIOrder
	{
		private enum eState
		{
			DEACTIVITY,
			INIT_DEPLOY,
			CHECK_DEPLOY,
			WAIT_DEPLOY
		}

		/// <summary>
		/// Soldiers still owed by the initial burst; stays 0 when the owner has no camps.
		/// </summary>
		private int _init_deploy_soldier_num;

		private float time_recharge;

		private float time_deploy;

		private BattleAICamp.eState state;

		public BattleAICamp(BattleUnit unit, float interval)
		{
			this._unit = unit;
			this._room = unit.BattleRoom;
			this._interval = interval;
			if (!this._unit.IsBuild)
			{
				BattlePlayer player = this._unit.BattleRoom.GetPlayer(this._unit.UID);
				int reservedUnitCount = this._unit.BattleRoom.GetReservedUnitCount(GameDef.eReserveUnitType.RUT_NORMAL, this._unit.UID, false);
				MPLOG.Log("totalunitnum = " + reservedUnitCount, new object[0]);
				int campCount = this._unit.BattleRoom.GetBuildingCount(this._unit.UID, GameDef.KIND_CAMP) + this._unit.BattleRoom.GetBuildingCount(this._unit.UID, GameDef.KIND_CAVALRYCAMP);
				if (campCount > 0)
				{
					// Rounded up so the camps together cover every reserved unit: 10 reserved
					// units over 3 camps gives ceil(3.33) = 4 each.
					this._init_deploy_soldier_num = (int)System.Math.Ceiling((double)reservedUnitCount / (double)campCount);
				}
				this.time_recharge = NrTSingleton<BaseTable.TableCampCapacity>.Instance.GetRechargeTime(unit.Kind, unit.Level);
				this.state = BattleAICamp.eState.INIT_DEPLOY;
			}
			else
			{
				// A camp that is still being built stays in DEACTIVITY, and Execute never moves it
				// out of that state.
				this.state = BattleAICamp.eState.DEACTIVITY;
			}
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
			if (this.IsSkipByInterval())
			{
				return AiStateReturn.NoCountState;
			}
			switch (this.state)
			{
			case BattleAICamp.eState.DEACTIVITY:
				break;
			case BattleAICamp.eState.INIT_DEPLOY:
			{
				// The loop ends early when capacity runs out or no soldier could be reserved;
				// either way the state moves on to CHECK_DEPLOY and the remaining count is not
				// used again.
				while (this._init_deploy_soldier_num > 0)
				{
					if (this._unit.BattleRoom.simulator.FrameHashLogger.active)
					{
						string s = string.Format("[InitDeploy BattleAICamp : {0} kind:{1} Lv:{2} Hp:{3}]", new object[]
						{
							this._unit.CurPlayer.NickName,
							this._unit.Kind,
							this._unit.Level,
							this._unit.HP
						});
						this._unit.BattleRoom.simulator.FrameHashLogger.Log(this._unit.BattleRoom.SIMFRAME, this._unit.BattleRoom.ELAPSEDTIME, s);
					}
					if (!this._unit.BattleRoom.CanRemoveCampCapacity(this._unit.ID, 1))
					{
						break;
					}
					if (this._unit.BattleRoom.simulator.FrameHashLogger.active)
					{
						string s2 = string.Format("[CanRemoveCampCapacity : {0} id:{1} kind:{2} Lv:{3} Hp:{4}]", new object[]
						{
							this._unit.CurPlayer.NickName,
							this._unit.ID,
							this._unit.Kind,
							this._unit.Level,
							this._unit.HP
						});
						this._unit.BattleRoom.simulator.FrameHashLogger.Log(this._unit.BattleRoom.SIMFRAME, this._unit.BattleRoom.ELAPSEDTIME, s2);
					}
					int spawnRange = 2;
					if (this._unit.Kind == GameDef.KIND_CAVALRYCAMP)
					{
						spawnRange = 1;
					}
					// Each coordinate draws from the room's shared simRandom, so adding, removing
					// or reordering draws shifts every later random result in the room; the float
					// center is truncated to int before the offset is added.
					int x = (int)this._unit.CenterPos.x + this._unit.BattleRoom.simRandom.Range(-spawnRange, spawnRange);
					int z = (int)this._unit.CenterPos.z + this._unit.BattleRoom.simRandom.Range(-spawnRange, spawnRange);
					BattleUnit battleUnit = this._unit.BattleRoom.ReserveDeploySoldier(this._unit.UID, x, z, this._unit.ID);
					if (battleUnit == null)
					{
						break;
					}
					this._unit.BattleRoom.DecreaseCampCapacity(this._unit.ID, battleUnit.Kind);
					this._init_deploy_soldier_num--;
				}
				this.state = BattleAICamp.eState.CHECK_DEPLOY;
				break;
			}
			case BattleAICamp.eState.CHECK_DEPLOY:
				if (!this._unit.BattleRoom.CanRemoveCampCapacity(this._unit.ID, 1))
				{
					return AiStateReturn.NoCountState;
				}
				// The recharge starts only once capacity is available, so time spent waiting for
				// capacity does not count toward it.
				this.time_deploy = this._unit.BattleRoom.ElapsedTime + this.time_recharge;
				this.state = BattleAICamp.eState.WAIT_DEPLOY;
				break;
			case BattleAICamp.eState.WAIT_DEPLOY:
			{
				if (SyncData.IsT1OverT2(this.time_deploy, this._unit.BattleRoom.ElapsedTime))
				{
					break;
				}
				if (this._unit.BattleRoom.simulator.FrameHashLogger.active)
				{
					string s3 = string.Format("[WaitDeploy BattleAICamp : {0} kind:{1} Lv:{2} Hp:{3}]", new object[]
					{
						this._unit.CurPlayer.NickName,
						this._unit.Kind,
						this._unit.Level,
						this._unit.HP
					});
					this._unit.BattleRoom.simulator.FrameHashLogger.Log(this._unit.BattleRoom.SIMFRAME, this._unit.BattleRoom.ELAPSEDTIME, s3);
				}
				// This spawn uses an offset range of 2 for every camp kind; a null result still
				// returns to CHECK_DEPLOY, which starts a new recharge.
				BattleUnit battleUnit2 = this._unit.BattleRoom.ReserveDeploySoldier(this._unit.UID, (int)this._unit.CenterPos.x + this._unit.BattleRoom.simRandom.Range(-2, 2), (int)this._unit.CenterPos.z + this._unit.BattleRoom.simRandom.Range(-2, 2), this._unit.ID);
				if (battleUnit2 != null)
				{
					this._unit.BattleRoom.DecreaseCampCapacity(this._unit.ID, battleUnit2.Kind);
				}
				this.state = BattleAICamp.eState.CHECK_DEPLOY;
				break;
			}
			}
			return AiStateReturn.NoCountState;
		}
	}
}
