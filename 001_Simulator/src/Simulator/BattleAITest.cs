/*
 * An order that returns ReleaseState on its first Execute, so a queue drops it after one pass
 * without touching the unit.
 */
namespace Simulator
{
    using UnityEngine;
    
    public class BattleAITest : BattleAIOrder
    { 
        public BattleAITest( BattleUnit unit )
        {
            _unit = unit;
			_room = unit.BattleRoom;
        }

        public override AiStateReturn Execute(IAiStateContainer asc)
        {
            return AiStateReturn.ReleaseState; 
        }
    }
}
