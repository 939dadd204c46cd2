/*
 * Shakes the camera controller every frame for ShakingTime real seconds, calling Shake with
 * ShakingAmount while Execute returns true, and stops by returning false.
 */
using UnityEngine;

public class Action_CameraShake : EventTriggerSystem.Action
{
    public float ShakingTime = 2.0f;
    public float ShakingAmount = 1.0f;

    private float _StartTime;
    private MainCameraController MainCamController;
    public Action_CameraShake()
    {

    }
    public override void Init()
    {
        MainCamController = Camera.main.GetComponent<MainCameraController>();
        if (MainCamController == null)
        {
            // If the main camera has no controller, the first camera in Camera.allCameras that has
            // one is used; if none does, Execute returns false at once and nothing shakes.
            foreach (Camera cam in Camera.allCameras)
            {
                MainCamController = cam.GetComponent<MainCameraController>();
                if (MainCamController != null)
                    break;
            }
        }
        _StartTime = Time.realtimeSinceStartup;

    }
    public override bool Execute()
    {
        if(MainCamController != null)
        {
            // Elapsed time comes from realtimeSinceStartup, so the shake length ignores
            // Time.timeScale.
            if (Mathf.Abs(_StartTime - Time.realtimeSinceStartup) < ShakingTime)
            {
                MainCamController.Shake(ShakingAmount);
                return true;
            }
            else
            {
                return false;
            }
        }
        
        return false;
    }
    public override bool IsNext()
    {
        return true;
    }

    public override string GetComment()
    {
        return string.Format("Camera를 {0}초 동안 {1}의 크기로 흔든다.", ShakingTime, ShakingAmount);
    }
}
