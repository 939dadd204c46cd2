/*
 * Pulses this object's alpha between 1 and 0.1 as its ordinary pattern. Awake adds a PingPong
 * TweenAlpha and leaves it disabled. PlayOrdinaryPattern enables and rewinds the tween. Stop
 * returns the alpha to 1 and disables the tween.
 */
using UnityEngine;

public class OPFadeInFadeOutLoop : UIOrdinaryPatternBase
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
        AddTweenAlpha();
    }

    public override void PlayOrdinaryPattern()
    {
        base.PlayOrdinaryPattern();

        PlayTweenAlpha();
    }

    public override void Stop()
    {
        base.Stop();

        // Setting the value before disabling leaves the object fully opaque rather than wherever
        // the pulse stopped; Stop relies on Awake having created the tween.
        _tweenAlpha.value = 1.0f;
        _tweenAlpha.enabled = false;
    }

    #endregion

    //------------------------------------------------------------------------------------------------------------------
    #region TweenAlpha

    void AddTweenAlpha()
    {
        if (_tweenAlpha != null)
            return;

        _tweenAlpha = gameObject.AddComponent<TweenAlpha>();
        _tweenAlpha.from = 1.0f;
        _tweenAlpha.to = 0.1f;
        _tweenAlpha.method = _tweenAni;
        _tweenAlpha.delay = _delay;
        _tweenAlpha.duration = _duration;
        // PingPong keeps reversing between from and to, so one full pulse runs 1 to 0.1 and back,
        // each half taking _duration.
        _tweenAlpha.style = UITweener.Style.PingPong;

        EventDelegate.Set(_tweenAlpha.onFinished, new EventDelegate.Callback(EndOrdinaryPattern));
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
