/*
 * Asks the camera controller in Init to move to X, Y over MoveTime seconds, converting the integer
 * coordinates to floats. Execute does no per-frame work, and IsNext lets the trigger continue
 * immediately.
 */
using UnityEngine;

public class Action_CameraMove : EventTriggerSystem.Action
{
    public int X = 0;
    public int Y = 0;
    public float MoveTime = 1.0f;
    public Action_CameraMove()
    {

    }
    public override void Init()
    {

        MainCameraController mainCamController = GlobalFunc.GetCamera();
        mainCamController.MoveCamera((float)X, (float)Y, MoveTime);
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
        return string.Format("카메라를 X:{0} Y:{1}로 {2}초에 움직인다.", X.ToString(), Y.ToString(), MoveTime.ToString());
    }
}
