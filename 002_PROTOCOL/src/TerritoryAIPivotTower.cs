/*
 * Turns a territory unit toward a random point, with x and z between 0 and 128, every 3–5 seconds.
 * The interval is re-rolled after each turn, and Execute always returns true.
 */
using UnityEngine;
using WelmeVel.Framework.ActiveState;

public class TerritoryAIPivotTower : TerritoryAIOrder
{
    private float _start;

    public TerritoryAIPivotTower(CTerritoryUnit unit)
    {
        NDebug.Log("TerritoryAIPivotTower Make");
        hr = unit;
        _interval = Random.Range(3.0f, 5.0f);
    }

    public override bool Execute(IActiveStateContainer asc)
    {
        if (Time.time < _start + _interval)
            return true;
        _start = Time.time;
        _interval = Random.Range(3.0f, 5.0f);
        NDebug.Log("TerritoryAIPivotTower Execute");

        hr.baseObj.LookTo(new Vector3(Random.Range(0.0f, 128.0f), 0.0f, Random.Range(0.0f, 128.0f)), 0.5f);

        return true;
    }
}
