/*
 * Moves a lift unit to the wall side. Once it is within 1.5 units of the chosen goal, it stops,
 * locks its movement, adds a warp portal at the destination, opens the gate and puts every unit of
 * its team on the lift; the order then releases itself.
 */
namespace Simulator
{
	using UnityEngine;
	
	public class BattleAILift : BattleAIOrder
	{
		bool startMove = false;
		bool openGate = false;
		Vector3 goal = Vector3.zero;
		Vector3 dst = Vector3.zero;
		public BattleAILift( BattleUnit unit )
		{
			_unit = unit;
			_room = unit.BattleRoom;
			
			_interval = 1.0f;
		}
		
		public override AiStateReturn Execute(IAiStateContainer asc)
		{
			// unit is dead?
			if (_unit.Dead)
			{
				return AiStateReturn.ReleaseState; 
			}
			
			// is unit natural ?
			if ( _unit.CurPlayer != null &&
				_unit.CurPlayer.PLAYERTYPE == BattlePlayer.eType.NATURAL )                 
			{
				return AiStateReturn.NoCountState;
			}
			
			// unit state is doing nothing
			if (IsSkipByInterval() ||
				_unit.State == BattleUnit.eState.Buildup)
			{
				return AiStateReturn.NoCountState;
			}
			
			if (_unit.stopUpdate == true)
			{
				return AiStateReturn.NoCountState;
			}
			
			// If the unit went idle after a move started, the flag clears so the wall-side goal is
			// requested again.
			if (startMove == true && _unit.State == BattleUnit.eState.Idle && !_unit.NonMove)
			{
				startMove = false;
			}
			
			if ( startMove == false && openGate == false )
			{
				if (false == _unit.MoveToWallSide_New(_unit.CenterPos, out goal, out dst))
				{
					// When MoveToWallSide_New fails, CountState is returned, so each retry uses up
					// queue budget.
					return AiStateReturn.CountState;
				}
				startMove = true;
			}
			
			// inspect gate to open
			if ( NkUtil.Distance2DFromVec3( _unit.CenterPos, goal ) < 1.5f &&
				openGate == false )
			{
				_unit.simViewer.LookAt( dst );
				_unit.Stop();
				_unit.ForceNonMove = true;
				_unit.AddWarpPortal( dst );
				_unit.OpenGate();
				openGate = true;

				System.Collections.Generic.List<BattleUnit> unitList = _unit.BattleRoom.GetTeamUnitList(_unit.TeamID);
				foreach (BattleUnit battleunit in unitList)
				{
					battleunit.RideTheLift();
				}

				return AiStateReturn.ReleaseState;
			}
			
			
			return AiStateReturn.NoCountState;
		}
	}
}
