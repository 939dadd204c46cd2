/*
 * Marks a map point for ShowTime real seconds with an arrow object, loaded from a UI resource and
 * instantiated under a shared @InstantObject parent. Execute returns true until IsOverTime, while
 * IsNext lets the trigger continue at once. The arrow is removed through InstantObjectManager when
 * the action is deactivated.
 */
using UnityEngine;
using System;
using System.Timers;

public class Action_MapPointShow : EventTriggerSystem.Action
{
    public float X = 0;
    public float Y = 0;
    public float ShowTime = 3.0f;

    private GameObject _Arrow;
    private float _StartTime;
    private string _ArrowPath = "Interface/attack_range_large";

    public Action_MapPointShow()
    {

    }

    /// <summary>
    /// Removal is guarded and the reference is cleared, so a second deactivation does nothing.
    /// </summary>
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
            // The parent is created only when it is missing and is kept across scene loads, so
            // later actions find it by name.
            parent = new GameObject("@InstantObject");
            GameObject.DontDestroyOnLoad(parent);
        }

        //위치 표시 오브젝트 생성
        UnityEngine.Object obj = UIFormManager.Instance.__uiForm_Load_Non_Instantiate(_ArrowPath, "UI Root (2D)", TsLoadRequest.LoadType.None);

        _Arrow = GameObject.Instantiate(obj) as GameObject;
        if (null != _Arrow)
        {
            _Arrow.transform.position = point;
            // The arrow is scaled by 10 on each axis and placed at X, at height 1, with Y used as
            // world Z.
            _Arrow.transform.localScale = new Vector3(10, 10, 10);
            _Arrow.transform.parent = parent.transform;
            _Arrow.SetActive(true);
        }

        _StartTime = Time.realtimeSinceStartup;
    }

    public override bool Execute()
    {
        if (IsOverTime())
            return false;

        return true;
    }

    public override string GetComment()
    {
        return string.Format("X:{0} Y:{1}에 {2} 초간 표시한다.", X.ToString(), Y.ToString(), ShowTime.ToString());
    }

    public override bool IsNext()
    {
        return true;
    }

    /// <summary>
    /// The Wait subclass also uses this check as its advance condition.
    /// </summary>
    protected bool IsOverTime()
    {
        if (Mathf.Abs(_StartTime - Time.realtimeSinceStartup) >= ShowTime)
            return true;
        return false;
    }
}
