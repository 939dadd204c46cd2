/*
 * Sets the camera controller's lock flag to isCameraLock once in Init and lets the trigger move on
 * at once, because IsNext always returns true.
 */
using UnityEngine;

public class Action_CameraLock : EventTriggerSystem.Action
{
    public bool isCameraLock = false;
    public Action_CameraLock()
    {

    }


    public override void Init()
    {
        GlobalFunc.GetCamera().SetCameraLock(isCameraLock);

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
        return string.Format("카메라 잠금을 {0} 시킨다 ", isCameraLock);
    }
}
