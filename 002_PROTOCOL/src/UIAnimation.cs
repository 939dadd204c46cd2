/*
 * Runs open and close transitions for UI panels, chosen by the panel's tag, using NGUI tweens and
 * the UIShadedLayer behind the panel. A ShadedLayer panel opens with a bouncing scale and a
 * fade-in. It closes by scaling and fading out, then is deactivated and its layer hidden. A
 * BlackBackGround panel opens on an opaque black layer with no tween and closes after a brief fade
 * of that layer.
 */
using UnityEngine;
using System.Collections;

public class UIAnimation : MonoBehaviour
{
    //애니메이션은 0~1로 보간된다.

    static System.Collections.Generic.Dictionary<string, int> hx;
    static System.Collections.Generic.Dictionary<string, int> hy;
    static System.Collections.Generic.Dictionary<string, int> hz;

    /// <summary>
    /// Returns true only when a coroutine for an animated transition was started. Any other style
    /// or tag returns false.
    /// </summary>
    public bool UIAnimationCheck(GameObject UIObject, string AnimationStlye, TsLoadRequest.LoadType eLoadType = TsLoadRequest.LoadType.None)
    {
        if (null == UIObject)
        {
            return false;
        }

        string tag = string.Empty;
        if (null == UIObject)
        {
            return false;
        }

        tag = UIObject.tag;

        // Style matching ignores case. After that, the tag rather than the style picks the
        // transition.
        switch (AnimationStlye.ToLower())
        {
            case "open":
                {
                    return UIAnimationOpen(UIObject, tag, eLoadType);
                }
            case "close":
                {
                    return UIAnimationClose(UIObject, tag);
                }
        }

        return false;
    }

    public bool UIAnimationOpen(GameObject UIObject, string tag, TsLoadRequest.LoadType eLoadType = TsLoadRequest.LoadType.None)
    {

        switch (tag)
        {
            case "ShadedLayer":
                {
                    NrTSingleton<UIShadedLayer>.Instance.SetLoaderType(eLoadType);

                    //백그라운드 컬러 설정
                    NrTSingleton<UIShadedLayer>.Instance.SetColor(UIObject, new Color(0f, 0f, 0f, 125f / 256f));

                    // The layer is tinted black at 125/256 alpha, about 0.49, before it is shown
                    // and the fade coroutine starts.
                    NrTSingleton<UIShadedLayer>.Instance.Show(UIObject);
                    StartCoroutine(OpenPanel_DelayAnimation(UIObject, true));
                    return true;
                }

            case "BlackBackGround":
                {
                    NrTSingleton<UIShadedLayer>.Instance.SetLoaderType(eLoadType);

                    //백그라운드 컬러 설정
                    NrTSingleton<UIShadedLayer>.Instance.SetColor(UIObject, Color.black);

                    NrTSingleton<UIShadedLayer>.Instance.Show(UIObject);
                    // The opaque layer is shown with no tween, so false is returned even though
                    // the panel opened.
                    return false;
                }
        }
        return false;
    }

    public bool UIAnimationClose(GameObject UIObject, string tag)
    {
        switch (tag)
        {
            case "ShadedLayer":
                {
                    StartCoroutine(ClosePanel_DelayAnimation(UIObject, false));
                    return true;
                }
            case "BlackBackGround":
                {
                    StartCoroutine(Close_BlackBackgroundAnimation(UIObject, 0.05f));
                    return true;
                }
        }
        return false;
    }

    public float UI_Animation_ScaleOut(GameObject obj, float Start, float End, float duration = 0.38f)
    {
        if (null == obj)
        {
            return 0f;
        }

        // Start and End are factors of the current x scale, applied to all three axes, so a
        // non-uniform scale becomes uniform. With x = 2, Start 0.9 and End 1 give a tween from 1.8
        // to 2.
        float flStartDelta = (float)(obj.transform.localScale.x * Start);
        float flEndDelta = (float)(obj.transform.localScale.x * End);

        Vector3 vstartScale = new Vector3((float)flStartDelta, (float)flStartDelta, (float)flStartDelta);
        Vector3 vEndScale = new Vector3((float)flEndDelta, (float)flEndDelta, (float)flEndDelta);
        // The curve overshoots to 1.6 at 0.3, swings back to 0.85 at 0.65 and settles on 1, which
        // gives a bounce past the end scale.
        AnimationCurve animationCurve = new AnimationCurve(
            new Keyframe(0f, 0f, 0f, 8f),
            new Keyframe(0.3f, 1.6f, 0f, 0.2f),
            new Keyframe(0.65f, 0.85f, 0f, 0.2f),
            new Keyframe(1f, 1f, -0.1f, 0f)
            );

        obj.transform.localScale = vstartScale;
        if (null != obj.GetComponent<TweenScale>())
        {
            // Removes any earlier TweenScale so that its curve and progress do not carry into the
            // new tween.
            DestroyImmediate(obj.GetComponent<TweenScale>(), true);
        }

        TweenScale tweenScale = TweenScale.Begin(obj, duration, vEndScale);
        tweenScale.animationCurve = animationCurve;
        return duration;

    }

    float UI_Animation_ScaleIn(GameObject obj, float Start, float End, float duration = 0.2f)
    {
        if (null == obj)
        {
            return 0f;
        }

        float flStartDelta = (float)(obj.transform.localScale.x * Start);
        float flEndDelta = (float)(obj.transform.localScale.x * End);

        Vector3 vstartScale = new Vector3((float)flStartDelta, (float)flStartDelta, (float)flStartDelta);
        Vector3 vEndScale = new Vector3((float)flEndDelta, (float)flEndDelta, (float)flEndDelta);
        // The curve reaches 1 at 0.4 and ends at -1. NGUI blends from and to linearly by this
        // value, so with factors 1 and 1.05 the panel grows to 1.05 and then ends at 2 × 1 - 1.05
        // = 0.95 of its scale.
        AnimationCurve animationCurve = new AnimationCurve(
            new Keyframe(0f, 0f, 0f, 6f),
            new Keyframe(0.4f, 1f, 0f, 0f),
            new Keyframe(1f, -1f, -3f, 0f)
            );



        obj.transform.localScale = vstartScale;

        if (null != obj.GetComponent<TweenScale>())
        {
            DestroyImmediate(obj.GetComponent<TweenScale>(), true);
        }

        TweenScale tweenScale = TweenScale.Begin(obj, duration, vEndScale);
        tweenScale.animationCurve = animationCurve;
        return duration;
    }

    bool Fade_Animation(GameObject GO, float Begin, float End, float duration)
    {
        if (null == GO)
        {
            // A null target, such as a missing layer clone, is skipped. The method returns true in
            // every case.
            return true;
        }
        TweenAlpha ta = GO.GetComponent<TweenAlpha>();
        if (ta)
            DestroyImmediate(GO.GetComponent<TweenAlpha>(), true);

        // Any earlier TweenAlpha has been removed. Setting from after Begin makes the fade start
        // at Begin rather than at the current alpha.
        ta = TweenAlpha.Begin(GO.gameObject, duration, End);
        ta.from = Begin;
        return true;
    }

    IEnumerator OpenPanel_DelayAnimation(GameObject UIObject, bool active)
    {
        // The scale before the tween is kept so it can be restored exactly once the bounce ends.
        float currentUIObjectScaleX = UIObject.transform.localScale.x;
        Vector3 ScaleVectorResult = new Vector3(currentUIObjectScaleX, currentUIObjectScaleX, currentUIObjectScaleX);

        float duration = UI_Animation_ScaleOut(UIObject, 0.9f, 1f, 0.3f);
        Fade_Animation(UIObject, 0f, 1f, duration);
        Fade_Animation(NrTSingleton<UIShadedLayer>.Instance.GetShadedLayerClone(UIObject), 0f, 1f, duration);

        yield return new WaitForSeconds(duration);

        UIObject.transform.localScale = ScaleVectorResult;
    }

    IEnumerator ClosePanel_DelayAnimation(GameObject UIObject, bool active)
    {
        float currentUIObjectScaleX = UIObject.transform.localScale.x;
        Vector3 ScaleVectorResult = new Vector3(currentUIObjectScaleX, currentUIObjectScaleX, currentUIObjectScaleX);

        float duration = UI_Animation_ScaleIn(UIObject, 1f, 1.05f, 0.2f);
        Fade_Animation(UIObject, 1f, 0f, duration);
        Fade_Animation(NrTSingleton<UIShadedLayer>.Instance.GetShadedLayerClone(UIObject), 1f, 0f, duration);

        yield return new WaitForSeconds(duration);

        // Restoring the scale matters because the next open computes its factors from the current
        // x scale.
        NGUITools.SetActive(UIObject, active);
        UIObject.transform.localScale = ScaleVectorResult;

        NrTSingleton<UIShadedLayer>.Instance.Hide(UIObject);
    }

    IEnumerator Close_BlackBackgroundAnimation(GameObject UIObject, float duration)
    {
        // The fade starts at 0.3 alpha, whatever the layer's current alpha is.
        Fade_Animation(NrTSingleton<UIShadedLayer>.Instance.GetShadedLayerClone(UIObject), 0.3f, 0f, duration);

        yield return new WaitForSeconds(duration);

        NGUITools.SetActive(UIObject, false);
        NrTSingleton<UIShadedLayer>.Instance.Hide(UIObject);
    }
}
