/*
 * Slides this UI object from beyond one screen edge to its starting local position when its enable
 * pattern plays. Awake records the original transform through Init and builds a disabled
 * TweenPosition. The tween's start point comes from the UIRoot's manual height and the screen
 * aspect. PlayEnablePattern lets the base class restore the transform and then restarts the tween.
 * When the tween finishes, EndEnablePattern fires the end callback and starts any ordinary pattern
 * on the same object.
 */
using UnityEngine;

public class EPAppear : UIEnablePatternBase
{
    enum AS_FROM_WAY
    {
        LEFT,
        RIIGHT,
        TOP,
        BOTTOM,
    }

    [SerializeField]
    private AS_FROM_WAY _asFromWay;
    [SerializeField]
    private UITweener.Method _tweenAni = UITweener.Method.BounceIn;
    [SerializeField]
    private float _duration = 1.0f;
    [SerializeField]
    private float _delay = 0.0f;

    private TweenPosition _tweenPos;

    //------------------------------------------------------------------------------------------------------------------
    #region Function

    void Awake()
    {
        Init();
        // Init runs first and stores the same local position that AddTweenPosition uses as the
        // tween end, so the reset in PlayEnablePattern and the tween's end point agree.
        AddTweenPosition();
    }

    public override void PlayEnablePattern()
    {
        base.PlayEnablePattern();

        PlayTweenPos();
    }

    #endregion

    //------------------------------------------------------------------------------------------------------------------
    #region TweenPostion

    void AddTweenPosition()
    {
        // 중복 방지
        if (_tweenPos != null)
            return;

        _tweenPos = gameObject.AddComponent<TweenPosition>();
        _tweenPos.from = GetAppearPoint();
        _tweenPos.to = transform.localPosition;
        _tweenPos.method = _tweenAni;
        _tweenPos.delay = _delay;
        _tweenPos.duration = _duration;
        _tweenPos.style = UITweener.Style.Once;

        // 이벤트 핸들러 등록.
        EventDelegate.Set(_tweenPos.onFinished, new EventDelegate.Callback(EndEnablePattern));
        // The tween is left disabled so it does not start when added; PlayTweenPos enables it.
        _tweenPos.enabled = false;
    }

    // 트윈 재생
    void PlayTweenPos()
    {
        if (_tweenPos == null)
            return;

        _tweenPos.enabled = true;
        // Rewinding makes every play start from the offscreen point, even after an earlier run.
        _tweenPos.ResetToBeginning();       
    }

    #endregion

    //------------------------------------------------------------------------------------------------------------------
    #region Calculator

    /// <summary> 포지셔닝 할 UI 오브젝트의 출현 좌표를 획득한다. </summary>
    Vector3 GetAppearPoint()
    {
        Vector3 screenPoint = GetScreenAppearPoint();
        Debug.Log("ScreenAppearPoint : " + screenPoint);
        return GetUIAppearPoint(screenPoint);
    }

    // 스크린 기준으로 출현할 최대 좌표를 구한다.
    Vector3 GetScreenAppearPoint()
    {
        Vector3 point = Vector3.zero;

        // Width is derived from the manual height and the screen aspect; for example, 720 on a
        // 1920x1080 screen gives 720 * 1920 / 1080 = 1280.
        float manualHeight = UICamera.mainCamera.transform.parent.GetComponent<UIRoot>().manualHeight;
        float manualWidth = manualHeight * Screen.width / Screen.height;

        // Returns the edge offset from the centre: half the height for TOP and BOTTOM, half the
        // width for LEFT and RIIGHT.
        if (_asFromWay == AS_FROM_WAY.BOTTOM)
            point = new Vector3(0f, -manualHeight / 2f, 0f);
        else if (_asFromWay == AS_FROM_WAY.TOP)
            point = new Vector3(0f, manualHeight / 2f, 0f);
        else if (_asFromWay == AS_FROM_WAY.RIIGHT)
            point = new Vector3(manualWidth / 2f, 0f, 0f);
        else if (_asFromWay == AS_FROM_WAY.LEFT)
            point = new Vector3(-manualWidth / 2f, 0f, 0f);

        return point;
    }

    // 스크린 기준 좌표를 UI 로컬 기준 좌표로 환산한다.
    Vector3 GetUIAppearPoint(Vector3 screenAppearPoint)
    {
        Vector3 point = Vector3.zero;

        float manualHeight = UICamera.mainCamera.transform.parent.GetComponent<UIRoot>().manualHeight;
        float manualWidth = manualHeight * Screen.width / Screen.height;

        // Adds another half size beyond the edge and keeps the other axes from the current local
        // position; for example, BOTTOM with height 720 gives y = -360 - 360 = -720.
        if (_asFromWay == AS_FROM_WAY.BOTTOM)
            point = new Vector3(transform.localPosition.x, screenAppearPoint.y - manualHeight / 2f, transform.localPosition.z);
        else if (_asFromWay == AS_FROM_WAY.TOP)
            point = new Vector3(transform.localPosition.x, screenAppearPoint.y + manualHeight / 2f, transform.localPosition.z);
        else if (_asFromWay == AS_FROM_WAY.RIIGHT)
            point = new Vector3(screenAppearPoint.x + manualWidth / 2f, transform.localPosition.y, transform.localPosition.z);
        else if (_asFromWay == AS_FROM_WAY.LEFT)
            point = new Vector3(screenAppearPoint.x - manualWidth / 2f, transform.localPosition.y, transform.localPosition.z);

        return point;
    }
        
    #endregion
}
