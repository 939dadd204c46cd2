/*
 * Fades a UI object from full alpha to 0.1 as a disable pattern, then deactivates it. Awake
 * prepares a disabled TweenAlpha, PlayDisablePattern restarts it, and the tween's finish callback
 * ends the pattern.
 */
using UnityEngine;

public class DPFadeOut : UIDisablePatternBase
{
    [SerializeField]
    float _delay = 0f;
    [SerializeField]
    UITweener.Method _tweenAni = UITweener.Method.EaseIn;
    [SerializeField]
    float _duration = 3f;

    TweenAlpha _tweenAlpha = null;

    void Awake()
    {
        AddTweenAlpha();
        InitTweenAlpha();
    }

    public override void PlayDisablePattern()
    {
        base.PlayDisablePattern();

        PlayTweenAlpha();
    }

    public override void EndDisablePatternExit()
    {
        base.EndDisablePatternExit();
        
        // Restores full alpha after the fade so the object is opaque the next time it is enabled.
        _tweenAlpha.value = 1f;
    }


#region AddTweenAlpha
	void AddTweenAlpha()
	{
		if(_tweenAlpha != null)return;
		
		_tweenAlpha = gameObject.AddComponent<TweenAlpha>();
	}

	void InitTweenAlpha()
	{
        if(_tweenAlpha == null)return;

        _tweenAlpha.from = 1f;
        _tweenAlpha.to = 0.1f;
        _tweenAlpha.method = _tweenAni;
        _tweenAlpha.delay = _delay;
        _tweenAlpha.duration = _duration;
        _tweenAlpha.style = UITweener.Style.Once;
        EventDelegate.Set(_tweenAlpha.onFinished, new EventDelegate.Callback(EndDisablePattern));
        // Left disabled so that the fade runs only when PlayTweenAlpha enables it.
        _tweenAlpha.enabled = false;
	}

	void PlayTweenAlpha()
	{
		if(_tweenAlpha == null)return;
		
        _tweenAlpha.enabled = true;
        _tweenAlpha.ResetToBeginning();
	}
#endregion
}
