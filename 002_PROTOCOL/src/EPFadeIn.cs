/*
 * Fades this object from 0.1 to full alpha once when its enable pattern plays. Awake records the
 * original transform through Init and adds a disabled TweenAlpha. PlayEnablePattern lets the base
 * restore the transform and then enables and rewinds the tween. When the tween finishes,
 * EndEnablePattern fires the end callback and starts any ordinary pattern on the object.
 */
using UnityEngine;

public class EPFadeIn : UIEnablePatternBase
{
    [SerializeField]
    private UITweener.Method _tweenAni = UITweener.Method.EaseIn;
    [SerializeField]
    private float _duration = 3.0f;
    [SerializeField]
    private float _delay = 0.0f;

    private TweenAlpha _tweenAlpha;

    //------------------------------------------------------------------------------------------------------------------
    #region Function

    void Awake()
    {
        Init();
        AddTweenAlph();
    }

    public override void PlayEnablePattern()
    {
        base.PlayEnablePattern();

        PlayTweenAlpha();
    }

    #endregion

    //------------------------------------------------------------------------------------------------------------------
    #region TweenAlpha

    void AddTweenAlph()
    {
        if (_tweenAlpha != null)
            return;

        _tweenAlpha = gameObject.AddComponent<TweenAlpha>();
        _tweenAlpha.from = 0.1f;
        _tweenAlpha.to = 1.0f;
        _tweenAlpha.method = _tweenAni;
        _tweenAlpha.delay = _delay;
        _tweenAlpha.duration = _duration;
        _tweenAlpha.style = UITweener.Style.Once;

        EventDelegate.Set(_tweenAlpha.onFinished, new EventDelegate.Callback(EndEnablePattern));
        // The tween is left disabled so it does not start when added; PlayTweenAlpha enables it.
        _tweenAlpha.enabled = false;
    }

    void PlayTweenAlpha()
    {
        if (_tweenAlpha == null)
            return;

        _tweenAlpha.enabled = true;
        _tweenAlpha.ResetToBeginning();
    }


    #endregion
}
