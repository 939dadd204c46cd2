/*
 * Shows the same map point marker as its base, but the trigger advances only after the base
 * IsOverTime check reports that ShowTime has passed.
 */
using UnityEngine;

public class Action_MapPointShowWait : Action_MapPointShow
{
    public Action_MapPointShowWait()
    {

    }
    public override string GetComment()
    {
        return string.Format("X:{0} Y:{1}에 {2} 초간 표시하며 기다린다.", X.ToString(), Y.ToString(), ShowTime.ToString());
    }
    public override bool IsNext()
    {
        return IsOverTime();
    }
}
