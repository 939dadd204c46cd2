/*
 * GridQuad attaches this MonoBehaviour to its quad to fade the material's _Color alpha linearly
 * between two values over a set time. Show starts a fade, Update moves it forward each frame and
 * resets the fields at the end, and a fade-out ends by deactivating the object.
 */
#pragma warning disable 618

using UnityEngine;

/// <summary>
/// grid quad display effect
/// </summary>
public class GridQuadFadeEffect : MonoBehaviour 
{
    private float mStart;
    private float mEnd;
    private float mDuration;
    private float mDelta;
    private float mFactor;
    private bool mPlay;

    private Material mGridMtr;
    /// <summary>
    /// Holds the target visibility of the latest Show call, not whether that fade has finished.
    /// </summary>
    private bool mIsShow = true;
    public string mGridShaderName;

    public bool IsShow
    {
        get { return mIsShow; }
    }

    void Start()
    {
        mGridMtr = GetComponent<MeshRenderer>().material;
        // On a shader mismatch only this component is removed, so GridQuad falls back to switching
        // the object on and off at once.
        if (mGridMtr == null || mGridMtr.shader != Shader.Find(mGridShaderName))
        {
            Debug.LogError("GridQuadTween: Grid needs " + mGridShaderName + ".shader");
            Destroy(this);
        }
    }

    void Update()
    {
        if (false == mPlay)
        {
            return;
        }

        mDelta += Time.deltaTime;
        // Lerp clamps t, so overshooting on the last frame is harmless. With duration 0.25 and
        // frames of 0.1 s, t runs 0.4, 0.8, 1.2, and the fade stops on the third frame.
        float t = mDelta / mDuration;
        mFactor = Mathf.Lerp(mStart, mEnd, t);

        Color color = mGridMtr.GetColor("_Color");
        color.a = mFactor;
        mGridMtr.SetColor("_Color", color);

        if (t >= 1.0f)
        {
            mPlay = false;

            mStart = 0.0f;
            mFactor = 0.0f;
            mEnd = 0.0f;
            mDuration = 0.0f;
            mDelta = 0.0f;

            if (!mIsShow)
            {      
                gameObject.SetActive(mIsShow);
            }
        }
    }

    public void Show(float start, float end, float duration, bool isShow)
    {
        mStart = Mathf.Clamp01(start);
        mFactor = mStart;
        mEnd = Mathf.Clamp01(end);
        mDuration = duration;
        mDelta = 0.0f;
        mPlay = true;
 
      
        mIsShow = isShow;
         if(isShow)
        {
            this.gameObject.SetActive(true);
        }
    }

    void OnDestroy()
    {
        // If destroyed during a fade, jumps straight to the target active state.
        if (mPlay)
        {
            gameObject.SetActive(mIsShow);
        }
    }
}
