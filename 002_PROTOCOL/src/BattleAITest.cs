/*
 * Test order that moves a unit able to move toward a fixed map position. It returns false after a
 * single Execute call.
 */
using UnityEngine;
using WelmeVel.Framework.ActiveState;

public class BattleAITest : BattleAIOrder
{

    public BattleAITest(BattleUnit unit)
    {
        _unit = unit;
    }

    public override bool Execute(IActiveStateContainer asc)
    {
        if (_unit.MoveSpeed > 0)
        {
            _unit.MoveTo(new Vector3(5.0f, 0.0f, 60.0f));
        }

        return false;
    }
}
