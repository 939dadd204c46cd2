/*
 * Keeps the building-pointing behaviour of its base action, but the trigger only advances once the
 * inherited IsOverTime check returns true.
 */
using UnityEngine;

public class Action_BuildingPointShowWait : Action_BuildingPointShow
{
    public Action_BuildingPointShowWait()
    {

    }

    public override bool IsNext()
    {
        return IsOverTime();
    }

    public override string GetComment()
    {
        return string.Format("{0} 건물을 {1}초간 가르키며 기다린다.", Building, ShowTime.ToString());
    }
}
