/*
 * Hides the scene object named road in Init, does nothing when GameObject.Find returns no active
 * object of that name, and lets the trigger continue at once.
 */
using UnityEngine;

public class Action_OffTerritoryRoad : EventTriggerSystem.Action
{
    public Action_OffTerritoryRoad()
    {

    }

    public override void Init()
    {
        GameObject go_road = GameObject.Find("road");
        if (go_road == null) return;

        go_road.SetActive(false);
    }

    public override bool Execute()
    {
        return false;
    }
    public override bool IsNext()
    {
        return true;
    }

    public override string GetComment()
    {
        return string.Format("영지 길 출력 제어");
    }
}
