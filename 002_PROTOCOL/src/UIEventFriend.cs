/*
 * Turns clicks on the friend list, friend invite, story board and board write dialogs into server
 * request packets. Each packet is built from fields of the CUser, CStoryChat, CTerritory and
 * NewGuildManager singletons and sent through PROTOCOL.SendPacket. Board state is split between
 * the TabType field here and CStoryChat, which holds the page, the first and last chat IDs and the
 * selected post's owner info, so the comment handlers depend on OnClickFriendWrite having stored
 * that owner info first. Comment writes and deletes also update CStoryChat and redraw
 * BoardFriendDlg and BoardDlg at once, while the paging, like and post handlers only send a
 * request. Several parameterless public methods read the clicked object from UIButtonEx.current
 * and forward it to a GameObject overload, so both entry points share one body.
 */
using UnityEngine;
using PROTOCOL.GAME;
using ValtaNix;

public class UIEventFriend : MonoBehaviour {

    /// <summary>
    /// Tab values are cast to byte and sent as the Type of the GS_STORYCHAT_GET_REQ requests built
    /// here, so ALL_NEWS goes out as 0 and MY_NEWS as 1.
    /// </summary>
    enum eTabType
    {
        ALL_NEWS	= 0,
        MY_NEWS		= 1,
    };
    /// <summary>
    /// The current board tab. An enum field starts at its zero value, so before any tab click it is
    /// ALL_NEWS, and a first OnClickNew call returns early without sending anything.
    /// </summary>
    eTabType TabType;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Requests the friend list only when CTerritory reports it is not yet loaded, and clears the
	/// friend menu notice on that path; the Menu panel is closed in both cases.
	/// </summary>
	void OnClickUIOpen(GameObject sender)
	{
		if(NrTSingleton<CTerritory>.Instance.IsLoadFriendList)
		{
		}
		else
		{
			GS_FRIENDLIST_REQ friendlist_req = new GS_FRIENDLIST_REQ();
			friendlist_req.Type = 0;
			PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_FRIENDLIST_REQ, friendlist_req);
		
			// ¸Þ´º ¾Ë¸².
			NrTSingleton<MenuNoticeManager>.Instance.set_menu_notice(MenuNoticeManager.eNoticeType.FRIEND, false);
		}
		UITool.ClosePanel("Menu");
	}

	/// <summary>
	/// NGUI toggles raise their change callback both when switched on and when switched off. The
	/// value check lets only the toggle being turned on act, and the TabType check stops a second
	/// request for the tab already shown.
	/// </summary>
	public void OnClickMy()
	{
		if(UIToggle.current.value == false)
			return;

		if(TabType == eTabType.MY_NEWS)
			return;

		TabType = eTabType.MY_NEWS;

		// Board
		GS_STORYCHAT_GET_REQ boardinfo_req = new GS_STORYCHAT_GET_REQ();
		boardinfo_req.UID = NrTSingleton<CUser>.Instance.UID;
		boardinfo_req.Type = (byte)TabType;
		// Switching tabs restarts at page 1 with 4 posts and zero first and last chat IDs, so no
		// position cached for the other tab is carried over; NextRequest is 1 here, while opening
		// or refreshing the board sends 0.
		boardinfo_req.Page = 1;
		boardinfo_req.PageSize = 4;
		boardinfo_req.FirstChatID = 0;
		boardinfo_req.LastChatID = 0;
		boardinfo_req.NextRequest = 1;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_STORYCHAT_GET_REQ, boardinfo_req);
	}

	/// <summary>
	/// Mirror of OnClickMy for the ALL_NEWS tab; the two differ only in the TabType they set, which
	/// becomes the packet Type.
	/// </summary>
	public void OnClickNew()
	{
		if(UIToggle.current.value == false)
			return;

		if(TabType == eTabType.ALL_NEWS)
			return;

		TabType = eTabType.ALL_NEWS;

		// Board
		GS_STORYCHAT_GET_REQ boardinfo_req = new GS_STORYCHAT_GET_REQ();
		boardinfo_req.UID = NrTSingleton<CUser>.Instance.UID;
		boardinfo_req.Type = (byte)TabType;
		boardinfo_req.Page = 1;
		boardinfo_req.PageSize = 4;
		boardinfo_req.FirstChatID = 0;
		boardinfo_req.LastChatID = 0;
		boardinfo_req.NextRequest = 1;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_STORYCHAT_GET_REQ, boardinfo_req);
	}

	/// <summary>
	/// Opens the invite name input dialog; OnClickInputName and OnClickCloseInputName later act on
	/// the same form, found by the name FriendInviteInputName_New.
	/// </summary>
	public void OnClickInviteReward()
	{
        // NGUIÀÌ½ÃÅÛ
		UIFormManager.Instance.OpenUIForm<FriendInviteInputNameDlg>("FriendInviteInputName_New", TsLoadRequest.LoadType.None, "UI Root (2D)");
        
	}

	/// <summary>
	/// In the FIELD scene this returns before sending anything or closing Menu. Elsewhere it
	/// requests page 1 with NextRequest 0, then opens BoardDlg and closes the Menu panel.
	/// </summary>
	void OnClickBoardUIOpen(GameObject sender)
	{
		if(Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.FIELD)
			return;
		// Send Board Request
		GS_STORYCHAT_GET_REQ boardinfo_req = new GS_STORYCHAT_GET_REQ();
		boardinfo_req.UID = NrTSingleton<CUser>.Instance.UID;
		boardinfo_req.Type = (byte)TabType;
		boardinfo_req.Page = 1;
		boardinfo_req.PageSize = 4;
		// The first and last chat IDs come from whatever CStoryChat currently holds, so reopening
		// the board passes the last known window rather than the zeros that tab switching sends.
		boardinfo_req.FirstChatID = NrTSingleton<CStoryChat>.Instance.FirstChatID();
		boardinfo_req.LastChatID = NrTSingleton<CStoryChat>.Instance.LastChatID();
		boardinfo_req.NextRequest = 0;
		
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_STORYCHAT_GET_REQ, boardinfo_req);
		UIFormManager.Instance.OpenUIForm<BoardDlg>("Board_New", TsLoadRequest.LoadType.None, "UI Root (2D)");

		UITool.ClosePanel("Menu");
	}
	
    /// <summary>
    /// Deletes a comment. The clicked button's data names the comment to remove, and the post it
    /// belongs to is taken from the owner info that OnClickFriendWrite stored in CStoryChat.
    /// </summary>
    void OnClickFriendDelete(GameObject sender)
    {
        UIButtonEx buttonEx = sender.GetComponent<UIButtonEx>();
        if (null == buttonEx)
        {
            NDebug.Log("null == Button_Delete");
            return;
        }
        // The cast requires the button data to be a CStoryComment; a null value goes to the log
        // branch below.
        CStoryComment Info = (CStoryComment)buttonEx.data;		
        
		if(Info != null)
		{
			CStoryComment_OwnerInfo OwnerInfo = NrTSingleton<CStoryChat>.Instance.GetStoryCommentOwnerInfo();
			if(OwnerInfo != null)
			{
				// Send Board Friend
				PROTOCOL.GAME.GS_STORYCOMMENT_SET_REQ boardfriend_req = new PROTOCOL.GAME.GS_STORYCOMMENT_SET_REQ();
				// The same GS_STORYCOMMENT_SET_REQ type that adds comments is sent here with the
				// existing CommentID and no message text, while adding sends CommentID 0 with
				// text.
				boardfriend_req.CommentID = Info.CommentID;
				boardfriend_req.ChatID = OwnerInfo.ChatID;
				boardfriend_req.UserID = NrTSingleton<CUser>.Instance.UID;
				boardfriend_req.UserLevel = (short)NrTSingleton<CUser>.Instance.Level;
				PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_STORYCOMMENT_SET_REQ, boardfriend_req);
				
				// Local counts change right after sending, without waiting for a reply: the owner
				// info and the matching CStoryChatInfo each lose one, so 5 comments become 4. The
				// comment is then removed from CStoryChat so the redraws below no longer show it.
				OwnerInfo.CommentCount--;	
				CStoryChatInfo chatInfo = NrTSingleton<CStoryChat>.Instance.GetStoryChatInfo(OwnerInfo.ChatID);
				if(chatInfo != null)
				{
					chatInfo.CommentCount--;
				}
				NrTSingleton<CStoryChat>.Instance.DeleteComment(Info.CommentID);
				
				// UI Ã³¸®
				BoardFriendDlg friendUI = UIFormManager.Instance.GetUIForm<BoardFriendDlg>("Board_Friend_New", "UI Root (2D)", TsLoadRequest.LoadType.None);
				if(null != friendUI)
				{
					friendUI.UpdateStoryComment();
				}
                BoardDlg board = UIFormManager.Instance.GetUIForm<BoardDlg>("Board_New", "UI Root (2D)", TsLoadRequest.LoadType.None);
                if (null != board)
                {
                    board.UpdateStoryChat();
                }
			}
		}
		else
		{
			NDebug.Log("OnClickFriendDelete null info");
		}
    }
    /// <summary>
    /// Unlike opening the board, refresh keeps CStoryChat's current Page, so a user on page 3 gets
    /// page 3 again with the cached first and last chat IDs.
    /// </summary>
    void OnClickRefresh(GameObject sender)
    {
        // Send Board Request
        GS_STORYCHAT_GET_REQ boardinfo_req = new GS_STORYCHAT_GET_REQ();
        boardinfo_req.UID = NrTSingleton<CUser>.Instance.UID;
        boardinfo_req.Type = (byte)TabType;
        boardinfo_req.Page = NrTSingleton<CStoryChat>.Instance.Page;
        boardinfo_req.PageSize = 4;
        boardinfo_req.FirstChatID = NrTSingleton<CStoryChat>.Instance.FirstChatID();
        boardinfo_req.LastChatID = NrTSingleton<CStoryChat>.Instance.LastChatID();
        boardinfo_req.NextRequest = 0;

        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_STORYCHAT_GET_REQ, boardinfo_req);     

    }
    /// <summary>
    /// Sends the comment typed in the Input_FriendWrite field of the Board_Friend panel. It also
    /// adds the comment to CStoryChat locally, so it shows before any server reply arrives.
    /// </summary>
    void OnClickFriendWriteSend(GameObject sender)
    {
        UIPanel panel = UITool.GetPanel("Board_Friend");
        UIInput FriendInput = UITool.GetControl<UIInput>(panel, "Input_FriendWrite");


        string inputMsg = null;

        // ³»¿ë.
        inputMsg = FriendInput.value;
        // Empty text and text over 51 characters are rejected with a system message from the
        // Interface text table and nothing is sent. A 51-character comment passes; a 52-character
        // one does not.
        if (inputMsg == string.Empty)
        {
            GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("Interface", "1540"), GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE);
            return;
        }
        if (inputMsg.Length > 51)
        {
            GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("Interface", "1541"), GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE);
            return;
        }
        CStoryComment_OwnerInfo OwnerInfo = NrTSingleton<CStoryChat>.Instance.GetStoryCommentOwnerInfo();
        if (OwnerInfo != null)
        {
            // Send Board Friend
            PROTOCOL.GAME.GS_STORYCOMMENT_SET_REQ boardfriend_req = new PROTOCOL.GAME.GS_STORYCOMMENT_SET_REQ();
            // CommentID 0 marks a new comment in this request; OnClickFriendDelete sends the same
            // packet type with an existing ID.
            boardfriend_req.CommentID = 0;
            boardfriend_req.ChatID = OwnerInfo.ChatID;
            boardfriend_req.UserID = NrTSingleton<CUser>.Instance.UID;
            boardfriend_req.UserLevel = (short)NrTSingleton<CUser>.Instance.Level;
            // TKString.StringChar copies the character name and the message into the packet's char
            // fields through ref.
            TKString.StringChar(NrTSingleton<CUser>.Instance.CharName, ref boardfriend_req.szNickName);
            TKString.StringChar(inputMsg, ref boardfriend_req.szCommentMsg);

            PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_STORYCOMMENT_SET_REQ, boardfriend_req);

            // Comment Ãß°¡.
            CStoryComment Info = new CStoryComment();
            // The local ID is computed on the client as one above the owner's newest comment ID,
            // so 41 gives 42; it is not taken from a server reply.
            Info.CommentID = OwnerInfo.LatelyCommentID + 1;
            NDebug.Log("StoryInfo.CommentID = " + Info.CommentID);
            Info.NickName = NrTSingleton<CUser>.Instance.CharName;
            Info.CommentMsg = inputMsg;
            Info.UserLevel = (short)NrTSingleton<CUser>.Instance.Level;
            Info.CommentTime = PublicMethod.GetDueDay(0);
            NrTSingleton<CStoryChat>.Instance.SetStoryCommentInfo(Info, Info.CommentID);
            // The comment is stored before the comment count for its post is set by ChatID.
            NrTSingleton<CStoryChat>.Instance.SetCommentCount(OwnerInfo.ChatID);
            // The field is cleared only on this path, so a rejected message stays in the input.
            FriendInput.value = string.Empty;

            BoardFriendDlg friendUI = UIFormManager.Instance.GetUIForm<BoardFriendDlg>("Board_Friend_New", "UI Root (2D)", TsLoadRequest.LoadType.None);
            if (null != friendUI)
            {
                friendUI.UpdateStoryComment();
            }
            BoardDlg board = UIFormManager.Instance.GetUIForm<BoardDlg>("Board_New", "UI Root (2D)", TsLoadRequest.LoadType.None);
            if (null != board)
            {
                board.UpdateStoryChat();
            }

        }
    }

	void OnClickClose(GameObject sender)
	{
        UITool.ClosePanel(sender);
	}

	/// <summary>
	/// Forwards the click to the open FriendInviteInputNameDlg; nothing happens if that form is not
	/// present.
	/// </summary>
	void OnClickInputName(GameObject sender)
	{
        // NGUIÀÌ½ÃÅÛ
        FriendInviteInputNameDlg friendUI = UIFormManager.Instance.GetUIForm<FriendInviteInputNameDlg>("FriendInviteInputName_New", "UI Root (2D)", TsLoadRequest.LoadType.None);
        if (null != friendUI)
        {
            friendUI.OnClickInputName();
        }
	}
    /// <summary>
    /// Sends a like for the post held as owner info in CStoryChat, and only when CStoryChat.CanLike
    /// is exactly 1. Any other value, such as 0, makes the click do nothing.
    /// </summary>
    void OnClickLike(GameObject sender)
    {
        if (NrTSingleton<CStoryChat>.Instance.CanLike != 1)
        {
            return;
        }

        CStoryComment_OwnerInfo OwnerInfo = NrTSingleton<CStoryChat>.Instance.GetStoryCommentOwnerInfo();

        // Send Board Friend
        PROTOCOL.GAME.GS_STORYCHAT_LIKE_SET_REQ chatlike_req = new PROTOCOL.GAME.GS_STORYCHAT_LIKE_SET_REQ();
        chatlike_req.ChatID = OwnerInfo.ChatID;
        chatlike_req.UserID = NrTSingleton<CUser>.Instance.UID;
        chatlike_req.UserLevel = (short)NrTSingleton<CUser>.Instance.Level;
        TKString.StringChar(NrTSingleton<CUser>.Instance.CharName, ref chatlike_req.szNickName);

        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_STORYCHAT_LIKE_SET_REQ, chatlike_req);
    }
    /// <summary>
    /// Opens the write dialog in BOARD mode. OnClickWriteOK later reads WriteType to choose which
    /// packet to send, and OnClickWriteFriend opens the same form in BOARD_FRIEND mode.
    /// </summary>
    void OnClickWrite(GameObject sender)
    {
        BoardWriteDlg BoardUI = UIFormManager.Instance.OpenUIForm<BoardWriteDlg>("Board_Write_New", TsLoadRequest.LoadType.None, "UI Root (2D)");
        if (null != BoardUI)
        {
            BoardUI.WriteType = BoardWriteDlg.eWriteType.BOARD;
        }
    }
    void OnClickWriteClose(GameObject sender)
    {

    }

    void OnClickWriteCancel(GameObject sender)
    {
        UITool.ClosePanel(sender);
    }
    /// <summary>
    /// Shared confirm handler for the Board_Write_New dialog. It rejects empty text and text over
    /// 201 characters, then branches on WriteType to send a new post, a comment on the current
    /// post, the guild message, the guild recruit message or the introduction. The BOARD branch
    /// leaves the dialog open; the other four close it, and BOARD_FRIEND closes it even when no
    /// owner info is set.
    /// </summary>
    void OnClickWriteOK(GameObject sender)
    {
        string inputMsg = string.Empty;
        BoardWriteDlg BoardUI = UIFormManager.Instance.GetUIForm<BoardWriteDlg>("Board_Write_New", "UI Root (2D)",TsLoadRequest.LoadType.None);
        if (null == BoardUI)
        {
            return;
        }
        inputMsg = BoardUI.GetInputContent();
        if (inputMsg == string.Empty)
        {
            GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("Interface", "1540"), GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE);
            return;
        }
        // The limit here is 201 characters, larger than the 51 allowed for comments in
        // OnClickFriendWriteSend, though both paths show the same message.
        if (inputMsg.Length > 201)
        {
            GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("Interface", "1541"), GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE);
            return;
        }
        if (BoardUI.WriteType == BoardWriteDlg.eWriteType.BOARD)
        {
            GS_STORYCHAT_SET_REQ boardinfo_req = new GS_STORYCHAT_SET_REQ();
            boardinfo_req.UID = NrTSingleton<CUser>.Instance.UID;
            // ChatID 0 is sent for a new post; OnClickDelete reuses this packet type with an
            // existing ChatID and no message.
            boardinfo_req.ChatID = 0;
            boardinfo_req.UserLevel = (short)NrTSingleton<CUser>.Instance.Level;
            TKString.StringChar(NrTSingleton<CUser>.Instance.CharName, ref boardinfo_req.szNickName);
            TKString.StringChar(inputMsg, ref boardinfo_req.szCharMsg);
            
            PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_STORYCHAT_SET_REQ, boardinfo_req);
        }
        else if (BoardUI.WriteType == BoardWriteDlg.eWriteType.BOARD_FRIEND)
        {
            // Repeats OnClickFriendWriteSend's send, local insert and redraws, except that the
            // text comes from the dialog and no input field is cleared.
            CStoryComment_OwnerInfo OwnerInfo = NrTSingleton<CStoryChat>.Instance.GetStoryCommentOwnerInfo();
            if (OwnerInfo != null)
            {
                // Send Board Friend
                PROTOCOL.GAME.GS_STORYCOMMENT_SET_REQ boardfriend_req = new PROTOCOL.GAME.GS_STORYCOMMENT_SET_REQ();
                boardfriend_req.CommentID = 0;
                boardfriend_req.ChatID = OwnerInfo.ChatID;
                boardfriend_req.UserID = NrTSingleton<CUser>.Instance.UID;
                boardfriend_req.UserLevel = (short)NrTSingleton<CUser>.Instance.Level;
                TKString.StringChar(NrTSingleton<CUser>.Instance.CharName, ref boardfriend_req.szNickName);
                TKString.StringChar(inputMsg, ref boardfriend_req.szCommentMsg);

                PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_STORYCOMMENT_SET_REQ, boardfriend_req);

                // Comment Ãß°¡.
                CStoryComment Info = new CStoryComment();
                Info.CommentID = OwnerInfo.LatelyCommentID + 1;
                NDebug.Log("StoryInfo.CommentID = " + Info.CommentID);
                Info.NickName = NrTSingleton<CUser>.Instance.CharName;
                Info.CommentMsg = inputMsg;
                Info.UserLevel = (short)NrTSingleton<CUser>.Instance.Level;
                Info.CommentTime = PublicMethod.GetDueDay(0);
                NrTSingleton<CStoryChat>.Instance.SetStoryCommentInfo(Info, Info.CommentID);
                NrTSingleton<CStoryChat>.Instance.SetCommentCount(OwnerInfo.ChatID);

                BoardFriendDlg friendUI = UIFormManager.Instance.GetUIForm<BoardFriendDlg>("Board_Friend_New", "UI Root (2D)", TsLoadRequest.LoadType.None);
                if (null != friendUI)
                {
                    friendUI.UpdateStoryComment();
                }
                BoardDlg board = UIFormManager.Instance.GetUIForm<BoardDlg>("Board_New", "UI Root (2D)", TsLoadRequest.LoadType.None);
                if (null != board)
                {
                    board.UpdateStoryChat();
                }
            }
            UIFormManager.Instance.CloseUIForm<BoardWriteDlg>(string.Empty);
        }
        else if (BoardUI.WriteType == BoardWriteDlg.eWriteType.GUILD_NOTICE)
        {
            // The guild update packet carries both the guild message and the recruit message. Each
            // guild branch fills the field being edited from the input and copies the other one,
            // along with the recruit flag as 1 or 0, from NewGuildManager so it is sent unchanged.
            PROTOCOL.GAME.GS_NEWGUILD_UPDATE_REQ updateReq = new PROTOCOL.GAME.GS_NEWGUILD_UPDATE_REQ();
            TKString.StringChar(inputMsg, ref updateReq.strGuildMessage);
            updateReq.isRecruit = NrTSingleton<NewGuildManager>.Instance.isRecruit() ? (byte)1 : (byte)0;
            TKString.StringChar(NrTSingleton<NewGuildManager>.Instance.GetRecruitMessage(), ref updateReq.szRecruitMessage);
            
            PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_NEWGUILD_UPDATE_REQ, updateReq);
            UIFormManager.Instance.CloseUIForm<BoardWriteDlg>(string.Empty);
        }
        else if (BoardUI.WriteType == BoardWriteDlg.eWriteType.GUILD_RECRUIT)
        {
            PROTOCOL.GAME.GS_NEWGUILD_UPDATE_REQ updateReq = new PROTOCOL.GAME.GS_NEWGUILD_UPDATE_REQ();
            TKString.StringChar(NrTSingleton<NewGuildManager>.Instance.GetGuildMessage(), ref updateReq.strGuildMessage);
            updateReq.isRecruit = NrTSingleton<NewGuildManager>.Instance.isRecruit() ? (byte)1 : (byte)0;
            TKString.StringChar(inputMsg, ref updateReq.szRecruitMessage);
            
            PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_NEWGUILD_UPDATE_REQ, updateReq);
            UIFormManager.Instance.CloseUIForm<BoardWriteDlg>(string.Empty);
        }

        else if (BoardUI.WriteType == BoardWriteDlg.eWriteType.INTRODUCTION)
        {
            // Only the introduction text is sent; no local state is changed on this path.
            PROTOCOL.GAME.GS_INTRODUCTION_SET_REQ introduction_req = new PROTOCOL.GAME.GS_INTRODUCTION_SET_REQ();
            TKString.StringChar(inputMsg, ref introduction_req.szIntroduction);

            PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_INTRODUCTION_SET_REQ, introduction_req);
            UIFormManager.Instance.CloseUIForm<BoardWriteDlg>(string.Empty);
        }
    }
    /// <summary>
    /// A page of 1 or lower returns at once, so page 0 is never requested. Otherwise page 3 becomes
    /// a request for page 2 with the current first and last chat IDs and NextRequest 0.
    /// </summary>
    void OnClickPrevious(GameObject sender)
    {
        // Send Board Request
        if (1 >= NrTSingleton<CStoryChat>.Instance.Page)
        {
            return;
        }

        long FirstChatID = NrTSingleton<CStoryChat>.Instance.FirstChatID();
        long LastChatID = NrTSingleton<CStoryChat>.Instance.LastChatID();
        PROTOCOL.GAME.GS_STORYCHAT_GET_REQ boardinfo_req = new PROTOCOL.GAME.GS_STORYCHAT_GET_REQ();
        boardinfo_req.UID = NrTSingleton<CUser>.Instance.UID;
        boardinfo_req.Type = (byte)TabType;
        boardinfo_req.Page = NrTSingleton<CStoryChat>.Instance.Page - 1;
        boardinfo_req.PageSize = 4;
        boardinfo_req.FirstChatID = FirstChatID;
        boardinfo_req.LastChatID = LastChatID;
        boardinfo_req.NextRequest = 0;

        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_STORYCHAT_GET_REQ, boardinfo_req);
    }

    /// <summary>
    /// Returns when CStoryChat's LastChatID is 0, the value that tab switches send. Otherwise page
    /// 2 becomes a request for page 3 with NextRequest 1.
    /// </summary>
    void OnClickNext(GameObject sender)
    {
        // Send Board Request
        long FirstChatID = NrTSingleton<CStoryChat>.Instance.FirstChatID();
        long LastChatID = NrTSingleton<CStoryChat>.Instance.LastChatID();
        if (LastChatID == 0)
        {
            return;
        }
        PROTOCOL.GAME.GS_STORYCHAT_GET_REQ boardinfo_req = new PROTOCOL.GAME.GS_STORYCHAT_GET_REQ();
        boardinfo_req.UID = NrTSingleton<CUser>.Instance.UID;
        boardinfo_req.Type = (byte)TabType;
        boardinfo_req.Page = NrTSingleton<CStoryChat>.Instance.Page + 1;
        boardinfo_req.PageSize = 4;
        boardinfo_req.FirstChatID = FirstChatID;
        boardinfo_req.LastChatID = LastChatID;
        boardinfo_req.NextRequest = 1;

        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_STORYCHAT_GET_REQ, boardinfo_req);
    }

    /// <summary>
    /// Deletes a post, whose CStoryChatInfo must be the button's data. Only UID and ChatID are
    /// filled, and no local list or dialog is updated here.
    /// </summary>
    void OnClickDelete(GameObject sender)
    {
        UIButtonEx buttonEx = sender.GetComponent<UIButtonEx>();
        if (null == buttonEx)
        {
            return;
        }
        CStoryChatInfo Info = (CStoryChatInfo)buttonEx.data;
        if (Info != null)
        {
            // Send Board
            PROTOCOL.GAME.GS_STORYCHAT_SET_REQ boardinfo_req = new PROTOCOL.GAME.GS_STORYCHAT_SET_REQ();
            boardinfo_req.UID = NrTSingleton<CUser>.Instance.UID;
            boardinfo_req.ChatID = Info.ChatID;
            PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_STORYCHAT_SET_REQ, boardinfo_req);

        }
    }

    /// <summary>
    /// Opens the comment view of a post. It must run before the comment handlers, because it stores
    /// the post's details as the owner info that OnClickFriendWriteSend, OnClickFriendDelete,
    /// OnClickLike and the BOARD_FRIEND branch of OnClickWriteOK read back.
    /// </summary>
    void OnClickFriendWrite(GameObject sender)
    {
        UIButtonEx buttonEx = sender.GetComponent<UIButtonEx>();
        if (null == buttonEx)
        {
            NDebug.Log("null == buttonEx");
            return;
        }

        CStoryChatInfo Info = (CStoryChatInfo)buttonEx.data;
        if (Info != null)
        {
            long BeginCommentID = 0;
            // Comments are requested starting from the larger of CStoryChat's newest comment ID
            // and the post's own, so 30 and 25 give 30, in a batch of 50.
            if (NrTSingleton<CStoryChat>.Instance.LatelyCommentID > Info.LatelyCommentID)
            {
                BeginCommentID = NrTSingleton<CStoryChat>.Instance.LatelyCommentID;
            }
            else
            {
                BeginCommentID = Info.LatelyCommentID;
            }
            // Send Comment
            PROTOCOL.GAME.GS_STORYCOMMENT_GET_REQ boardfriend_req = new PROTOCOL.GAME.GS_STORYCOMMENT_GET_REQ();
            boardfriend_req.UID = NrTSingleton<CUser>.Instance.UID;
            boardfriend_req.ChatID = Info.ChatID;
            boardfriend_req.LastCommentID = BeginCommentID;
            boardfriend_req.LoadCount = 50;

            PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_STORYCOMMENT_GET_REQ, boardfriend_req);
            // UI ¿¡ Àü´ÞÇ÷¯ ÇÊ¿äÇÑ Áäº¸ SET
            NrTSingleton<CStoryChat>.Instance.SetStoryCommentOwnerInfo(Info.ChatID, Info.NickName, Info.ChatMsg, Info.ChatTime, Info.LikeCount, Info.CommentCount, Info.LatelyCommentID, 0);
            UIFormManager.Instance.OpenUIForm<BoardFriendDlg>("Board_Friend_New", TsLoadRequest.LoadType.None, "UI Root (2D)");
        }
        else
        {
            NDebug.Log("null != Info");
        }
    }
    /// <summary>
    /// The friend list paging handlers open or fetch FriendListDlg, set CurPage_FriendList and call
    /// UpdateFriendList. The first page is 1 and the last is EndPage_FriendList.
    /// </summary>
    void OnClickFirstPage(GameObject sender)
    {
        FriendListDlg friendUI = UIFormManager.Instance.OpenUIForm<FriendListDlg>("FriendList_New", TsLoadRequest.LoadType.None, "UI Root (2D)");
        if (null != friendUI)
        {
            friendUI.CurPage_FriendList = 1;
            friendUI.UpdateFriendList();
        }
    }
    void OnClickLastPage(GameObject sender)
    {
        FriendListDlg friendUI = UIFormManager.Instance.OpenUIForm<FriendListDlg>("FriendList_New", TsLoadRequest.LoadType.None, "UI Root (2D)");
        if (null != friendUI)
        {
            friendUI.CurPage_FriendList = friendUI.EndPage_FriendList;
            friendUI.UpdateFriendList();
        }
    }
    /// <summary>
    /// Next page stops at EndPage_FriendList: on page 5 of 5 it stays 5, but the list is still
    /// redrawn.
    /// </summary>
    public void OnClickNextPage()
    {
        FriendListDlg friendUI = UIFormManager.Instance.OpenUIForm<FriendListDlg>("FriendList_New", TsLoadRequest.LoadType.None, "UI Root (2D)");
        if (null != friendUI)
        {
            if (friendUI.CurPage_FriendList < friendUI.EndPage_FriendList)
            {
                friendUI.CurPage_FriendList++;
            }
            friendUI.UpdateFriendList();
        }
    }
    /// <summary>
    /// Previous page stops at 1 in the same way and still redraws.
    /// </summary>
    public void OnClickPreviousPage()
    {
        FriendListDlg friendUI = UIFormManager.Instance.OpenUIForm<FriendListDlg>("FriendList_New", TsLoadRequest.LoadType.None, "UI Root (2D)");
        if (null != friendUI)
        {
            if (friendUI.CurPage_FriendList > 1)
            {
                friendUI.CurPage_FriendList--;
            }
            friendUI.UpdateFriendList();
        }
    }

    /// <summary>
    /// Requests the recommendation list with Type 0; the invite paging handlers below page through
    /// it in FriendInviteDlg.
    /// </summary>
    public void OnClickInviteFriend()
    {
        GS_FRIEND_RECOMMEND_REQ friend_req = new GS_FRIEND_RECOMMEND_REQ();
        friend_req.Type = 0;
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_FRIEND_RECOMMEND_REQ, friend_req);

    }
    /// <summary>
    /// Same clamped paging as the friend list, on CurPage_FriendRecommand and
    /// EndPage_FriendRecommand, redrawing each time with UpdateFriendRecommandList(true).
    /// </summary>
    void OnClickInviteFirstPage(GameObject sender)
    {
        FriendInviteDlg friendUI = UIFormManager.Instance.OpenUIForm<FriendInviteDlg>("FriendInvite_New", TsLoadRequest.LoadType.None, "UI Root (2D)");
        if (null != friendUI)
        {
            friendUI.CurPage_FriendRecommand = 1;
            friendUI.UpdateFriendRecommandList(true);
        }
    }
    void OnClickInviteLastPage(GameObject sender)
    {
        FriendInviteDlg friendUI = UIFormManager.Instance.OpenUIForm<FriendInviteDlg>("FriendInvite_New", TsLoadRequest.LoadType.None, "UI Root (2D)");
        if (null != friendUI)
        {
            friendUI.CurPage_FriendRecommand = friendUI.EndPage_FriendRecommand;
            friendUI.UpdateFriendRecommandList(true);
        }
    }
    /// <summary>
    /// Stays on the last page when already there, for example page 3 of 3.
    /// </summary>
    public void OnClickInviteNextPage()
    {
        FriendInviteDlg friendUI = UIFormManager.Instance.OpenUIForm<FriendInviteDlg>("FriendInvite_New", TsLoadRequest.LoadType.None, "UI Root (2D)");
        if (null != friendUI)
        {
            if (friendUI.CurPage_FriendRecommand < friendUI.EndPage_FriendRecommand)
            {
                friendUI.CurPage_FriendRecommand++;
            }
            friendUI.UpdateFriendRecommandList(true);
        }
    }
    public void OnClickInvitePreviousPage()
    {
        FriendInviteDlg friendUI = UIFormManager.Instance.OpenUIForm<FriendInviteDlg>("FriendInvite_New", TsLoadRequest.LoadType.None, "UI Root (2D)");
        if (null != friendUI)
        {
            if (friendUI.CurPage_FriendRecommand > 1)
            {
                friendUI.CurPage_FriendRecommand--;
            }
            friendUI.UpdateFriendRecommandList(true);
        }
    }

    /// <summary>
    /// The four recommend handlers read the FRIEND_RECOMMAND stored in the clicked button's data
    /// and send GS_FRIEND_RECOMMEND_SET_REQ for its i64FriendUID. They differ only in Status, which
    /// is 1 here and 2, 3 and 4 below, and only this one sets Type.
    /// </summary>
    public void OnClickFriendRequest()
    {
        GameObject obj = UIButtonEx.current.gameObject;
        UIButtonEx buttonEx = obj.GetComponent<UIButtonEx>();
        PROTOCOL.COMMON.FRIEND_RECOMMAND info = (PROTOCOL.COMMON.FRIEND_RECOMMAND)buttonEx.data;

		
        PROTOCOL.GAME.GS_FRIEND_RECOMMEND_SET_REQ friend_req = new PROTOCOL.GAME.GS_FRIEND_RECOMMEND_SET_REQ ();
        friend_req.Status = 1; // ÃßÃµ from -> to
        friend_req.FriendID = info.i64FriendUID;
		friend_req.Type = 0;
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_FRIEND_RECOMMEND_SET_REQ, friend_req);
    }
    /// <summary>
    /// Sends a friend insert request for the user whose UID CVisitTerritory holds, so no button
    /// data is needed.
    /// </summary>
    public void OnClickVisitFriendRequest()
    {
        PROTOCOL.GAME.GS_FRIEND_RECOMMAND_INSERT_SET_REQ kPacket = new PROTOCOL.GAME.GS_FRIEND_RECOMMAND_INSERT_SET_REQ();
        kPacket.FriendUID = NrTSingleton<CVisitTerritory>.Instance.UID;
        kPacket.FriendType = 0;

        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_FRIEND_RECOMMAND_INSERT_SET_REQ, kPacket);
    }

    public void OnClickFriendRequestAccept()
    {
        GameObject obj = UIButtonEx.current.gameObject;
        UIButtonEx buttonEx = obj.GetComponent<UIButtonEx>();
        PROTOCOL.COMMON.FRIEND_RECOMMAND info = (PROTOCOL.COMMON.FRIEND_RECOMMAND)buttonEx.data;

		PROTOCOL.GAME.GS_FRIEND_RECOMMEND_SET_REQ friend_req = new PROTOCOL.GAME.GS_FRIEND_RECOMMEND_SET_REQ();
		friend_req.Status = 2; // ¼ö¶ô to -> from
		friend_req.FriendID = info.i64FriendUID;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_FRIEND_RECOMMEND_SET_REQ, friend_req);
    }
    public void OnClickFriendRequestCancel()
    {
        GameObject obj = UIButtonEx.current.gameObject;
        UIButtonEx buttonEx = obj.GetComponent<UIButtonEx>();
        PROTOCOL.COMMON.FRIEND_RECOMMAND info = (PROTOCOL.COMMON.FRIEND_RECOMMAND)buttonEx.data;

		PROTOCOL.GAME.GS_FRIEND_RECOMMEND_SET_REQ friend_req = new PROTOCOL.GAME.GS_FRIEND_RECOMMEND_SET_REQ ();
		friend_req.Status = 3; // ÃßÃµ Ãë¼Ò from -> to
		friend_req.FriendID = info.i64FriendUID;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_FRIEND_RECOMMEND_SET_REQ, friend_req);
    }
    public void OnClickFriendRequestReject()
    {
        GameObject obj = UIButtonEx.current.gameObject;
        UIButtonEx buttonEx = obj.GetComponent<UIButtonEx>();
        PROTOCOL.COMMON.FRIEND_RECOMMAND info = (PROTOCOL.COMMON.FRIEND_RECOMMAND)buttonEx.data;

		PROTOCOL.GAME.GS_FRIEND_RECOMMEND_SET_REQ friend_req = new PROTOCOL.GAME.GS_FRIEND_RECOMMEND_SET_REQ();
		friend_req.Status = 4; // ¼ö¶ô Ãë¼Ò  to -> from
		friend_req.FriendID = info.i64FriendUID;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_FRIEND_RECOMMEND_SET_REQ, friend_req);
    }

    void OnClickInvite(GameObject sender)
    {
 
    }

    /// <summary>
    /// The clicked row's data object is passed to FriendSubMenuDlg; the move and delete handlers
    /// later cast the data of the button that raised them to FRIEND_INFO.
    /// </summary>
    public void OnClickSubMenuOpen()
    {
        GameObject obj = UIButtonEx.current.gameObject;
        UIButtonEx buttonEx = obj.GetComponent<UIButtonEx>();

        FriendSubMenuDlg subMenu = UIFormManager.Instance.OpenUIForm<FriendSubMenuDlg>("FriendSubMenu_New", TsLoadRequest.LoadType.None, "UI Root (2D)");
        if (null != subMenu)
        {
            subMenu.SetData(buttonEx.data);
        }
    }
    /// <summary>
    /// The beacon fields in CTerritory are reset to zero, the target UID is recorded and the unit
    /// limit list is cleared before GS_BEACON_INFO_REQ is sent, so values from an earlier friend do
    /// not stay while the request is out.
    /// </summary>
    public void OnClickSendSoldier()
    {
        GameObject obj = UIButtonEx.current.gameObject;
        UIButtonEx buttonEx = obj.GetComponent<UIButtonEx>();
        PROTOCOL.COMMON.FRIEND_INFO info = (PROTOCOL.COMMON.FRIEND_INFO)buttonEx.data;

        NrTSingleton<CTerritory>.Instance.FriendBeaconLevel = 0;
        NrTSingleton<CTerritory>.Instance.FriendBeaconSendedCnt = 0;
        NrTSingleton<CTerritory>.Instance.FriendBeaconPermitCnt = 0;
        NrTSingleton<CTerritory>.Instance.FriendBeaconUid = info.i64FriendUID;
        NrTSingleton<CTerritory>.Instance.ClearFriendBeaconUnitLimitList();

        PROTOCOL.GAME.GS_BEACON_INFO_REQ kPacket = new PROTOCOL.GAME.GS_BEACON_INFO_REQ();
        kPacket.friendUID = info.i64FriendUID;
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_BEACON_INFO_REQ, kPacket);
    }

    void OnClickSendRequest(GameObject sender)
    {
    }

    public void OnClickSoldierList()
    {
    }

    /// <summary>
    /// Closes the friend sub menu.
    /// </summary>
    void OnClickUI(GameObject sender)
    {
        UIFormManager.Instance.CloseUIForm<FriendSubMenuDlg>(string.Empty);
    }

    /// <summary>
    /// Closes the sub menu first, then asks to visit the friend's territory by i64FriendUID.
    /// </summary>
    public void OnClickMoveFriend()
    {
        GameObject obj = UIButtonEx.current.gameObject;
        UIButtonEx buttonEx = obj.GetComponent<UIButtonEx>();

        UIFormManager.Instance.CloseUIForm<FriendSubMenuDlg>(string.Empty);
        PROTOCOL.COMMON.FRIEND_INFO info = (PROTOCOL.COMMON.FRIEND_INFO)buttonEx.data;
        PROTOCOL.GAME.GS_TERRITORY_VISIT_REQ kPacket = new PROTOCOL.GAME.GS_TERRITORY_VISIT_REQ();
        kPacket.visitUserID = info.i64FriendUID;
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_TERRITORY_VISIT_REQ, kPacket);
    }
    /// <summary>
    /// Deletion goes through a confirmation box. The friend UID is passed as text user data, and
    /// DeleteFriend is the callback that receives it.
    /// </summary>
    public void OnClickDeleteFriend()
    {
        GameObject obj = UIButtonEx.current.gameObject;
        UIButtonEx buttonEx = obj.GetComponent<UIButtonEx>();

        UIFormManager.Instance.CloseUIForm<FriendSubMenuDlg>(string.Empty);
        PROTOCOL.COMMON.FRIEND_INFO info = (PROTOCOL.COMMON.FRIEND_INFO)buttonEx.data;

        string kCaption = NTextManager.Instance.GetText("PvP", "638");
        string kMessage = NTextManager.Instance.GetText("PvP", "639");
        NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, DeleteFriend, null, kCaption, kMessage, info.i64FriendUID.ToString());
    }

    /// <summary>
    /// Callback from the box opened in OnClickDeleteFriend. Null or empty user data sends nothing;
    /// otherwise the text is parsed back, so "1234" becomes 1234, and sent as FriendID.
    /// </summary>
    void DeleteFriend(string userdata)
    {
        if (string.IsNullOrEmpty(userdata))
        {
            return;
        }

        long FriendUID = System.Convert.ToInt64(userdata);

        PROTOCOL.GAME.GS_FRIEND_DELETE_REQ kPacket = new PROTOCOL.GAME.GS_FRIEND_DELETE_REQ();
        kPacket.FriendID = FriendUID;
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_FRIEND_DELETE_REQ, kPacket);
    }

    #region new

    /// <summary>
    /// Same as OnClickUIOpen(GameObject), except that the Menu panel is not closed.
    /// </summary>
    public void OnClickUIOpen()
    {
		if(NrTSingleton<CTerritory>.Instance.IsLoadFriendList)
		{
		}
		else
		{
			GS_FRIENDLIST_REQ friendlist_req = new GS_FRIENDLIST_REQ();
			friendlist_req.Type = 0;
			PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_FRIENDLIST_REQ, friendlist_req);

			// ¸Þ´º ¾Ë¸².
			NrTSingleton<MenuNoticeManager>.Instance.set_menu_notice(MenuNoticeManager.eNoticeType.FRIEND, false);
		}
    }

    /// <summary>
    /// The GameObject overload already closes Menu outside the FIELD scene. This check also closes
    /// it in FIELD, but only when the clicked button's direct parent is named Menu.
    /// </summary>
    public void OnClickBoardUIOpen()
    {
        GameObject sender = UIButtonEx.current.gameObject;
        OnClickBoardUIOpen(sender);

        if (null != UIButtonEx.current.transform.parent && "Menu" == UIButtonEx.current.transform.parent.name)
        {
            UITool.ClosePanel("Menu");
        }
    }

   /// <summary>
   /// Like the wrappers below, this passes the button held in UIButtonEx.current to the GameObject
   /// overload, so both entry points run the same code.
   /// </summary>
   public void OnClickRefresh()
   {
        GameObject sender = UIButtonEx.current.gameObject;
        OnClickRefresh(sender);
   }

   public void OnClickWrite()
   {
       GameObject sender = UIButtonEx.current.gameObject;
       OnClickWrite(sender);
   }

    public void OnClickPrevious()
    {
        GameObject sender = UIButtonEx.current.gameObject;
        OnClickPrevious(sender);
    }

    public void OnClickNext()
    {
        GameObject sender = UIButtonEx.current.gameObject;
        OnClickNext(sender);
    }

    public void OnClickDelete()
    {
        GameObject sender = UIButtonEx.current.gameObject;
        OnClickDelete(sender);
    }

    public void OnClickFriendWrite()
    {
        GameObject sender = UIButtonEx.current.gameObject;
        OnClickFriendWrite(sender);
    }

    public void OnClickWriteOK()
    {
        GameObject sender = UIButtonEx.current.gameObject;
        OnClickWriteOK(sender);
    }
    public void OnClickWriteCancel()
    {
        GameObject sender = UIButtonEx.current.gameObject;
        OnClickWriteCancel(sender);
    }

    public void OnClickLike()
    {
        GameObject sender = UIButtonEx.current.gameObject;
        OnClickLike(sender);
    }

    /// <summary>
    /// Opens the write dialog in BOARD_FRIEND mode, so OnClickWriteOK posts a comment on the post
    /// held as owner info.
    /// </summary>
    public void OnClickWriteFriend()
    {
        BoardWriteDlg BoardUI = UIFormManager.Instance.OpenUIForm<BoardWriteDlg>("Board_Write_New", TsLoadRequest.LoadType.None, "UI Root (2D)");
        if (null != BoardUI)
        {
            BoardUI.WriteType = BoardWriteDlg.eWriteType.BOARD_FRIEND;
        }
    }

   public void OnClickFriendDelete()
   {
       GameObject sender = UIButtonEx.current.gameObject;
       OnClickFriendDelete(sender);
   }

   /// <summary>
   /// Closes the form opened by OnClickInviteReward.
   /// </summary>
   public void OnClickCloseInputName()
   {
       UIFormManager.Instance.CloseUIForm<FriendInviteInputNameDlg>(string.Empty);
   }

    #endregion //new
}
