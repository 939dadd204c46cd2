/*
 * Holds an order for a unit with a 1000-second interval that takes no action: Execute returns
 * ReleaseState once the unit is dead and NoCountState otherwise, so it only idles in the queue.
 */
namespace Simulator
{
	public class BattleAINatural : BattleAIOrder
	{		
		public BattleAINatural( BattleUnit unit )
		{
			_unit = unit;
			_room = unit.BattleRoom;
			
			_interval = 1000.0f;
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
			
			if ( IsSkipByInterval() )
			{
				return AiStateReturn.NoCountState;
			}
			
			return AiStateReturn.NoCountState;
		}
	}
}
