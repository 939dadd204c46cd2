/*
 * Roams a flying hunt unit the same way as the ground version. Each Execute requests a nature-cell
 * goal within 7.5 units, throttled to every 2–4 seconds, and moves there when one comes back.
 */
using UnityEngine;
using WelmeVel.Framework.ActiveState;

public class TerritoryAIHuntUnitFly : TerritoryAIOrder
{
    private CHuntUnit _unit;

    private float _nextUpdateTime;

    public TerritoryAIHuntUnitFly(CHuntUnit unit)
    	: base()
    {
        _unit = unit;

        // On creation, starts the fly-up animation and, when a body exists, turns the body to face
        // along the agent's facing direction.
        _unit.baseObj.PlayAnimation(GameDef.eAni.FLY_UP);
        if (_unit.baseObj.body != null)
        {
            _unit.baseObj.body.transform.LookAt(_unit.baseObj.baseGO.transform.position + _unit.baseObj.GetAgent().faceDirection);
        }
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
