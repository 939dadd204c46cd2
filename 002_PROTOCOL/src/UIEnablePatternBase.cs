/*
 * Base for patterns that play when a UI object appears. Subclasses call Init in Awake to record
 * the local transform. PlayEnablePattern restores that transform and sets any TweenAlpha here to 1
 * before the subclass tween starts. EndEnablePattern fires the end callback, then starts the
 * UIOrdinaryPatternBase on this object, if there is one.
 */
using UnityEngine;

public class UIEnablePatternBase : UIPatternBase
{
    /// <summary>
    /// Defaults to Vector3.one, so playing before Init moves the object to (1,1,1).
    /// </summary>
    private Vector3 _originalPos = Vector3.one;
    private Quaternion _originalRotation = Quaternion.identity;
    private Vector3 _originalScale = Vector3.one;

    public virtual void PlayEnablePattern()
    {
        AlphaSetting();

        transform.localPosition = _originalPos;
        transform.localRotation = _originalRotation;
        transform.localScale = _originalScale;
    }

    public void EndEnablePattern()
    {
        EndPattern();
        Debug.Log("EnablePattern Done");

        PlayOrdinaryPattern();
    }

    protected void Init()
    {
        _originalPos = transform.localPosition;
        _originalRotation = transform.localRotation;
        _originalScale = transform.localScale;
    }

    void AlphaSetting()
    {
        TweenAlpha tweenAlpha = GetComponent<TweenAlpha>();

        if (tweenAlpha == null)
            return;

        tweenAlpha.value = 1f;
    }

    void PlayOrdinaryPattern()
    {
        UIOrdinaryPatternBase ordinaryPattern = GetComponent<UIOrdinaryPatternBase>();

        if (ordinaryPattern == null)
            return;

        ordinaryPattern.PlayOrdinaryPattern();
    }
}
