/*
 * Wanders a merchant around its current position. Each attempt picks integer offsets from -10 to 9
 * on x and z, then drops the point unless the cell check, a nav cell lookup and a navmesh sample
 * within 1 unit all succeed.
 */
using UnityEngine;
using WelmeVel.Framework.ActiveState;

public class TerritoryAIMerchant : TerritoryAIOrder
{
    private CMerchant _unit;

    private float _nextUpdateTime;

    public TerritoryAIMerchant(CMerchant unit)
        : base()
    {
        _unit = unit;
    }

    public override bool Execute(IActiveStateContainer asc)
    {
        if (Time.time < _nextUpdateTime)
            return true;
        // A failed attempt retries after 2–4 seconds.
        _nextUpdateTime = Time.time + UnityEngine.Random.Range(2.0f, 4.0f);

        int dx = UnityEngine.Random.Range(-10, 10) + (int)_unit.GetUnitObj().CenterPos.x;
        int dy = UnityEngine.Random.Range(-10, 10) + (int)_unit.GetUnitObj().CenterPos.z;

        if (!_unit.check_cell(dx, dy))
            return true;

        Vector3 goal = new Vector3(dx, _unit.GetUnitObj().CenterPos.y, dy);
        if (_unit.GetUnitObj().Agent.navService.GetCell(goal) == null)
        {
            return true;
        }

        NavMeshHit hit;
        if (!NavMesh.SamplePosition(goal, out hit, 1f, -1))
        {
            return true;
        }

        _unit.GetUnitObj().MoveTo(hit.position, true);

        // After a successful move the next attempt waits a fixed 2 seconds.
        _nextUpdateTime = Time.time + 2f;
        return true;
    }
}
