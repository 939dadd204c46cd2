/*
 * Marks a map point with the same arrow object and also moves the camera to that point over
 * Camera_MoveTime seconds. Unlike the plain map point action, it registers the arrow with
 * QuestManager as an effect object. The arrow is removed through InstantObjectManager on
 * deactivation. Execute runs until Point_ShowTime real seconds have passed since Init, while
 * IsNext lets the trigger continue at once.
 */
using UnityEngine;
using System;
using System.Timers;

public class Action_MapPointShowCameraMove : EventTriggerSystem.Action
{
    public float X = 0;
    public float Y = 0;
    public float Camera_MoveTime = 1f;
    public float Point_ShowTime = 3.0f;

    private GameObject _Arrow;
    private float _StartTime;
    private string _ArrowPath = "Interface/attack_range_large";

    public Action_MapPointShowCameraMove()
    {

    }

    public override void OnDeActive()
    {
        if (_Arrow != null)
        {
            InstantObjectManager.Remove(_ArrowPath, _Arrow);
            _Arrow = null;
        }
    }

    public override void Init()
    {
        Vector3 point = Vector3.zero;
        point.x = X;
        point.z = Y;
        // 바닥에서 위치 조정.
        point.y = 1;

        //Parent GameObject
        GameObject parent = GameObject.Find("@InstantObject");
        if (null == parent)
        {
            parent = new GameObject("@InstantObject");
            GameObject.DontDestroyOnLoad(parent);
        }

        //위치 표시 오브젝트 생성
        UnityEngine.Object obj = UIFormManager.Instance.__uiForm_Load_Non_Instantiate(_ArrowPath, "UI Root (2D)", TsLoadRequest.LoadType.None);

        _Arrow = GameObject.Instantiate(obj) as GameObject;
        if (null != _Arrow)
        {
            _Arrow.transform.position = point;
            _Arrow.transform.localScale = new Vector3(10, 10, 10);
            _Arrow.transform.parent = parent.transform;
            _Arrow.SetActive(true);

            // Registration happens only after instantiation succeeds, so QuestManager is never
            // given a null arrow here.
            NrTSingleton<QuestManager>.Instance.AddEffectObj(_Arrow);
        }

        // The show timer starts before the camera move is requested, so Point_ShowTime is counted
        // from Init, not from the end of the camera move.
        _StartTime = Time.realtimeSinceStartup;

        //카메라 움직임
        PublicMethod.CameraMoveToTerrainPos(X, Y, 0f, 0f, Camera_MoveTime);
    }

    public override bool Execute()
    {
        if (IsOverTime())
            return false;

        return true;
    }

    public override string GetComment()
    {
        return string.Format("카메라를 X:{0} Y:{1}로 {2}초동안 이동시킨 뒤 포인트 UI를 {3}초간 표시한다.", X.ToString(), Y.ToString(), Camera_MoveTime, Point_ShowTime.ToString());
    }

    public override bool IsNext()
    {
        return true;
    }

    protected bool IsOverTime()
    {
        if (Mathf.Abs(_StartTime - Time.realtimeSinceStartup) >= Point_ShowTime)
            return true;
        return false;
    }
}
