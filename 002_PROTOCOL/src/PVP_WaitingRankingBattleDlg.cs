/*
 * Shows the ranking battle waiting screen, with seconds elapsed since opening and the current chat
 * log. Open records the start time that Update counts from every frame. Leaving through close,
 * cancel or back sends one cancel request. That request also releases button check 1, stops the
 * debug macro and clears the ranking battle start flag.
 */
using UnityEngine;
using System.Collections.Generic;
using PROTOCOL;
using PROTOCOL.GAME;

/// <summary>
/// PVP_WaitingRankingBattleDlg이다
/// </summary>
public class PVP_WaitingRankingBattleDlg : UIForm
{
	#region member Variable

    UIButtonEx m_Button_Close;  // X
    UIButtonEx m_Button_Pre;    // BackButton
    UIButtonEx m_Button_Cancel;

    UIButtonEx m_Button_ChatOpen;
    UILabel m_Label_CountNum;
    UITextList m_TextList_Chat;
    float m_fTime;

	#endregion

	#region override Function

    public override void BindUIControls()
    {
        base.BindUIControls();

        Transform TransWin = UIObject.transform.FindChild("Win");
        this.BindControl<UIButtonEx>(TransWin, ref m_Button_Close, "Button_Close");
        this.BindControl<UIButtonEx>(TransWin, ref m_Button_Pre, "Button_Pre");

        this.BindControl<UIButtonEx>(UIObject.transform, ref m_Button_Cancel, "Btn_RoomMake");

        Transform TransRoomListArea = UIObject.transform.FindChild("RoomListArea");
        this.BindControl < UILabel>(TransRoomListArea, ref m_Label_CountNum, "Label_CountNum");

        Transform TransChat = UIObject.transform.FindChild("Chat");
        this.BindControl<UIButtonEx>(TransChat, ref m_Button_ChatOpen, "Button_OpenChat");
        this.BindControl<UITextList>(TransChat, ref m_TextList_Chat, "DragPanel");
    }

    public override void BindUIEvents()
    {
        base.BindUIEvents();

        BindEvent(m_Button_Close, new EventDelegate.Callback(Close));
        BindEvent(m_Button_Pre, new EventDelegate.Callback(OnClick_Pre));
        BindEvent(m_Button_Cancel, new EventDelegate.Callback(Close));
        BindEvent(m_Button_ChatOpen, new EventDelegate.Callback(OnClickChatOpen));
    }

    public override void Init()
    {
        base.Init();
    }

    public override void Open()
    {
        base.Open();

        // Real time since startup is used so the counter ignores the game's time scale.
        m_fTime = Time.realtimeSinceStartup;

        // 채팅 로드
        List<ChatManager.tChatInfo> a = ChatManager.Instance.GetCurrentChatList();
        DisplayChatList(a);
    }

    public override void Close()
    {
        // The cancel request goes out before the base close, for both the close and the cancel
        // button.
        Send_Cancel_GS_PVP_RANKINGBATTLE_REQ();
        base.Close();
    }

    public void OnClick_Pre()
    {
        Send_Cancel_GS_PVP_RANKINGBATTLE_REQ();
        // Going back reopens the ranking start dialog in ranking battle mode.
        PVP_RankingStartDlg dlg = UIFormManager.Instance.GetUIForm<PVP_RankingStartDlg>("pvp_rankingstart", "UI Root (2D)", TsLoadRequest.LoadType.None);

        if (dlg != null)
        {
            dlg.Set_DlgType(PVP_RankingStartDlg.E_DlgType.E_RANKING_BATTLE);
            dlg.Open();
        }
        // Calls base.Close rather than this class's Close, so the cancel request already sent
        // above is not sent a second time.
        base.Close();
    }

    void Send_Cancel_GS_PVP_RANKINGBATTLE_REQ()
    {
        GS_PVP_RANKINGBATTLE_REQ Packet = new GS_PVP_RANKINGBATTLE_REQ();
        // byCancel set to 1 marks this ranking battle request as a cancellation.
        Packet.byCancel = 1;
        Packet.byBattleType = 0;
        Packet.SelectGeneral = 1021;    // 더미 코드

        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_RANKINGBATTLE_REQ, Packet);
        NrTSingleton<PVP_ButtonManager>.Instance.Release_ButtonCheck(1);

        DebugMacro.Instance.Set_Macro_Start(false);
        DebugMacro.Instance.Set_State(DebugMacro.E_MacroState.E_None);

        RankingBattleAdviceManager.Instance.IsStartRankingBattle = false;
    }

    public override void Update()
    {
        base.Update();

        // string, [남은 시간]에서 시간을 받아오기
        string strText = ValtaNix.NTextManager.Instance.GetText("Interface", "1113", string.Empty);
        string strFinal = string.Empty;

        // Elapsed seconds are truncated, for example 12.9 seconds shows as 12. The value replaces
        // the "num" placeholder of Interface text 1113.
        int val = (int)(Time.realtimeSinceStartup - m_fTime);
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strFinal, strText, "num", val);
        m_Label_CountNum.text = string.Format("{0:D0}", strFinal); //+초
    }

    #endregion

    #region ChatManager

    public void DisplayChatList(List<ChatManager.tChatInfo> Chat_InfoList)
    {
        // Clears the list and re-adds every entry in order, so an empty list leaves the chat
        // blank.
        m_TextList_Chat.Clear();

        for (int i = 0; i < Chat_InfoList.Count; i++)
        {
            DisplayChatList(Chat_InfoList[i]);
        }
    }

    public void DisplayChatList(ChatManager.tChatInfo Chat_Info)
    {
        // Binds the ScrollBar child the first time it is needed and reuses it after that.
        if (null == m_TextList_Chat.scrollBar)
        {
            UIProgressBar a = null;
            this.BindControl<UIProgressBar>(m_TextList_Chat.transform, ref a, "ScrollBar");
            m_TextList_Chat.scrollBar = a;
        }
        // 3. 새로운 채팅을 불러온다.
        m_TextList_Chat.scrollBar.enabled = true;
        m_TextList_Chat.scrollBar.value = 0.0f;

        string strUserID = string.Empty;
        string strMsg = string.Empty;
        string strFinal = string.Empty;

        // An entry with no user name is skipped, though the scrollbar has already been reset
        // above.
        if (Chat_Info.UserName == null)
        {
            return;
        }

        strUserID = string.Format("[ {0} ]", TKString.NEWString(Chat_Info.UserName));
        strMsg = TKString.NEWString(Chat_Info.szMsg);

        // The name and the message are coloured separately by chat type, then joined as "[ name ]
        // message".
        ChatManager.Instance.SetMessageColor((ChatManager.eChatType)Chat_Info.iType, ref strUserID);
        ChatManager.Instance.SetMessageColor((ChatManager.eChatType)Chat_Info.iType, ref strMsg);

        strFinal = string.Format("{0} {1}", strUserID, strMsg);

        m_TextList_Chat.Add(strFinal);
        m_TextList_Chat.scrollBar.value = 1.0f;
    }

    // 전체보기
    void OnClickChatOpen()
    {
        ChatManager.Instance.RenderChatList(ChatManager.eChatMode.CM_FULL, true);
    }

    #endregion

    /// <summary>
    /// Forwards to the tutorial manager, the same as the tutorial dialog's Next button.
    /// </summary>
    public void Do_Next_Step()
    {
        NrTSingleton<PVP_UITutorial_Manager>.Instance.Do_Next_Step();
    }
}
