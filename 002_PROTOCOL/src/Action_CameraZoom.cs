/*
 * Zooms the camera until its height reaches a target height, clamped to the controller's minimum
 * and maximum. Init chooses the direction by comparing the current height with the target. Execute
 * then changes the camera size each frame by a step that eases towards ZOOM_SENS, and returns
 * false once the target is reached or passed.
 */
using UnityEngine;

public class Action_CameraZoom : EventTriggerSystem.Action
{
    public float InputHeight_25_110;    
    public float ZOOM_SENS = 1.0f;

    float Addsize;
    bool ZoomInCheck;
    private MainCameraController MainCamController;
    public Action_CameraZoom()
    {

    }
    public override void Init()
    {
        MainCamController = Camera.main.GetComponent<MainCameraController>();
        if (MainCamController == null)
        {
            foreach (Camera cam in Camera.allCameras)
            {
                MainCamController = cam.GetComponent<MainCameraController>();
                if (MainCamController != null)
                    break;
            }
        }

        if (MainCamController == null)
            return;

        // Being above the target means the size step is subtracted; at or below it, the step is
        // added. The direction is chosen before the target is clamped.
        if(MainCamController.Height > InputHeight_25_110)
        {
            ZoomInCheck = true;
        }
        else
        {
            ZoomInCheck = false;
        }

        if (InputHeight_25_110 > MainCamController.HEIGHT_Max)
        {
            InputHeight_25_110 = MainCamController.HEIGHT_Max;
        }
        else if (InputHeight_25_110 < MainCamController.HEIGHT_Min)
        {
            InputHeight_25_110 = MainCamController.HEIGHT_Min;
        }
        
        Addsize = 0;
    }
    public override bool Execute()
    {
        if (MainCamController != null)
        {
            // Addsize starts at 0 and moves a deltaTime fraction of the way to ZOOM_SENS each
            // frame; at 60 frames per second with ZOOM_SENS 1, the first step is about 0.017.
            Addsize = Mathf.Lerp(Addsize, ZOOM_SENS, Time.deltaTime);

            if (ZoomInCheck == false)
            {
                if (MainCamController.Height >= InputHeight_25_110)
                {
                    return false;
                }

                MainCamController.AddCamSize(Addsize);
                
            }
            else
            {
                // Comparing with <= rather than == ends the zoom even when a step overshoots the
                // target.
                if (MainCamController.Height <= InputHeight_25_110)
                {
                    return false;
                }

                MainCamController.AddCamSize(-Addsize);
            }                 
        }
        else
        {
            return false;
        }

        return true;
    }
    public override bool IsNext()
    {
        return true;
    }

    public override string GetComment()
    {
        return string.Format("카메라를 {0}위치로 ZOOM 시킨다.", InputHeight_25_110);
    }
}
