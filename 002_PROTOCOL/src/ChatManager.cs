/*
 * Keeps the game's chat history for a single persistent scene object and drives the chat dialogs.
 * Incoming entries go into per-type buckets, with some types merged into shared buckets, and into
 * one combined list. Each list holds up to 50 entries. GetChatViewList builds a time-sorted copy
 * for the current view, which the Render methods pass to the main, PVP or full chat dialog
 * depending on the chat mode and the current scene. Initialize must run before any entry is added,
 * because the buckets are only created there. Update expires the timed chat limit and, in mini
 * mode, brings back the open-chat button after a delay.
 */
using System.Collections.Generic;
using UnityEngine;
using PROTOCOL.GAME;
using PROTOCOL;

public class ChatManager : MonoBehaviour
{
    /// <summary>
    /// Root object created on first access to Instance; it carries the only ChatManager component
    /// this class creates.
    /// </summary>
    private static GameObject ChatManagerRoot = null;
    private static ChatManager Inst = null;
    private static string m_strChatManagerName = "@ChatManager";

    public static ChatManager Instance
    {
        get
        {
            if (Inst == null)
            {
                ChatManagerRoot = new GameObject(m_strChatManagerName);
                Inst = ChatManagerRoot.AddComponent<ChatManager>();
                DontDestroyOnLoad(ChatManagerRoot);
            }

            return Inst;
        }
    }

    /// <summary>
    /// Sizes the char buffer that Parse_TextKey and Parse_Notify allocate for the replacement user
    /// name.
    /// </summary>
    public const int USER_NAME_BURF_LENGTH = 21;
    public const int GUILD_BOARD_MASSAGE_LENGTH = 51;

    
        
     public enum eChatMode : int
    {
        CM_NONE     = 0,
        CM_MINI     ,
        CM_FULL     ,
        CM_MAX      ,
    }

    public enum eChatState : int
    {
        CS_NONE     = 0,
        CS_LIMIT    ,
        CS_MAX      ,
    }

    /// <summary>
    /// The numeric values double as bucket indexes and as the wire value in GS_CHAT_REQ.ChatType,
    /// so inserting a member shifts every later index (CT_CHECKING is 7, CT_MAX is 12).
    /// </summary>
    public enum eChatType : int
    {
        CT_GUILD    = 0,
        CT_NOTICE   ,
        CT_REPLAY   ,
        CT_BATTLELOBBY,
        CT_BATTLEROOM,
        CT_ALL      ,
        CT_NONE     ,

        /// <summary>
        /// AddChatList writes the literal 7 for its unread-divider entry, which is this member's
        /// value.
        /// </summary>
        CT_CHECKING ,

        // New
        CT_MERCHANT ,
        CT_GUILD_TEXT_KEY ,
        CT_BATTLELOBBY_NOTIFY ,
        CT_BATTLEROOM_NOTIFY ,

        CT_MAX      ,
    }
        

    
    /// <summary>
    /// Stored by value in the lists; the char arrays are shared by reference between the copies in
    /// a bucket and in the combined list.
    /// </summary>
    public struct tChatInfo
    {
        public long UserID;
        /// <summary>
        /// Held as a char buffer: Parse_TextKey and Parse_Notify replace it with a fresh buffer of
        /// USER_NAME_BURF_LENGTH characters.
        /// </summary>
        public char[] UserName;
        public char[] szMsg;
        /// <summary>
        /// Used as the sort key in GetChatViewList and compared with the stored guild check time in
        /// AddChatList.
        /// </summary>
        public long iTime;
        public int iType;
    }

    /// <summary>
    /// One list per eChatType value, indexed by the enum's int; entries of aliased types (replay,
    /// merchant, guild text key, battle lobby) are stored in the guild or battle room bucket but
    /// keep their original iType.
    /// </summary>
    private System.Collections.Generic.List<tChatInfo>[] m_ChatInfoList = new System.Collections.Generic.List<tChatInfo>[(int)eChatType.CT_MAX];
    /// <summary>
    /// Every added entry in arrival order, across all types; it backs the CT_ALL view and
    /// SetChatCheckTime.
    /// </summary>
    private System.Collections.Generic.List<tChatInfo>   m_CurrentChatInfoList = new System.Collections.Generic.List<tChatInfo>();
    /// <summary>
    /// Keyed by PlunderID; the first result stored for an ID is kept and later ones are ignored.
    /// </summary>
    private Dictionary<long, PROTOCOL.COMMON.PLUNDER_RESULT_INFO2> m_PlunderResultList = new Dictionary<long, PROTOCOL.COMMON.PLUNDER_RESULT_INFO2>();

    private const string GUILD_CHAT_CHECK_TIME = "GuildChatCheckingDate";
    /// <summary>
    /// Cap applied separately to each bucket and to the combined list; it is also the entry count
    /// requested from the guild board.
    /// </summary>
    private const int LIMIT_CHAT_MASSAGE = 50;
    /// <summary>
    /// Seconds of real time the CS_LIMIT state lasts after StartLimitChat.
    /// </summary>
    private const float LIMIT_CHAT_TIME = 1800f;

    /// <summary>
    /// Seconds after the last mini-mode render before Update shows the open-chat button again.
    /// </summary>
    private const float LIMIT_MINIMAP = 20f;

    /// <summary>
    /// Bucket types that the parameterless ClearChatList empties; slots holding CT_NONE are
    /// skipped.
    /// </summary>
    private eChatType[] m_ClearChatType = new eChatType[(int)eChatType.CT_MAX];


    // ▶ Info
    private ChatManager.eChatState  m_eChatState     = eChatState.CS_NONE;
    private tChatInfo               m_CurChatInfo;
    private eChatType               m_eChatViewType  = eChatType.CT_ALL;
    private eChatType               m_ePreChatViewType = eChatType.CT_ALL;


    // ▶ Time
    private int     m_iGuildChatCheckTime    = 0;
    private int     m_iGuildChatCheckCnt     = 0;
    /// <summary>
    /// Real-time stamp of the last mini-mode render; zero means the button timer is idle.
    /// </summary>
    private float   m_fMiniChatTime          = 0f;


    // ▶ Flag
    private bool    m_bGuildChatCheck        = false;
    private bool    m_bStartResultReplay     = false;
    private eChatMode m_eChatMode            = eChatMode.CM_NONE;
    private bool m_bStartGuildChatInfo       = false;
    private bool m_bGetGuildChatList         = false;
    
    // ▷ caching
    private float m_fStartLimitChat          = 0f;


    // ▶ Property
    public bool IsGuildChatCheck
    {
        get { return m_bGuildChatCheck; }
        set { m_bGuildChatCheck = value; }
    }
    public bool StartResultReplay
    {
        get { return m_bStartResultReplay; }
        set { m_bStartResultReplay = value; }
    }
    
    public eChatType ChatViewType
    {
        get { return m_eChatViewType; }
        set { m_eChatViewType = value; }
    }
    public eChatType PreChatViewType
    {
        get { return m_ePreChatViewType; }
        set { m_ePreChatViewType = value; }
    }
    public eChatMode ChatMode
    {
        get { return m_eChatMode; }
        set { m_eChatMode = value; }
    }
    public bool IsStartGuildChatInfo
    {
        get { return m_bStartGuildChatInfo; }
        set { m_bStartGuildChatInfo = value; }
    }
    public bool IsGetGuildChatList
    {
        get { return m_bGetGuildChatList; }
        set { m_bGetGuildChatList = value; }
    }

    /// <summary>
    /// Treats guild ID 0 as having no guild.
    /// </summary>
    public bool IsGuild { get { return NrTSingleton<NewGuildManager>.Instance.GetGuildID() == 0 ? false : true; } }
    

    // ▶ 초기화, 업데이트
    public void Initialize()
    {
        // Must come first: every add, view and clear method indexes into the buckets created here.
        InitializeChatList();

        for (int i = 0; i < (int)eChatType.CT_MAX; i++)
        {
            m_ClearChatType[i] = eChatType.CT_NONE;
        }

        // Only the first two slots get real types, so ClearChatList() touches just the battle
        // lobby and battle room buckets.
        int iIndex = 0;
        m_ClearChatType[iIndex++] = eChatType.CT_BATTLELOBBY;
        m_ClearChatType[iIndex++] = eChatType.CT_BATTLEROOM;
    }

    void Update()
    {
        // The limit lifts by itself: with LIMIT_CHAT_TIME at 1800, a limit started at 100 s ends
        // on the first frame at or after 1900 s of real time.
        if (m_eChatState == eChatState.CS_LIMIT)
        {
            float fDist = Time.realtimeSinceStartup - m_fStartLimitChat;

            if (fDist >= LIMIT_CHAT_TIME)
            {
                m_fStartLimitChat = 0f;
                SetChatState(eChatState.CS_NONE);
            }
        }

        // The button check runs only in mini mode, and only while a render timestamp is pending.
        if (m_eChatMode == eChatMode.CM_MINI)
        {
            if (m_fMiniChatTime != 0f)
            {
                float fDist = Time.realtimeSinceStartup - m_fMiniChatTime;
                if (fDist >= LIMIT_MINIMAP)
                {
                    // Clearing the stamp first makes the button reveal happen once per render
                    // instead of every frame.
                    m_fMiniChatTime = 0f;
                    MainDlg pDlg = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New6");
                    if (pDlg != null)
                    {
                        pDlg.ShowBtnOpenChat(true);
                    }

                    PVP_MainUIDlg pvpMainUIDlg = UIFormManager.Instance.FindUIForm<PVP_MainUIDlg>("PVP_MainUI6");
                    if (pvpMainUIDlg != null)
                    {
                        pvpMainUIDlg.ShowBtnOpenChat(true);
                    }
                }
            }
        }
    }
    ///////////////////////////////

    // ▶ 채팅 리스트 관련
    public void AddChatList(tChatInfo ChatInfo)
    {
        // Picks the bucket: replay, merchant and guild text key entries share the guild bucket,
        // and battle lobby entries share the battle room bucket; every other type uses its own
        // index.
        eChatType eType = (eChatType)ChatInfo.iType;
        
        switch ((eChatType)ChatInfo.iType)
        {         
            case eChatType.CT_REPLAY:
            case eChatType.CT_MERCHANT:
            case eChatType.CT_GUILD_TEXT_KEY:
                eType = eChatType.CT_GUILD;
                break;
                
            case eChatType.CT_BATTLELOBBY:
                eType = eChatType.CT_BATTLEROOM;
                break;
        }

        // Inserts one unread divider, an empty CT_CHECKING entry, before the first message newer
        // than the stored check time, provided the unread count is positive and no divider has
        // been placed since IsGuildChatCheck was last cleared.
        if (GetGuildChatCheckCnt() > 0 && !IsGuildChatCheck)
        {
            // The divider entry gets no time, so its iTime is 0.
            if (GetGuildChatCheckTime() < ChatInfo.iTime)
            {
                tChatInfo newInfo = new tChatInfo();
                newInfo.iType = 7;
                newInfo.szMsg = new char[0];
                AddChatList_Type(eType, newInfo);
                AddChatList_All(newInfo);
                IsGuildChatCheck = true;
            }
        }

        AddChatList_Type(eType, ChatInfo);
        AddChatList_All(ChatInfo);
        // Remembered so that RenderCurrentChat in full mode can push just the newest entry to the
        // chat dialog.
        m_CurChatInfo = ChatInfo;
    }

    private void AddChatList_Type(eChatType eType, tChatInfo ChatInfo)
    {
        // Drops the oldest entry when full: with 50 entries, adding one removes entry 0 and the
        // count stays at 50.
        if (m_ChatInfoList[(int)eType].Count >= LIMIT_CHAT_MASSAGE)
        {
            m_ChatInfoList[(int)eType].Remove(m_ChatInfoList[(int)eType][0]);
        }

        m_ChatInfoList[(int)eType].Add(ChatInfo);
    }

    private void AddChatList_All(tChatInfo ChatInfo)
    {
        // Same 50-entry cap as the buckets, but shared by all types, so a busy type can push older
        // entries of other types out of the combined view.
        if (m_CurrentChatInfoList.Count >= LIMIT_CHAT_MASSAGE)
        {
            m_CurrentChatInfoList.Remove(m_CurrentChatInfoList[0]);
        }

        m_CurrentChatInfoList.Add(ChatInfo);
    }

    public void GetGuildChatList()
    {
        // Without a guild nothing is requested and IsStartGuildChatInfo stays as it was.
        if (IsGuild)
        {
            // Reloads the last-read time before the board entries arrive, because AddChatList
            // compares incoming times against it.
            m_iGuildChatCheckTime = PlayerPrefs.GetInt(GUILD_CHAT_CHECK_TIME, 0);
            GS_NEWGUILD_BOARD_GET_REQ sendInfo = new GS_NEWGUILD_BOARD_GET_REQ();
            // Asks for as many board entries as a bucket can hold.
            sendInfo.i32Cnt = LIMIT_CHAT_MASSAGE;
            PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_NEWGUILD_BOARD_GET_REQ, sendInfo);
            IsStartGuildChatInfo = true;
        }
    }

    private void InitializeChatList()
    {
        for (int i = 0; i < (int)eChatType.CT_MAX; i++)
        {
            m_ChatInfoList[i] = new System.Collections.Generic.List<tChatInfo>();
        }
    }

    public System.Collections.Generic.List<tChatInfo> GetChatList(eChatType eType)
    {
        // Returns the live bucket, not a copy, so caller changes affect the stored history.
        return m_ChatInfoList[(int)eType];
    }

    public System.Collections.Generic.List<tChatInfo> GetChatViewList()
    {
        // Uses the current view type set through ChatViewType.
        return GetChatViewList(ChatViewType);
    }

    /// <summary>
    /// Builds a new list each call, so sorting and notice merging never reorder the stored buckets.
    /// </summary>
    public System.Collections.Generic.List<tChatInfo> GetChatViewList(eChatType eChatViewType)
    {
        System.Collections.Generic.List<tChatInfo> sortList = new System.Collections.Generic.List<tChatInfo>();
        // Maps the requested view to a source list using the same aliasing as AddChatList: battle
        // lobby reads the battle room bucket, and replay, merchant and guild text key read the
        // guild bucket.
        switch (eChatViewType)
        {
            case eChatType.CT_ALL:
                {
                    sortList.InsertRange(0, m_CurrentChatInfoList);
                    break;
                }

            case eChatType.CT_BATTLELOBBY:
                {
                    sortList.InsertRange(0, m_ChatInfoList[(int)eChatType.CT_BATTLEROOM]);
                    break;
                }

            case eChatType.CT_REPLAY:
            case eChatType.CT_MERCHANT:
            case eChatType.CT_GUILD_TEXT_KEY:
                {
                    sortList.InsertRange(0, m_ChatInfoList[(int)eChatType.CT_GUILD]);
                    break;
                }

            default:
                sortList.InsertRange(0, m_ChatInfoList[(int)eChatViewType]);
                break;
        }

        // Notice merging is decided by the ChatViewType property, not by the argument; it is
        // skipped for the all view, whose combined list already holds notices, and for the notice
        // view itself.
        if (ChatViewType != eChatType.CT_ALL && ChatViewType != eChatType.CT_NOTICE) 
        {
            for (int i = 0; i < m_ChatInfoList[(int)eChatType.CT_NOTICE].Count; i++)
            {
                sortList.Add(m_ChatInfoList[(int)eChatType.CT_NOTICE][i]);
            }
        }

        // Orders the merged result by iTime ascending, so appended notices fall in among the other
        // entries by time.
        sortList.Sort(delegate(tChatInfo info1, tChatInfo info2)
        {
            return info1.iTime.CompareTo(info2.iTime);
        });

        return sortList;
    }    

    public System.Collections.Generic.List<tChatInfo> GetCurrentChatList()
    {
        // Returns the live combined list, not a copy.
        return m_CurrentChatInfoList;
    }

    // ▶ 채팅 그리기
    public void RenderCurrentChatList(bool bReposition = true)
    {
        // Redraws using whatever mode was last stored.
        RenderChatList(this.m_eChatMode, bReposition);
    }

    public void RenderCurrentChat(bool bReposition = true)
    {
        // Pushes the newest entry using the stored mode.
        RenderCurrentChat(this.m_eChatMode, bReposition);
    }

    /// <summary>
    /// Sends one entry straight to the first matching open PVP dialog; the else-if order sets
    /// priority, and an entry that matches none is not shown anywhere.
    /// </summary>
    public void RenderCustomChatInfo(tChatInfo Chat_info)
    {        
        bool bVisible = true;
        PVP_FreeRoomDlg pvp_freeroom_dlg       = UIFormManager.Instance.FindUIForm<PVP_FreeRoomDlg>("PVP_FreeRoom2");
        PVP_FreeRoomListDlg pvp_freeroomlist_dlg = UIFormManager.Instance.FindUIForm<PVP_FreeRoomListDlg>("PVP_FreeRoomList2");
        PVP_BattleResultAllDlg pvp_battleresultall_dlg = UIFormManager.Instance.FindUIForm<PVP_BattleResultAllDlg>("PVP_BattleResultAll");
        PVP_WaitingRankingBattleDlg pvp_rankwaiting_dlg = UIFormManager.Instance.FindUIForm<PVP_WaitingRankingBattleDlg>("PVP_WaitingRankingBattle");
        PVP_GuildBattleDlg pvp_guildwaiting_dlg = UIFormManager.Instance.FindUIForm<PVP_GuildBattleDlg>("PVP_GuildWar");

        // A dialog counts as open only if it is found and currently visible.
        bool bIsOpenFreeRoom   = (pvp_freeroom_dlg != null && pvp_freeroom_dlg.Visible == bVisible) ? true : false;
        bool bIsOpenFreeRoomList = (pvp_freeroomlist_dlg != null && pvp_freeroomlist_dlg.Visible == bVisible) ? true : false;
        bool bIsOpenResult = (pvp_battleresultall_dlg != null && pvp_battleresultall_dlg.Visible == bVisible) ? true : false;
        bool bIsOpenWatiingRank = (pvp_rankwaiting_dlg != null && pvp_rankwaiting_dlg.Visible == bVisible) ? true : false;
        bool bIsOpenGuildWar = (pvp_guildwaiting_dlg != null && pvp_guildwaiting_dlg.Visible == bVisible) ? true : false;

        if(bIsOpenFreeRoom && (Chat_info.iType == (int)ChatManager.eChatType.CT_BATTLELOBBY || 
            Chat_info.iType == (int)ChatManager.eChatType.CT_BATTLELOBBY_NOTIFY))
        {
            pvp_freeroom_dlg.DisplayChatList(Chat_info);
        }
        else if (bIsOpenResult && Chat_info.iType == (int)ChatManager.eChatType.CT_BATTLEROOM)
        {
            pvp_battleresultall_dlg.DisplayChatList(Chat_info);
        }
        else if (bIsOpenFreeRoomList && !bIsOpenFreeRoom)
        {
            pvp_freeroomlist_dlg.DisplayChatList(Chat_info);
        }
        else if (bIsOpenWatiingRank)
        {
            pvp_rankwaiting_dlg.DisplayChatList(Chat_info);
        }
        else if (bIsOpenGuildWar)
        {
            pvp_guildwaiting_dlg.DisplayChatList(Chat_info);
        }
        
    }

    /// <summary>
    /// Stores the mode first, so later calls without a mode argument reuse it.
    /// </summary>
    public void RenderChatList(eChatMode eMode, bool bReposition = true)
    {
        m_eChatMode = eMode;

        switch(eMode)
        {
            // With no chat panel shown, this only asks the scene's main UI to re-check whether
            // chat is available.
            case eChatMode.CM_NONE:
                {
                    switch (Teldetec.Framework.Stage.Scene.CurScene)
                    {
                        case Teldetec.Framework.Stage.Scene.Type.MAIN:
                            MainDlg mainDlg = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New6");
                            if (mainDlg != null)
                            {
                                mainDlg.ChatCheckAvailable();
                            }
                            break;

                        case Teldetec.Framework.Stage.Scene.Type.BATTLE:
                            PVP_MainUIDlg pvpMainUIDlg = UIFormManager.Instance.FindUIForm<PVP_MainUIDlg>("PVP_MainUI6");
                            if (pvpMainUIDlg != null)
                            {
                                pvpMainUIDlg.ChatCheckAvailable();
                            }
                            break;
                    }
                }
                break;
                
            case eChatMode.CM_FULL:
                {
                    // Unlike RenderCurrentChat, this gets the dialog through GetUIForm, so it can
                    // load the dialog if it is not already present; it opens it but passes it no
                    // entries.
                    ChatDlg chatDlg = UIFormManager.Instance.GetUIForm<ChatDlg>("Chat5", "UI Root (2D)", TsLoadRequest.LoadType.None);
                    if (chatDlg != null)
                    {
                        if (!chatDlg.Visible)
                        {
                            chatDlg.Open();
                        }                               
                              
                    }
                }
                break;

            case eChatMode.CM_MINI:
                {
                    // An empty view neither renders nor starts the button timer.
                    if (GetChatViewList().Count == 0)
                    {
                        return;
                    }

                    // Restarts the 20 second timer that Update uses to show the open-chat button
                    // again.
                    m_fMiniChatTime = Time.realtimeSinceStartup;
                    
                    switch (Teldetec.Framework.Stage.Scene.CurScene)
                    {
                        case Teldetec.Framework.Stage.Scene.Type.MAIN:
                            {
                                MainDlg pDlg = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New6");
                                if (pDlg != null)
                                {
                                    // Builds the view list again, so the displayed list is a fresh
                                    // sorted copy.
                                    pDlg.DisplayChatList(GetChatViewList());
                                }
                            }
                            break;

                        case Teldetec.Framework.Stage.Scene.Type.BATTLE:
                            {
                                PVP_MainUIDlg pvpMainUIDlg = UIFormManager.Instance.FindUIForm<PVP_MainUIDlg>("PVP_MainUI6");
                                if (pvpMainUIDlg != null)
                                {
                                    pvpMainUIDlg.DisplayChatList(GetChatViewList());
                                }
                            }
                            break;
                    }

                }
                break;
        }
    }

    /// <summary>
    /// Same routing as RenderChatList, except that full mode only uses an existing dialog and
    /// appends m_CurChatInfo to it.
    /// </summary>
    public void RenderCurrentChat(eChatMode eMode, bool bReposition = true)
    {
        m_eChatMode = eMode;

        switch (eMode)
        {
            case eChatMode.CM_NONE:
                {
                    switch (Teldetec.Framework.Stage.Scene.CurScene)
                    {
                        case Teldetec.Framework.Stage.Scene.Type.MAIN:
                            MainDlg mainDlg = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New6");
                            if (mainDlg != null)
                            {
                                mainDlg.ChatCheckAvailable();
                            }
                            break;

                        case Teldetec.Framework.Stage.Scene.Type.BATTLE:
                            PVP_MainUIDlg pvpMainUIDlg = UIFormManager.Instance.FindUIForm<PVP_MainUIDlg>("PVP_MainUI6");
                            if (pvpMainUIDlg != null)
                            {
                                pvpMainUIDlg.ChatCheckAvailable();
                            }
                            break;
                    }
                }
                break;

            case eChatMode.CM_FULL:
                {
                    // Uses FindUIForm, so nothing is shown in full mode unless the dialog already
                    // exists.
                    ChatDlg chatDlg = UIFormManager.Instance.FindUIForm<ChatDlg>("Chat5");
                    if (chatDlg != null)
                    {
                        if (!chatDlg.Visible)
                        {
                            chatDlg.Open();
                        }

                        // Sends only the last entry passed to AddChatList, not the whole view.
                        chatDlg.DisplayChatList(m_CurChatInfo, bReposition);
                    }
                }
                break;

            case eChatMode.CM_MINI:
                {
                    if (GetChatViewList().Count == 0)
                    {
                        return;
                    }

                    m_fMiniChatTime = Time.realtimeSinceStartup;

                    switch (Teldetec.Framework.Stage.Scene.CurScene)
                    {
                        case Teldetec.Framework.Stage.Scene.Type.MAIN:
                            {
                                MainDlg pDlg = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New6");
                                if (pDlg != null)
                                {
                                    pDlg.DisplayChatList(GetChatViewList());
                                }
                            }
                            break;

                        case Teldetec.Framework.Stage.Scene.Type.BATTLE:
                            {
                                PVP_MainUIDlg pvpMainUIDlg = UIFormManager.Instance.FindUIForm<PVP_MainUIDlg>("PVP_MainUI6");
                                if (pvpMainUIDlg != null)
                                {
                                    pvpMainUIDlg.DisplayChatList(GetChatViewList());
                                }
                            }
                            break;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Wraps the text in a "[hex]…[-]" color tag picked from the type; battle lobby and room share
    /// one color, guild and guild text key share another, and types not listed get the default.
    /// </summary>
    public void SetMessageColor(ChatManager.eChatType eType, ref string strData)
    {
        string strColor = string.Empty;

        switch (eType)
        {
            case ChatManager.eChatType.CT_BATTLELOBBY:
            case ChatManager.eChatType.CT_BATTLEROOM:
                strColor = "e98e4c";
                break;

            case ChatManager.eChatType.CT_GUILD:
            case ChatManager.eChatType.CT_GUILD_TEXT_KEY:
                strColor = "5ee526";
                break;

            case ChatManager.eChatType.CT_NOTICE:
                strColor = "ffd800";
                break;

            default:
                strColor = "fdefd8";
                break;
        }

        // For example, a notice "Hi" becomes "[ffd800]Hi[-]".
        strData = string.Format("[{0}]{1}[-]", strColor, strData);
    }

    public void SetChatCheckTime()
    {
        // Stores the time of the newest combined entry as the last-read point; the long time is
        // cast to int before it goes to PlayerPrefs.
        if (m_CurrentChatInfoList.Count > 0)
        {
            SetGuildChatCheckTime((int)m_CurrentChatInfoList[m_CurrentChatInfoList.Count - 1].iTime);
        }

        // Zeroing the count stops AddChatList from inserting further unread dividers.
        m_iGuildChatCheckCnt = 0;
    }

    /// <summary>
    /// Takes a raw index; the combined list is filtered on the entries' own iType, so aliased
    /// entries in a shared bucket (for example replay entries in the guild bucket) stay in the
    /// combined list.
    /// </summary>
    public void ClearChatList(int iType)
    {
        m_ChatInfoList[iType].Clear();

        // Walks backwards so removing an item does not shift the entries still to be checked.
        for (int i = m_CurrentChatInfoList.Count - 1; i >= 0; i--)
        {
            if (m_CurrentChatInfoList[i].iType == iType)
            {
                m_CurrentChatInfoList.Remove(m_CurrentChatInfoList[i]);
            }
        }
    }

    /// <summary>
    /// Empties the buckets listed in m_ClearChatType, filters their types out of the combined list,
    /// and resets the chat mode and unread count; other buckets are kept.
    /// </summary>
    public void ClearChatList()
    {
        for (int i = 0; i < m_ClearChatType.Length; i++)
        {
            if (m_ClearChatType[i] == eChatType.CT_NONE)
                continue;

            m_ChatInfoList[(int)m_ClearChatType[i]].Clear();

            for (int j = m_CurrentChatInfoList.Count - 1; j >= 0; j--)
            {
                if (m_CurrentChatInfoList[j].iType == (int)m_ClearChatType[i])
                {
                    m_CurrentChatInfoList.Remove(m_CurrentChatInfoList[j]);
                }
            }
        }
 

        m_eChatMode = eChatMode.CM_NONE;

        m_iGuildChatCheckCnt = 0;
    }

    public void ClearCurrentChatList()
    {
        m_CurrentChatInfoList.Clear();
    }

    /// <summary>
    /// Full reset: every bucket and the combined list are emptied, but IsGuildChatCheck and the
    /// stored check time are left as they are.
    /// </summary>
    public void ClearAllChatList()
    {
        for (int i = 0; i < (int)eChatType.CT_MAX; i++)
        {
            m_ChatInfoList[i].Clear();
        }

        ClearCurrentChatList();
        m_eChatMode = eChatMode.CM_NONE;

        m_iGuildChatCheckCnt = 0;
    }

    // ▶ Protocol
    public void SendChatMassage(string strMessage)
    {
        // Sends with the current view type as the chat type; the byte cast relies on eChatType
        // values staying below 256.
        GS_CHAT_REQ chatInfo = new GS_CHAT_REQ();
        chatInfo.ChatType = (byte)ChatViewType;
        chatInfo.RoomUnique = 0;
        chatInfo.Color = 0;
        // The guild ID is filled in for every chat type, and is 0 when not in a guild.
        chatInfo.i64GuildID = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
        TKString.StringChar(strMessage, ref chatInfo.ChatStr);
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_CHAT_REQ, chatInfo);
    }

    /// <summary>
    /// Same request as the other overload, with the chat type given by the caller.
    /// </summary>
    public void SendChatMassage(string strMessage, ChatManager.eChatType eType)
    {
        GS_CHAT_REQ chatInfo = new GS_CHAT_REQ();
        chatInfo.ChatType = (byte)eType;
        chatInfo.RoomUnique = 0;
        chatInfo.Color = 0;
        chatInfo.i64GuildID = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
        TKString.StringChar(strMessage, ref chatInfo.ChatStr);
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_CHAT_REQ, chatInfo);
    }

    public void SetGuildChatCheckTime(int iTime)
    {
        // Keeps the cached field and the saved preference in step.
        m_iGuildChatCheckTime = iTime;
        PlayerPrefs.SetInt(GUILD_CHAT_CHECK_TIME, iTime);
    }

    public int GetGuildChatCheckTime()
    {
        // Reads the saved value on each call, defaulting to 0, so a value set through PlayerPrefs
        // elsewhere is picked up.
        m_iGuildChatCheckTime = PlayerPrefs.GetInt(GUILD_CHAT_CHECK_TIME, 0);
        return m_iGuildChatCheckTime;
    }

    public void SetGuildChatCheckCnt(int iCnt)
    {
        m_iGuildChatCheckCnt = iCnt;
    }

    public int GetGuildChatCheckCnt()
    {
        return m_iGuildChatCheckCnt;
    }

    public void IncreaseGuildChatCheckCnt()
    {
        // The unread count only gates the divider in AddChatList; any positive value enables it.
        m_iGuildChatCheckCnt++;
    }

    /// <summary>
    /// Keeps only the first result for a PlunderID; later results with the same ID are ignored.
    /// </summary>
    public void AddPlunderResultList(PROTOCOL.COMMON.PLUNDER_RESULT_INFO2 ResultInfo)
    {
        if (!m_PlunderResultList.ContainsKey(ResultInfo.PlunderID))
        {
            m_PlunderResultList.Add(ResultInfo.PlunderID, ResultInfo);
        }
    }

    /// <summary>
    /// The int argument is widened to the long key; an ID that is not stored yields a new default
    /// instance, which is not added to the dictionary.
    /// </summary>
    public PROTOCOL.COMMON.PLUNDER_RESULT_INFO2 GetPlunderResultList(int iPlunderID)
    {
        if (m_PlunderResultList.ContainsKey(iPlunderID))
        {
            return m_PlunderResultList[iPlunderID];
        }
        PROTOCOL.COMMON.PLUNDER_RESULT_INFO2 info = new PROTOCOL.COMMON.PLUNDER_RESULT_INFO2();        

        return info;
    }

    /// <summary>
    /// Sets the state before the stamp; Update then returns the state to CS_NONE after
    /// LIMIT_CHAT_TIME seconds.
    /// </summary>
    public void StartLimitChat()
    {
        SetChatState(eChatState.CS_LIMIT);
        m_fStartLimitChat = Time.realtimeSinceStartup;
    }

    public void SetChatState(eChatState eState)
    {
        m_eChatState = eState;
    }

    public eChatState GetChatState()
    {
        return m_eChatState;
    }

    // ▶ New func
    public bool Parse_TextKey(ref ChatManager.tChatInfo ChatInfo)
    {
        // Entries of other types, or without a message, pass through unchanged and count as valid.
        if (ChatInfo.iType != (int)eChatType.CT_GUILD_TEXT_KEY)
            return true;

        if (ChatInfo.szMsg == null)
            return true;

        string userName = ValtaNix.NTextManager.Instance.GetText("Interface", 1552);
        // Replaces the sender name with interface text 1552, copied into a fresh 21-character
        // buffer.
        ChatInfo.UserName = new char[ChatManager.USER_NAME_BURF_LENGTH];
        TKString.StringChar(userName, ref ChatInfo.UserName);

        string szData = TKString.NEWString(ChatInfo.szMsg);

        // An empty message is the only case reported as false; the user name has already been
        // replaced by then.
        if (string.IsNullOrEmpty(szData))
            return false;

        ValtaNix.NParamString clsParse = new ValtaNix.NParamString();
        // The message is a parameter string: NParamString resolves it through the text manager,
        // and CTextParser then fills in its parameters into newStr.
        string strParseText = clsParse.ParseParamString(szData, ValtaNix.NTextManager.Instance);
        string newStr = string.Empty;

        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref newStr, strParseText);
        
        // The result goes into a new 100-character buffer, which replaces the old message buffer.
        ChatInfo.szMsg = new char[100];
        TKString.StringChar(newStr, ref ChatInfo.szMsg);
        
        return true;
    }

    public void Parse_Notify(ref ChatManager.tChatInfo ChatInfo)
    {
        // Turns the two notify types into their base types so they bucket and filter like normal
        // lobby or room chat; all other types return unchanged.
        switch ((eChatType)ChatInfo.iType)
        {
            case eChatType.CT_BATTLELOBBY_NOTIFY:
                ChatInfo.iType = (int)eChatType.CT_BATTLELOBBY;
                break;
            case eChatType.CT_BATTLEROOM_NOTIFY:
                ChatInfo.iType = (int)eChatType.CT_BATTLEROOM;
                break;
            default:
                return;
        }

        // The type has already been rewritten at this point even when there is no message.
        if (ChatInfo.szMsg == null)
            return;

        string userName = ValtaNix.NTextManager.Instance.GetText("Interface", 1552);
        ChatInfo.UserName = new char[ChatManager.USER_NAME_BURF_LENGTH];
        TKString.StringChar(userName, ref ChatInfo.UserName);
    }
    // ▲ New func


    // ▶ Client
    public tChatInfo Add_ChatList_Client(int a_nChatType, string a_strUserName, string a_strMsg)
    {
        // Builds an entry on the client without a server round trip, stamped with
        // PublicMethod.GetDueDay(0L) so it sorts among server entries by iTime.
        tChatInfo info = new tChatInfo();
        info.iTime      = PublicMethod.GetDueDay(0L);
        info.iType      = a_nChatType;
        info.UserName   = a_strUserName.ToCharArray();
        info.szMsg      = a_strMsg.ToCharArray();

        // Goes through the normal add path, so bucket aliasing, the 50-entry caps and the unread
        // divider all apply.
        AddChatList(info);
        // Renders with the stored chat mode; in full mode this pushes the new entry to the chat
        // dialog.
        RenderCurrentChat(true);

        return info;
    }
}
