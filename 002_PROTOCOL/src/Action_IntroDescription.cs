/*
 * Holds the trigger for a fixed 2.7 real seconds from Init. Execute does no per-frame work, and
 * IsNext reports true once that time has passed.
 */
using UnityEngine;

public class Action_IntroDescription : EventTriggerSystem.Action
{
    private float StartTime = 0;
    private float PlayTime = 2.7f;
    
    public Action_IntroDescription()
    {

    }

    public override void OnActive()
    {

    }

    public override void Init()
    {
        StartTime = Time.realtimeSinceStartup;
        MainCameraController mainCam = Camera.main.GetComponent<MainCameraController>();
        if (mainCam != null)
        {
        }
    }
    public override bool Execute()
    {
        return false;
    }
    public override bool IsNext()
    {
        // Taking the absolute difference makes the check independent of the order of the
        // subtraction.
        if (Mathf.Abs(StartTime - Time.realtimeSinceStartup) >= PlayTime)
            return true;
        return false;
    }

    public override string GetComment()
    {
        return string.Format("퀘스트 입장 연출을 시작한다");
    }
}
