/*
 * Shows a waiting message that, once started, rewrites its label about once per tick interval with
 * the base text plus an elapsed-seconds line. SetMessge stores the base text, SetUpdateTime sets
 * an offset in seconds, and SetUpdate(true) records the start time. Update then rebuilds the label
 * from those values until Close puts the state back to E_NONE. The yes and close buttons are
 * hidden as soon as they are bound, so the box shows no buttons.
 */
using System.Text;
using UnityEngine;

public class PVP_Waiting_MessageBox_Dlg : UIForm
{
    //------------------------------------------------------------------------
    public enum E_UpdateType
    {
        E_NONE,
        E_TIMESTART,
        E_END
    }
    //------------------------------------------------------------------------

    private UIButtonEx Btn_Yes;
    private UIButtonEx Btn_Close;

    private UILabel Label_Title;
    private UILabel Label_Contents;
    //------------------------------------------------------------------------
    private long m_tickCount = 0;
    //------------------------------------------------------------------------
    private float m_fTime = 0.0f;
    private float m_setTime = 0.0f;
    public E_UpdateType m_eUpdatetype = E_UpdateType.E_NONE;
    private StringBuilder m_strBuilder = new StringBuilder();
    /// <summary>
    /// The base text is kept apart from the label, because the label is overwritten on every
    /// refresh.
    /// </summary>
    string m_strContens = string.Empty;
    //------------------------------------------------------------------------
    public void SetUpdate( bool a_bIsUpdate )
    {
        // Passing false returns at once and leaves the current state as it is; it does not stop a
        // running timer.
        if( !a_bIsUpdate )
            return;

        m_eUpdatetype   = E_UpdateType.E_TIMESTART;
        m_fTime         = Time.time;
    }

    //------------------------------------------------------------------------
    public void Update()
    {
        if( m_eUpdatetype == E_UpdateType.E_TIMESTART )
        {
            // Skips the refresh until at least 1000 units of PublicMethod.GetTick have passed
            // since the last one.
            if( m_tickCount + 1000 > PublicMethod.GetTick() )
                return;

            m_tickCount = PublicMethod.GetTick();
            Action_StartTime();
            return;
        }
    }
    //------------------------------------------------------------------------
    virtual public void SetMessge(string title, string contents)
    {
        Label_Title.text    = title;
        Label_Contents.text = contents;

        m_strContens        = contents;
    }
    //------------------------------------------------------------------------
    public void SetUpdateTime( int a_nTime )
    {
        m_setTime = a_nTime;
    }
    //------------------------------------------------------------------------
    void Action_StartTime()
    {
        // Setting Length to 0 clears the builder so it can be reused on each refresh instead of
        // allocating a new one.
        m_strBuilder.Length = 0;
        // Elapsed = m_setTime + Time.time - m_fTime. For example, an offset of 30, a start at 100
        // s and a current time of 105.7 s give 35.7. The int cast then shows it as 35.
        float Test = GetTime() - m_fTime;

        // 대기실에서 기다리는 중 나타나는 경과 시간 문구.
        m_strBuilder.AppendFormat("{0}\n경과시간 {1}초", m_strContens, (int)Test);
        Label_Contents.text = m_strBuilder.ToString();
    }
    //------------------------------------------------------------------------
    public float GetTime()
    {
        return m_setTime + Time.time;
    }
    //------------------------------------------------------------------------
    public override void BindUIControls()
    {
        this.BindControl<UIButtonEx>(UIObject.transform, ref Btn_Yes, "Button_Yes", 0);
        // 방나가기 취소등의 버튼을 숨긴다.
        ((Transform)Btn_Yes.transform).gameObject.SetActive(false);

        this.BindControl<UILabel>(UIObject.transform, ref Label_Contents, "Label_Contents", 0);

        Transform Tf = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
        this.BindControl<UILabel>(UIObject.transform, ref Label_Title, "Label_Title", 0);
        this.BindControl<UIButtonEx>(Tf, ref Btn_Close, "CloseButton",0);
        // 방나가기 취소등의 버튼을 숨긴다.
        ((Transform)Btn_Close.transform).gameObject.SetActive(false);
    }
    //------------------------------------------------------------------------
    public override void BindUIEvents()
    {
    }
    //------------------------------------------------------------------------
    public override void Open()
    {
        base.Open();
    }
    //------------------------------------------------------------------------
    public override void Close()
    {
        // The state is reset first, so Update stops writing to the label once the dialog closes.
        m_eUpdatetype = E_UpdateType.E_NONE;
        base.Close();
    }
    //------------------------------------------------------------------------
}
