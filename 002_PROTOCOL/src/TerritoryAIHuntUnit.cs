/*
 * Roams a ground hunt unit. Each Execute asks TerritoryAIUtil for a nature-cell goal within 7.5
 * units, throttled to every 2–4 seconds, and moves there when one is returned. It always returns
 * true.
 */
using UnityEngine;
using WelmeVel.Framework.ActiveState;

public class TerritoryAIHuntUnit : TerritoryAIOrder
{
    private CHuntUnit _unit;

    private float _nextUpdateTime;

    public TerritoryAIHuntUnit(CHuntUnit unit)
    	: base()
    {
        _unit = unit;
    }

    public override bool Execute(IActiveStateContainer asc)
    {
        Vector3 goal = Vector3.zero;
        if (TerritoryAIUtil.FindTargetNaturePos(_unit.baseObj, new TerritoryAIUtil.CheckCellFunc(_unit.check_cell), 8, 7.5f, ref goal, ref _nextUpdateTime))
        {
            _unit.baseObj.MoveTo(goal, false);
        }

        return true;
    }
}
