/*
 * Wanders a dog around its doghouse. The reach is half the maximum attack range of unit-table
 * entry 58 at the dog's level; for example, a range of 10 lets it roam up to 5 units out on each
 * axis. Each attempt makes up to 1000 tries for a point that passes the cell check, nav cell
 * lookup and navmesh sample, and moves to the first one found.
 */
using UnityEngine;
using WelmeVel.Framework.ActiveState;
using BaseTable;

public class TerritoryAIPoongSan : TerritoryAIOrder
{
    private TerritoryPoongSanDog _unit;
    private float _nextUpdateTime;
    private float move_range;

    public TerritoryAIPoongSan(TerritoryPoongSanDog unit)
    	: base()
    {
        _unit = unit;

        move_range = NrTSingleton<TableUnitInfo>.Instance.Get(58, _unit.level, NrUnitInfoType.SIEGE).AttackRangeMax / 2;
    }

    public override bool Execute(IActiveStateContainer asc)
    {
        if (Time.time < _nextUpdateTime)
            return true;
        // The 2–4 s value set here is replaced by the fixed 8 s at the end, whether or not a point
        // was found.
        _nextUpdateTime = Time.time + UnityEngine.Random.Range(2.0f, 4.0f);

        // The loop stops at the first valid point; if none of the 1000 tries passes, the dog does
        // not move this time.
        for (int i = 0; i < 1000; ++i)
        {
            float x = UnityEngine.Random.Range(move_range, -move_range) + _unit.baseObj.doghouse_PosX;
            float z = UnityEngine.Random.Range(move_range, -move_range) + _unit.baseObj.doghouse_PosY;

            if (_unit.check_cell(x, z) == false)
            {
                continue;
            }

            Vector3 goal = new Vector3(x, _unit.baseObj.CenterPos.y, z);
            if (_unit.baseObj.Agent.navService.GetCell(goal) == null)
            {
                continue;
            }

            NavMeshHit hit;
            if (!NavMesh.SamplePosition(goal, out hit, 1f, -1))
            {
                continue;
            }

            _unit.baseObj.MoveTo(hit.position, true);

            break;
        }

        _nextUpdateTime = Time.time + 8;

        return true;
    }
}
