/*
 * Displays one tutorial message with an optional Next button, driven by the tutorial manager.
 * SetLabel shows the text and fades it in. Clicking Next hands control back to the manager's
 * Do_Next_Step. Binding saves the label's own TweenAlpha curve so every new message fades in with
 * the same curve.
 */
using UnityEngine;
using ValtaNix;

/// <summary>
/// PVP_UI TutorialDlg이다
/// </summary>
public class PVP_UITutorialDlg : UIForm
{
	#region member Variable

    GameObject m_GameObj_Default;
    UILabel m_Label_Default;
    UIButtonEx m_Btn_DefaultNext;
    AnimationCurve m_AniCurve_Default;

    Vector3 m_vecBtnOriginCenter;
    Vector3 m_vecBtnOriginSize;

    /// <summary>
    /// Holds the previous message so the fade only replays when the text actually changes.
    /// Repeating the same message doesn't flash it.
    /// </summary>
    string m_strPrevMsg = string.Empty;

    #endregion

    #region override Function

    public override void Open()
    {
        base.Open();
    }

    public override void Close()
    {
        base.Close();
    }

    public override void Hide()
    {
        base.Hide();
    }

    public override void Show()
    {
        base.Show();
    }

    public override void BindUIControls()
    {
        SetControlDefault();
    }

    public override void BindUIEvents()
    {
        BindEvent(m_Btn_DefaultNext, new EventDelegate.Callback(OnClick_Next));
    }

    #endregion

    #region Event Function
    void SetControlDefault()
    {
        Transform TransRoot = NkUtil.GetChildNoRecursive(UIObject.transform, "Default");
        m_GameObj_Default = TransRoot.gameObject;
        this.BindControl<UILabel>(TransRoot, ref m_Label_Default, "Label");
        // The curve stays null when the label has no TweenAlpha, and the fade then runs with a
        // null curve.
        TweenAlpha tweenAlpha = m_Label_Default.GetComponent<TweenAlpha>();
        if (null != tweenAlpha)
        {
            m_AniCurve_Default = tweenAlpha.animationCurve;
        }
        this.BindControl<UIButtonEx>(TransRoot, ref m_Btn_DefaultNext, "Btn_Next");
    }

    public void SetLabel(string a_strMsg, bool a_bIsEnableSkip)
    {
        // active
        m_GameObj_Default.SetActive(true);
        m_Btn_DefaultNext.gameObject.SetActive(a_bIsEnableSkip);
        // set label
        m_Label_Default.text = a_strMsg;
        // set tweenalpha
        if (false == m_strPrevMsg.Equals(a_strMsg))
        {
            // Fades the label from 0 to 0.8 alpha over 0.5 seconds, once.
            SetTweenAlpha(m_Label_Default.gameObject, m_AniCurve_Default, 0f, 0.8f, UITweener.Style.Once, 0.5f, null);
        }
        m_strPrevMsg = a_strMsg;
    }

    /// <summary>
    /// Enlarges only the Next button's collider so a click over a much larger area counts as Next.
    /// The button's look is unchanged.
    /// </summary>
    public void Set_Btn_FullSize()
    {
        BoxCollider boxCollider = m_Btn_DefaultNext.GetComponent<BoxCollider>();

        if (boxCollider != null)
        {
            boxCollider.center = new Vector3(-700f, -500f, 0f);
            boxCollider.size = new Vector3(3000f, 2000f, 1f);
        }
    }

    public void Set_Depth_First()
    {
        UIPanel MyPanel = UIObject.GetComponent<UIPanel>();
        MyPanel.depth = 80;
    }

    /// <summary>
    /// Destroys any existing TweenAlpha and adds a fresh one so each call restarts from `from`. It
    /// ignores time scale so the fade runs even when the game's time scale is changed.
    /// </summary>
    void SetTweenAlpha(GameObject go, AnimationCurve animationCurve, float from, float to, UITweener.Style style, float duration, EventDelegate.Callback eventDelegate)
    {
        TweenAlpha tweenAlpha = go.GetComponent<TweenAlpha>();

        if (null != tweenAlpha)
        {
            DestroyImmediate(tweenAlpha);
        }
        tweenAlpha = go.AddComponent<TweenAlpha>();

        if (null != tweenAlpha)
        {
            tweenAlpha.animationCurve = animationCurve;
            tweenAlpha.from = from;
            tweenAlpha.to = to;
            tweenAlpha.style = style;
            tweenAlpha.duration = duration;
            tweenAlpha.ignoreTimeScale = true;
            if (null != eventDelegate)
            {
                EventDelegate.Add(tweenAlpha.onFinished, eventDelegate, true);
            }
            tweenAlpha.enabled = true;
        }
    }

    public void OnClick_Next()
    {
        NrTSingleton<PVP_UITutorial_Manager>.Instance.Do_Next_Step();
    }

    #endregion
}
