/*
 * Shows queued system messages in a banner with a main line, an optional sub line and an optional
 * icon, fading each one in and then out. Callers add requests through SetMessage. A request that
 * matches the visible message restarts that message's timer, and one that matches a waiting
 * message is dropped. Update runs every frame: when messages are waiting it hides the current one,
 * pauses 0.2 seconds, then dequeues the next, and action_message drives the fade from the time
 * stamp that setMessage records. Colors come from the message type, and each sfx name is throttled
 * through lastSfxTime. BindUIControls has to run before SetControl and Update, because every field
 * it fills is used without a null check.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SystemMessageDlg : UIForm
{
    /// <summary>
    /// One queued request. time_viewing is in milliseconds and counts from when the message is
    /// shown until its fade-out starts. icon and icon_atlas are meant to be given together.
    /// </summary>
    public class MessageData
    {
        public string message;
        public string message_sub;
        public GameDef.eSYSTEM_MESSAGE_TYPE messageType;
        public long time_viewing;
        public string sfx;

        public string icon_atlas;
        public string icon;
    }

	private UnityEngine.Transform m_transSystemMessage;
	private UILabel m_lbSystemMessage;
	private UISprite m_sprNonAlpha;
	private UISprite m_sprAlpha;

    private UnityEngine.Transform m_transSystemMessage2;
    private UILabel m_lbSystemMessage2;
    private UISprite m_sprNonAlpha2;
    private UISprite m_sprAlpha2;

    private UnityEngine.Transform m_transIcon;
    private UISprite m_sprIcon;

    /// <summary>
    /// Timings in milliseconds: a 2000 ms default view time when the caller passes 0, a 400 ms
    /// fade-in and a 1000 ms fade-out.
    /// </summary>
    static  long tick_view = 2000;
    static  float tick_fade_in = 400.0f;
    static  float tick_fade_out = 1000.0f;

    // 하나 보여주고 다음 메세지 보여줄때까지 대기하는 시간.
    private float m_updateNextMessageTime;

    public override void  BindUIControls ()
	{
		// The transform and the label are found by the same child name. The transform is toggled
		// to show or hide the line, and the label gets the text and colors. The icon sprite sits
		// under the first label.
		m_transSystemMessage = NkUtil.GetChildNoRecursive(UIObject.transform, "Label_SystemMessage1");
		BindControl(UIObject.transform,ref m_lbSystemMessage, "Label_SystemMessage1", 0);
		BindControl (m_lbSystemMessage.transform,ref m_sprNonAlpha, "Sprite1_1", 0);
		BindControl (m_lbSystemMessage.transform,ref m_sprAlpha, "Sprite1_2", 0);

        m_transIcon = NkUtil.GetChildNoRecursive(m_lbSystemMessage.transform, "Sprite_InfoIcon");
        BindControl(m_lbSystemMessage.transform, ref m_sprIcon, "Sprite_InfoIcon", 0);

        // The second line looks up its background sprites under its own label with the same child
        // names as the first, so each name resolves within its own parent.
        m_transSystemMessage2 = NkUtil.GetChildNoRecursive(UIObject.transform, "Label_SystemMessage2");
        BindControl(UIObject.transform, ref m_lbSystemMessage2, "Label_SystemMessage2", 0);
        BindControl(m_lbSystemMessage2.transform, ref m_sprNonAlpha2, "Sprite1_1", 0);
        BindControl(m_lbSystemMessage2.transform, ref m_sprAlpha2, "Sprite1_2", 0);
    }

	public override void SetControl ()
	{
	    base.SetControl();
	    // Starts hidden with fully transparent text, so nothing shows until Update dequeues a
	    // message.
	    m_transSystemMessage.gameObject.SetActive(false);
        m_lbSystemMessage.text = string.Empty;
		m_lbSystemMessage.color = new UnityEngine.Color(0.0f,0.0f,0.0f,0.0f);

        m_transSystemMessage2.gameObject.SetActive(false);
        m_lbSystemMessage2.text = string.Empty;
        m_lbSystemMessage2.color = new UnityEngine.Color(0.0f, 0.0f, 0.0f, 0.0f);
    }

    /// <summary>
    /// These hold the white defaults only until SystemMessageColorSetting overwrites them for the
    /// first message.
    /// </summary>
    private UnityEngine.Color color_BackGround = UnityEngine.Color.white;
    private UnityEngine.Color color_BackGround_Sub = UnityEngine.Color.white;
    private UnityEngine.Color color_text = UnityEngine.Color.white;
    private UnityEngine.Color color_text_sub = UnityEngine.Color.white;
    private UnityEngine.Color color_OutLine = UnityEngine.Color.white;
    private UnityEngine.Color color_OUtLine_Sub = UnityEngine.Color.white;

    /// <summary>
    /// Linear scan of the waiting queue. All four strings must match, and type, view time and sfx
    /// are ignored, so the same text with a different type counts as a duplicate.
    /// </summary>
    private bool check_message_duplicated(string msg, string sub_msg, string icon, string icon_atlas)
    {
        foreach (MessageData data in m_messages)
        {
            if (data.message == msg &&
                data.message_sub == sub_msg &&
                data.icon == icon &&
                data.icon_atlas == icon_atlas)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// When the visible message matches, setMessage runs again. That resets the start time to now,
    /// so the fade-out is pushed back. It also resets the text alpha to 0, so the text fades in
    /// again, and the sfx may replay.
    /// </summary>
    private bool check_refresh_workingMessage(string msg, string sub_msg, string icon, string icon_atlas)
    {
        if (m_workingMessage == null)
            return false;

        if (m_workingMessage.message == msg &&
            m_workingMessage.message_sub == sub_msg &&
            m_workingMessage.icon == icon &&
            m_workingMessage.icon_atlas == icon_atlas)
        {
            setMessage();
            return true;
        }

        return false;

    }    

    public void  SetMessage (string _msg, GameDef.eSYSTEM_MESSAGE_TYPE _type, long _time_viewing, string sfx)
	{
        // Empty sub text and icon strings keep the second line and the icon hidden.
        SetMessage(_msg, string.Empty, _type, _time_viewing, sfx, string.Empty, string.Empty);
    }

    /// <summary>
    /// icon, icon_atlas는 서로 파트너
    /// 둘다 입력되지 않으면 icon이 없는것으로 처리됨
    /// </summary>
    public void SetMessage(string _msg, string _sub_msg, GameDef.eSYSTEM_MESSAGE_TYPE _type, long _time_viewing, string sfx, string icon, string icon_atlas)

    {
        //[21.08.10] _workingMessage가 지금 메세지와 중복될 경우 Fade 값 리셋과 텍스트 업데이트
        if (check_refresh_workingMessage(_msg, _sub_msg, icon, icon_atlas) == true)
            return;

        //이전에 등록된 메세지가 있으면 패스
        if (check_message_duplicated(_msg, _sub_msg, icon, icon_atlas) == true)
            return;

        MessageData data = new MessageData();

        data.message = _msg;
        data.message_sub = _sub_msg;
        data.messageType = _type;
        // Zero means use the default: 0 becomes 2000 ms, while 3000 stays 3000.
        data.time_viewing = _time_viewing == 0 ? tick_view : _time_viewing;
        data.sfx = sfx;
        data.icon = icon;
        data.icon_atlas = icon_atlas;

        // Only queued here. Update shows it on a later frame.
        m_messages.Enqueue(data);
    }

    private void SystemMessageColorSetting()
    {
        // Each text color has alpha 0, so the label is invisible when set and action_message
        // raises its alpha. Any type not listed falls to the red palette.
        switch (m_workingMessage.messageType)
        {
            case GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE: // 노란색
                color_BackGround = new Color(1f, 0.905882353f, 0.235294118f);
                color_text = new Color(0.996078431f, 1f, 0.956862745f, 0f);
                color_OutLine = new Color(0.486274510f, 0.356862745f, 0.164705882f);

                color_BackGround_Sub = new Color(0.682352941f, 0.5254902f, 0f);
                color_text_sub = new Color(0.996078431f, 1f, 0.956862745f, 0f);
                color_OUtLine_Sub = new Color(0.30980393f, 0.21568628f, 0.078431375f);
                break;

            case GameDef.eSYSTEM_MESSAGE_TYPE.BLUESKY: // 파란색
                color_BackGround = new Color(0.145098039f, 0.6392157f, 0.7372549f);
                color_text = new Color(0.996078431f, 1f, 0.956862745f, 0f);
                color_OutLine = new Color(0.043137256f, 0.34509805f, 0.40392157f);

                color_BackGround_Sub = new Color(0.05882353f, 0.43529412f, 0.59607846f);
                color_text_sub = new Color(0.996078431f, 1f, 0.956862745f, 0f);
                color_OUtLine_Sub = new Color(0.007843138f, 0.20392157f, 0.28627452f);
                break;

            case GameDef.eSYSTEM_MESSAGE_TYPE.WHITE: // 흰색
                color_BackGround = new Color(1f, 1f, 1f);
                color_text = new Color(0.28627452f, 0.28627452f, 0.28627452f, 0f);
                color_OutLine = new Color(0.8745098f, 0.8745098f, 0.8745098f);

                color_BackGround_Sub = new Color(1f, 0.996078431f, 0.847058824f);
                color_text_sub = new Color(0.28627452f, 0.28627452f, 0.28627452f, 0f);
                color_OUtLine_Sub = new Color(0.80784315f, 0.80784315f, 0.80784315f);
                break;

            default: // 빨간색 /  GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT / 기본값
                color_BackGround = new Color(0.596078431f, 0.101960786f, 0.101960786f);
                color_text = new Color(0.996078431f, 1f, 0.956862745f, 0f);
                color_OutLine = new Color(0.64705884f, 0f, 0f);

                color_BackGround_Sub = new Color(0.3882353f, 0.07058824f, 0.07058824f);
                color_text_sub = new Color(0.996078431f, 1f, 0.956862745f, 0f);
                color_OUtLine_Sub = new Color(0.3254902f, 0.039215688f, 0.011764706f);
                break;
        }

        // The translucent sprite gets the same tint at alpha 100/255, about 39%, while the opaque
        // sprite gets the full color.
        m_sprAlpha.color = new UnityEngine.Color(color_BackGround.r, color_BackGround.g, color_BackGround.b, 100 / 255f); //투명
        m_sprNonAlpha.color = color_BackGround;
        m_lbSystemMessage.color = color_text;
        m_lbSystemMessage.effectColor = color_OutLine;

        // Sub colors are applied only when there is sub text. Otherwise the second line keeps
        // older colors, but setNewMessage keeps it hidden.
        if (!string.IsNullOrEmpty(m_workingMessage.message_sub))
        {
            m_sprAlpha2.color = new UnityEngine.Color(color_BackGround_Sub.r, color_BackGround_Sub.g, color_BackGround_Sub.b, 100 / 255f); //SubBackGround과 알파값은 동일하지만 Color가 다를 수 있으니 변수는 각각 처리함
            m_sprNonAlpha2.color = color_BackGround_Sub;
            m_lbSystemMessage2.color = color_text_sub;
            m_lbSystemMessage2.effectColor = color_OUtLine_Sub;
        }
    }


    /// <summary>
    /// Fade driver. With gap 200 ms, alpha is 200/400 = 0.5. Between 400 ms and time_viewing the
    /// alpha is left at the last fade-in value. With time_viewing 2000 and gap 2500, alpha is 1 -
    /// 500/1000 = 0.5, and from gap 3000 on alpha is at most 0, so the message is cleared. If
    /// time_viewing is under 400, both branches run in one frame and the fade-out value, set
    /// second, wins.
    /// </summary>
    void  action_message ()
	{
		if (m_workingMessage == null)
			return;

        long nowtick = PublicMethod.time_inms();
        long gap = nowtick - m_workingMessageTime;

        if (gap < tick_fade_in)
		{
			float alpha = (float)gap/tick_fade_in;
            UnityEngine.Color c = m_lbSystemMessage.color;
			m_lbSystemMessage.color = new UnityEngine.Color(c.r,c.g,c.b,alpha);

            if (!string.IsNullOrEmpty(m_workingMessage.message_sub))
            {
                m_lbSystemMessage2.color = new UnityEngine.Color(c.r, c.g, c.b, alpha);
            }
		}

		if ( gap >= m_workingMessage.time_viewing)
		{
			float alpha = 1.0f - (float)(gap - m_workingMessage.time_viewing)/tick_fade_out;
            UnityEngine.Color c = m_lbSystemMessage.color;
			m_lbSystemMessage.color = new UnityEngine.Color(c.r,c.g,c.b,alpha);

            if (!string.IsNullOrEmpty(m_workingMessage.message_sub))
            {
                m_lbSystemMessage2.color = new UnityEngine.Color(c.r, c.g, c.b, alpha);
            }

            if ( alpha <= 0.0f)
			{
				// 시스템 메시지 사라졌습니다.
				clearMessage ();
			}
		}
	}

	/// <summary>
	/// Records the start time that action_message measures against, then applies text, icon, colors
	/// and sound. It runs both for a new message and for a refresh of the visible one.
	/// </summary>
	void  setMessage()
	{
        m_workingMessageTime = PublicMethod.time_inms();

        m_lbSystemMessage.text = m_workingMessage.message;
        m_lbSystemMessage2.text = m_workingMessage.message_sub;

        if (!string.IsNullOrEmpty(m_workingMessage.icon))
        {
            // The atlas is loaded only when an icon name is set, so a message without one leaves
            // the sprite's previous atlas and sprite name in place.
            UIAtlas atlas = TsLoaderManager.Instance.Load_Object(m_workingMessage.icon_atlas, TsLoadRequest.LoadType.None).GetComponent<UIAtlas>();

            m_sprIcon.atlas = atlas;
            m_sprIcon.spriteName = m_workingMessage.icon;
        }

        SystemMessageColorSetting();

        // 사운드가 지정되어 있으면 재생합니다.
        if (!string.IsNullOrEmpty(m_workingMessage.sfx))
		{
            // lastSfxTime holds, per sfx name, the Time.time until which that sound stays silent:
            // now plus the view time in seconds minus 1. For example, a 2000 ms message at
            // Time.time 10 stores 11, and the same sfx before 11 is skipped. The first use of a
            // name always plays.
            bool needToPlay = true;
            float time = m_workingMessage.time_viewing / 1000.0f;

            if (lastSfxTime.ContainsKey(m_workingMessage.sfx))
            {
                if (lastSfxTime[m_workingMessage.sfx] < Time.time)
                {
                    lastSfxTime[m_workingMessage.sfx] = Time.time + time - 1f;
                }
                else
                {
                    needToPlay = false;
                }
            }
            else
            {
                lastSfxTime.Add(m_workingMessage.sfx, Time.time + time - 1f);
            }

            if (needToPlay)
            {
                AudioManager.Instance.PlayUI(UIObject, m_workingMessage.sfx, AudioManager.ePlayType.OVERLAP);
            }
        }
    }

    /// <summary>
    /// Keyed by sfx name. Entries are updated but never removed.
    /// </summary>
    Dictionary<string, float> lastSfxTime = new Dictionary<string, float>();
    /// <summary>
    /// Waiting messages in arrival order. m_workingMessage is the visible one, or null when nothing
    /// is shown.
    /// </summary>
    Queue<MessageData> m_messages = new Queue<MessageData>();
	MessageData m_workingMessage = null;
	long m_workingMessageTime;
	/// <summary>
	/// Queue.Dequeue throws on an empty queue. Update calls this only when Count &gt; 0.
	/// </summary>
	void  setNewMessage ()
	{
        // 새로운 메세지를 구려옵니다.
        m_workingMessage = m_messages.Dequeue();
		
		setMessage ();

        m_transSystemMessage.gameObject.SetActive(true);
        // The sub line shows only with sub text. The icon's visibility depends on icon_atlas,
        // while setMessage loads the icon only when icon is set.
        m_transSystemMessage2.gameObject.SetActive(!string.IsNullOrEmpty(m_workingMessage.message_sub));
        m_transIcon.gameObject.SetActive(!string.IsNullOrEmpty(m_workingMessage.icon_atlas));
    }

	void  clearMessage ()
	{
		// Texts and the icon are left as they are, since the next setMessage overwrites them.
		m_workingMessage = null;
        m_transSystemMessage.gameObject.SetActive(false);
        m_transSystemMessage2.gameObject.SetActive(false);
    }

    /// <summary>
    /// A waiting message cuts off the visible one at once, whatever view time is left. The next one
    /// appears 0.2 s later, on the next Update with an empty slot. m_updateNextMessageTime starts
    /// at 0, so the first message shows without delay.
    /// </summary>
    public override void Update ()
	{
        bool bExistNextMessage = m_messages.Count > 0;

        if (bExistNextMessage)
		{
			// 이전메시지 표시중이면 다음메시지 뛰운다.
            if (m_workingMessage != null)
            {
                clearMessage();
                m_updateNextMessageTime = Time.time + 0.2f;   // 0.2초 뒤에 새 메세지 보여줌
            }
            else
            {
                if (Time.time >= m_updateNextMessageTime)
                    setNewMessage();
            }
        }

		// Runs every frame. Right after clearMessage it returns early because no message is
		// active.
		action_message ();
	}
}
