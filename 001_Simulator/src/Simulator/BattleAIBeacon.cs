/*
 * Drives a unit that spawns soldiers from its camp capacity as a small state machine. An unbuilt
 * unit starts in INIT_DEPLOY and reserves soldiers near its centre until capacity or the
 * reservation runs out. It then alternates CHECK_DEPLOY, which schedules the next spawn one
 * recharge time ahead, and WAIT_DEPLOY, which reserves one soldier. A built unit stays in
 * DEACTIVITY. Execute returns NoCountState while the unit lives, so it never counts against the
 * queue's per-pass budget, and ReleaseState once the unit is dead.
 */
namespace Simulator
{
	public class BattleAIBeacon : BattleAIOrder
	{
		enum eState
		{
			DEACTIVITY,
			INIT_DEPLOY,
			CHECK_DEPLOY,
			WAIT_DEPLOY,
		}
	
		float time_recharge;
		float time_deploy;
		eState state;
		
		public BattleAIBeacon( BattleUnit unit, float interval )
		{
			_unit = unit;
			_room = unit.BattleRoom;
			
			_interval = interval;
			
			if ( unit.IsBuild == false )
			{
				// The recharge time comes from the camp capacity table for entry 9 at this unit's
				// level, and is only read for unbuilt units.
				time_recharge = NrTSingleton<BaseTable.TableCampCapacity>.Instance.GetRechargeTime( 9, unit.Level );
				state = eState.INIT_DEPLOY;
			}
			else
			{
				// Nothing in Execute leaves DEACTIVITY, so a built unit only idles until it dies.
				state = eState.DEACTIVITY;
			}
		}
		
		public override AiStateReturn Execute(IAiStateContainer asc)
		{
			// unit is dead?
			if (_unit.Dead)
				return AiStateReturn.ReleaseState;
			
			// is unit natural ?
			if ( _unit.CurPlayer != null &&
				_unit.CurPlayer.PLAYERTYPE == BattlePlayer.eType.NATURAL )                 
			{
				return AiStateReturn.NoCountState;
			}
			
			// stop update.
			if ( _unit.stopUpdate )
				return AiStateReturn.NoCountState;
			
			// interval
			if (IsSkipByInterval())
			{
				return AiStateReturn.NoCountState;
			}
				
			switch( state )
			{
			case eState.DEACTIVITY :
				return AiStateReturn.NoCountState;
				
			// initial
			case eState.INIT_DEPLOY :
				while( _unit.BattleRoom.CanRemoveCampCapacity( _unit.ID, 1  ) == true )
				{
					if( _unit.BattleRoom.simulator.FrameHashLogger.active ) {
						string logstr = string.Format( "[InitDeploy BattleAIBeacon : {0} kind:{1} Lv:{2} Hp:{3}]",_unit.CurPlayer.NickName,_unit.Kind,_unit.Level,_unit.HP );
						_unit.BattleRoom.simulator.FrameHashLogger.Log( _unit.BattleRoom.SIMFRAME, _unit.BattleRoom.ELAPSEDTIME, logstr );
					}	
					
					
					// The spawn point is the unit's centre truncated to int plus a simRandom
					// offset from Range(-2, 2) on each axis.
					BattleUnit spawned = _unit.BattleRoom.ReserveDeploySoldier( _unit.UID, 
					                                                           (int)_unit.CenterPos.x + _unit.BattleRoom.simRandom.Range( -2, 2 ), 
					                                                           (int)_unit.CenterPos.z + _unit.BattleRoom.simRandom.Range( -2, 2 ), 
					                                                            _unit.ID ); 
					// A failed reservation ends the loop, since capacity would not drop and the
					// while condition would stay true.
					if( spawned == null ) break;
					_unit.BattleRoom.DecreaseCampCapacity( _unit.ID, spawned.Kind );
				}
				state = eState.CHECK_DEPLOY;
				break;

			case eState.CHECK_DEPLOY :
				// Stays here while no capacity can be removed; once it can, the next spawn time is
				// fixed at now plus the recharge time, e.g. 30.0 + 5.0 = 35.0.
				if( _unit.BattleRoom.CanRemoveCampCapacity( _unit.ID, 1 ) == false )
				{
					return AiStateReturn.NoCountState;
				}
				
				//================================================================================
				// check time
				//================================================================================
				time_deploy = _unit.BattleRoom.ElapsedTime + time_recharge;
				state = eState.WAIT_DEPLOY;
				break;
				
			case eState.WAIT_DEPLOY :
				if( SyncData.IsT1OverT2( time_deploy, _unit.BattleRoom.ElapsedTime ) == false )
				{
					return AiStateReturn.NoCountState;
				}
				
				if( _unit.BattleRoom.simulator.FrameHashLogger.active ) {
					string logstr = string.Format( "[WaitDeploy BattleAIBeacon : {0} kind:{1} Lv:{2} Hp:{3}]",_unit.CurPlayer.NickName,_unit.Kind,_unit.Level,_unit.HP );
					_unit.BattleRoom.simulator.FrameHashLogger.Log( _unit.BattleRoom.SIMFRAME, _unit.BattleRoom.ELAPSEDTIME, logstr );
				}	
				
				
				BattleUnit unit = _unit.BattleRoom.ReserveDeploySoldier( _unit.UID, 
				                                                        (int)_unit.CenterPos.x + _unit.BattleRoom.simRandom.Range( -2, 2 ), 
				                                                        (int)_unit.CenterPos.z + _unit.BattleRoom.simRandom.Range( -2, 2 ), 
				                                                        _unit.ID ); 
				
				// A null reservation leaves capacity untouched but still returns to CHECK_DEPLOY,
				// so the next try waits another recharge.
				if( unit != null )
				{
					_unit.BattleRoom.DecreaseCampCapacity( _unit.ID, unit.Kind );
				}
					
				state = eState.CHECK_DEPLOY;	
				break;
			}
			
			// normal turn to end
			return AiStateReturn.NoCountState;
		}		
	}
}
