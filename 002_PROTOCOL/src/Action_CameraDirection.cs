/*
 * Tilts the main camera about its X axis by a clamped angle with an iTween rotation over PlayTime
 * seconds. It then holds the trigger until that many real seconds have passed since Init.
 */
using UnityEngine;

public class Action_CameraDirection : EventTriggerSystem.Action
{
    public float AddAngle_30 = 0;
    public float PlayTime = 0;
    private float _StartTime = 0;

    public Action_CameraDirection()
    {

    }

    public override void OnActive()
    {

    }

    public override void Init()
    {
        GameObject obj = GameObject.Find("Main Camera");
        if (null != obj)
        {
            // The added tilt is clamped to the range -30 to 30 degrees; for example, 45 becomes 30
            // and -50 becomes -30.
            if (AddAngle_30 > 30)
                AddAngle_30 = 30;
            if (AddAngle_30 < -30)
                AddAngle_30 = -30;
            Vector3 final_Angle = new Vector3(AddAngle_30, 0, 0);
            iTween.RotateAdd(obj, final_Angle, PlayTime);
            _StartTime = Time.realtimeSinceStartup;
        }
    }

    public override bool Execute()
    {
        return false;
    }
    public override bool IsNext()
    {
        if (Mathf.Abs(_StartTime - Time.realtimeSinceStartup) >= PlayTime)
            return true;
        return false;
    }

    public override string GetComment()
    {
        return string.Format(" {0}초 동안 카메라를 {1}도만큼 더 회전 시킨다", PlayTime, AddAngle_30);
    }
}
