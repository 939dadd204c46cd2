/*
 * Shows a PvP opponent's details in two tabs, one for praising the opponent and one for their
 * profile, and sends the chosen praise to the server. BindUIControls fills the tab dictionary and
 * builds the two tab helper objects from the prefab's child names. BindUIEvents and Open read what
 * it bound, so it must run first. Open resets the praise choice and picks the visible tab from the
 * room's battle type. Set_Data stores the server's opponent record, fills both tabs and starts the
 * portrait request. Update_RecommandBtn and the praise request read the UID from that stored
 * record, so Set_Data must come before them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using BaseTable;

/// <summary>
/// 타겟 유저의 상세 정보창 이다.
/// </summary>
public class PVP_TargetUserInfoDlg : UIForm
{

    #region member Variable

    /// <summary>
    /// Tab ids. Only E_RECOMMAND and E_USERINFO get dictionary entries in BindUIControls, so these
    /// two are the only tabs Active_Category switches between.
    /// </summary>
    enum E_TAP_TYPE
    {
        E_NONE = 0,
        E_RECOMMAND,
        E_USERINFO,

        E_MAX,
    }

    /// <summary>
    /// The numeric value of the selected member is cast to a byte for the request packet: teamwork
    /// is 1, tactics 2 and enemy 3, with E_NONE at 0.
    /// </summary>
    enum E_RECOMMAND_TYPE
    {
        E_NONE = 0,
        E_BESTTEAMWORK,     // 최고의 팀워크
        E_BESTTACTICS,      // 고수였다.
        E_BESTENEMY,        // 좋은 상대
    }       // 칭찬 종류

    E_TAP_TYPE m_eType = E_TAP_TYPE.E_NONE;
    /// <summary>
    /// Open sets this to teamwork, and the three check box handlers change it. OnClick_Recommand
    /// refuses to send while it is E_NONE.
    /// </summary>
    E_RECOMMAND_TYPE e_RecommandType;   // 선택한 칭찬

    Target_RecommandInfo_UI m_recommand_UI;
    Target_UserInfo_UI m_UserInfo_UI;

    // 서버가 주는 상대방 정보
    PROTOCOL.COMMON.PVP_TARGET_USER_INFO m_Target_UserData;

    /// <summary>
    /// Holds one tab's header toggle, its clickable button (both bound from the same child object)
    /// and the root of its content, which Active_Category shows or hides.
    /// </summary>
    class UICategoryInfo
    {
        public UIToggle Toggle_Category;
        public UIButtonEx Btn_Category;

        public Transform Trans_Root;
    }

    /// <summary>
    /// Holds exactly two entries after BindUIControls. A second call would throw on the duplicate
    /// keys.
    /// </summary>
    Dictionary<E_TAP_TYPE, UICategoryInfo> dic_UiCategoryInfo = new Dictionary<E_TAP_TYPE, UICategoryInfo>();

    /// <summary>
    /// Controls of the praise tab. The numbered comments match the order of the binds in
    /// Set_Control_Recommand.
    /// </summary>
    class Target_RecommandInfo_UI
    {
        public UILabel Label_Recommand;         // 1 번 칸
        public UIButton Btn_BestTeamWork;       // 2 번 칸
        public UIButton Btn_BestTactics;        // 3 번 칸
        public UIButton Btn_BestEnemy;          // 4 번 칸

        /// <summary>
        /// These are bound on the same objects as the three buttons above. Open writes their
        /// checked state directly, while the button clicks only record the choice in
        /// e_RecommandType.
        /// </summary>
        public UIToggle Toggle_BestTeamWork;
        public UIToggle Toggle_BestTactics;
        public UIToggle Toggle_BestEnemy;

        public UIButtonEx Btn_Recommand;        // 5 번 칸

        /// <summary>
        /// Converts the name's char array to a string and loads localized text IF_2113. It then
        /// replaces the text's "param" placeholder with the name.
        /// </summary>
        public void Set_UserName(char[] CharName)
        {
            string name = TKString.NEWString(CharName);

            string strText = ValtaNix.NTextManager.Instance.GetText("Interface", (int)eTEXTID.IF_2113);
            string strFinal = "";
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strFinal, strText, "param", name);

            Label_Recommand.text = strFinal;
        }
        /// <summary>
        /// Enabling or disabling the praise button is how Update_RecommandBtn allows or blocks
        /// sending.
        /// </summary>
        public void Active_RecommandBtn(bool a_bIsActive)
        {
            Btn_Recommand.isEnabled = a_bIsActive;
        }
    }

    /// <summary>
    /// Each praise check box under PraiseGrid is bound twice, as a button for its click and as a
    /// toggle for its checked state. The send button sits directly under the praise root.
    /// </summary>
    Target_RecommandInfo_UI Set_Control_Recommand(Transform TransRoot)
    {
        Target_RecommandInfo_UI target_RecommandInfo_UI = new Target_RecommandInfo_UI();

        Transform TransText = NkUtil.GetChildNoRecursive(TransRoot, "Text");
        this.BindControl<UILabel>(TransText, ref target_RecommandInfo_UI.Label_Recommand, "Label_Question");      // 1번

        Transform TransPraiseGrid = NkUtil.GetChildNoRecursive(TransRoot, "PraiseGrid");
        this.BindControl<UIButton>(TransPraiseGrid, ref target_RecommandInfo_UI.Btn_BestTeamWork, "Checkbox_TeamWork");        // 2번
        this.BindControl<UIButton>(TransPraiseGrid, ref target_RecommandInfo_UI.Btn_BestTactics, "Checkbox_Strategist");        // 3번
        this.BindControl<UIButton>(TransPraiseGrid, ref target_RecommandInfo_UI.Btn_BestEnemy, "Checkbox_GoodRival");           // 4번
        this.BindControl<UIToggle>(TransPraiseGrid, ref target_RecommandInfo_UI.Toggle_BestTeamWork, "Checkbox_TeamWork");
        this.BindControl<UIToggle>(TransPraiseGrid, ref target_RecommandInfo_UI.Toggle_BestTactics, "Checkbox_Strategist");
        this.BindControl<UIToggle>(TransPraiseGrid, ref target_RecommandInfo_UI.Toggle_BestEnemy, "Checkbox_GoodRival");

        this.BindControl<UIButtonEx>(TransRoot, ref target_RecommandInfo_UI.Btn_Recommand, "Btn_Praise");                      // 5번

        return target_RecommandInfo_UI;
    }

    /// <summary>
    /// Controls of the profile tab: name, guild, greeting, portrait, grade and ranking counts.
    /// </summary>
    class Target_UserInfo_UI
    {
        public UILabel Label_UserName;
        public UILabel Label_GuildName;
        public UILabel Label_Introduction;

        /// <summary>
        /// The sprite and the texture live on the same game object. UpdateUserPortrait enables one
        /// or the other depending on whether a portrait download failed.
        /// </summary>
        public UISprite Sprite_UserPot;
        public UITexture Texture_UserPot;

        public UISprite Sprite_Grade;
        public UILabel Label_Grade;
        public UILabel Label_RankTotal;
        public UILabel Label_RankWin;

        public void Set_UserName(char[] CharUserName)
        {
            string strUserName = TKString.NEWString(CharUserName);
            Label_UserName.text = strUserName;
        }
        public void Set_GuildName(char[] CharGuildName)
        {
            string strGuildName = TKString.NEWString(CharGuildName);
            Label_GuildName.text = strGuildName;
        }
        public void Set_Introduction(char[] CharIntro)
        {
            string strIntro = TKString.NEWString(CharIntro);
            Label_Introduction.text = strIntro;
        }
        /// <summary>
        /// Looks up the grade in TablePvPMMRInfo. If no row is found it only logs, so the label and
        /// sprite keep whatever they showed before.
        /// </summary>
        public void Set_Grade(int Grade)
        {
            NrPvPMMR pvpMMR = NrTSingleton<TablePvPMMRInfo>.Instance.Get(Grade);

            if (null == pvpMMR)
            {
                NDebug.LogError("잘못된 값입니다");
                return;
            }

            string Text = ValtaNix.NTextManager.Instance.GetText(pvpMMR.text_type, pvpMMR.text_key);

            Label_Grade.text = Text;
            Sprite_Grade.spriteName = pvpMMR.spritename;
        }
        /// <summary>
        /// Both counts are shown as plain integers, for example 37 and 12.
        /// </summary>
        public void Set_Rank(int RankTotal, int RankWin)
        {
            Label_RankTotal.text = string.Format("{0}", RankTotal);
            Label_RankWin.text = string.Format("{0}", RankWin);
        }
    }
    /// <summary>
    /// The name, guild, portrait and greeting are found under UserInfoContents. The total and win
    /// counts and the grade are found under Ranking_Record.
    /// </summary>
    Target_UserInfo_UI Set_Control_UserInfo(Transform TransRoot)
    {
        Target_UserInfo_UI target_UserInfo_UI = new Target_UserInfo_UI();

        Transform TransUserInfoContetns = NkUtil.GetChildNoRecursive(TransRoot, "UserInfoContents");
        this.BindControl<UILabel>(TransUserInfoContetns, ref target_UserInfo_UI.Label_UserName, "Label_UserName");  // 유저 닉네임
        this.BindControl<UILabel>(TransUserInfoContetns, ref target_UserInfo_UI.Label_GuildName, "Label_GuildName");// 소속 명 (팀명) 

        Transform TransPic = NkUtil.GetChildNoRecursive(TransUserInfoContetns, "Pic");
        this.BindControl<UISprite>(TransPic, ref target_UserInfo_UI.Sprite_UserPot, "Sprite_Pic");           // 유저의 사진
        // The texture is created on the portrait sprite's object so a downloaded picture appears
        // exactly where the default sprite is.
        target_UserInfo_UI.Texture_UserPot = SetControl_UserPot_Texture(target_UserInfo_UI.Sprite_UserPot);

        Transform TransGreeting = NkUtil.GetChildNoRecursive(TransUserInfoContetns, "Greeting");
        this.BindControl<UILabel>(TransGreeting, ref target_UserInfo_UI.Label_Introduction, "Label_Greeting");  // 인삿말

        Transform TransRankingRecord = NkUtil.GetChildNoRecursive(TransRoot, "Ranking_Record");
        this.BindControl<UILabel>(TransRankingRecord, ref target_UserInfo_UI.Label_RankTotal, "Label_TotalBattleCountNum");
        this.BindControl<UILabel>(TransRankingRecord, ref target_UserInfo_UI.Label_RankWin, "Label_RankingWinCountNum");

        Transform TransGrade = NkUtil.GetChildNoRecursive(TransRankingRecord, "Grade");
        this.BindControl<UILabel>(TransGrade, ref target_UserInfo_UI.Label_Grade, "Label_RankingGrade");
        this.BindControl<UISprite>(TransGrade, ref target_UserInfo_UI.Sprite_Grade, "Sprite_Grade");

        return target_UserInfo_UI;
    }

    /// <summary>
    /// Reuses the UITexture already on the sprite's object or adds one. It then copies the sprite's
    /// pivot, depth and size so the two overlap exactly.
    /// </summary>
    UITexture SetControl_UserPot_Texture(UISprite sprite)
    {
        // 얼굴 사진을 텍스처로 받아옴
        UITexture Texture = sprite.gameObject.GetComponent<UITexture>();

        if (Texture == null)
        {
            Texture = sprite.gameObject.AddComponent<UITexture>();
        }

        Texture.pivot = sprite.pivot;
        Texture.depth = sprite.depth;
        Texture.SetDimensions(sprite.width, sprite.height);

        return Texture;
    }

    #endregion

    // close button
    UIButton Btn_Close;


    // guide button
    UIButtonEx Btn_Guide;


    bool IsSameTeam = false;    // 같은 팀이면 
    #region override Function
    /// <summary>
    /// Each opening resets the praise selection to teamwork so the toggles and e_RecommandType
    /// agree. The guide button is only activated on the non-ranking path here.
    /// </summary>
    public override void Open()
    {
        base.Open();

        m_recommand_UI.Toggle_BestTeamWork.value = true;
        m_recommand_UI.Toggle_BestTactics.value = false;
        m_recommand_UI.Toggle_BestEnemy.value = false;
        e_RecommandType = E_RECOMMAND_TYPE.E_BESTTEAMWORK;

        // For example, battle type 1 opens the praise tab. Type 2 or 3 hides the praise tab
        // header, shows the guide button and opens the profile tab instead.
        if (NrTSingleton<CPvproom>.Instance.BattleType == 1) //  1(랭킹배틀), 2(완전 랜덤 배틀), 3(같은 계급끼리 랜덤 배틀)
        {
            Active_Category(E_TAP_TYPE.E_RECOMMAND);
        }
        else
        {
            dic_UiCategoryInfo[E_TAP_TYPE.E_RECOMMAND].Btn_Category.gameObject.SetActive(false);
            Btn_Guide.gameObject.SetActive(true);
            Active_Category(E_TAP_TYPE.E_USERINFO);
        }


    }

    /// <summary>
    /// The two dictionary entries must be added before the ref binds below, which write straight
    /// into the fields of those entries.
    /// </summary>
    public override void BindUIControls()
    {
        dic_UiCategoryInfo.Add(E_TAP_TYPE.E_RECOMMAND, new UICategoryInfo());
        dic_UiCategoryInfo.Add(E_TAP_TYPE.E_USERINFO, new UICategoryInfo());

        Transform TransWin = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
        this.BindControl<UIButton>(TransWin, ref Btn_Close, "Button_Close");              // 창 닫기 버튼

        Transform TransCheckBox = NkUtil.GetChildNoRecursive(UIObject.transform, "CheckBox");
        Transform TransTabGrid = NkUtil.GetChildNoRecursive(TransCheckBox, "TabGrid");

        // 칭찬 버튼
        this.BindControl<UIButtonEx>(TransTabGrid, ref dic_UiCategoryInfo[E_TAP_TYPE.E_RECOMMAND].Btn_Category, "Checkbox_Praise");
        this.BindControl<UIToggle>(TransTabGrid, ref dic_UiCategoryInfo[E_TAP_TYPE.E_RECOMMAND].Toggle_Category, "Checkbox_Praise");

        // 상대방 정보 버튼
        this.BindControl<UIButtonEx>(TransTabGrid, ref dic_UiCategoryInfo[E_TAP_TYPE.E_USERINFO].Btn_Category, "Checkbox_Info");
        this.BindControl<UIToggle>(TransTabGrid, ref dic_UiCategoryInfo[E_TAP_TYPE.E_USERINFO].Toggle_Category, "Checkbox_Info");

        this.BindControl<UIButtonEx>(TransTabGrid, ref Btn_Guide, "Checkbox_PraiseGuide");

        Transform TransRecommand = NkUtil.GetChildNoRecursive(UIObject.transform, "Praise");
        dic_UiCategoryInfo[E_TAP_TYPE.E_RECOMMAND].Trans_Root = TransRecommand;
        m_recommand_UI = Set_Control_Recommand(TransRecommand);


        Transform TransUserInfo = NkUtil.GetChildNoRecursive(UIObject.transform, "UserInfo");
        dic_UiCategoryInfo[E_TAP_TYPE.E_USERINFO].Trans_Root = TransUserInfo;
        m_UserInfo_UI = Set_Control_UserInfo(TransUserInfo);

    }

    /// <summary>
    /// Depends on BindUIControls having run, since every control passed here comes from it.
    /// </summary>
    public override void BindUIEvents()
    {
        BindEvent(Btn_Close, new EventDelegate.Callback(Close));                        // 창 닫기
        BindEvent(dic_UiCategoryInfo[E_TAP_TYPE.E_RECOMMAND].Btn_Category, new EventDelegate.Callback(OnClick_RecommandCategory));
        BindEvent(dic_UiCategoryInfo[E_TAP_TYPE.E_USERINFO].Btn_Category, new EventDelegate.Callback(OnClick_UserInfoCategory));
        BindEvent(Btn_Guide, new EventDelegate.Callback(OnClick_Guide));                // 칭찬 보상 Guide 메세지 박스 나오기

        BindEvent(m_recommand_UI.Btn_BestTeamWork, new EventDelegate.Callback(OnClick_BestTeamWork));    // 칭찬 항목 선택
        BindEvent(m_recommand_UI.Btn_BestTactics, new EventDelegate.Callback(OnClick_BestTactics));      // 칭찬 항목 선택
        BindEvent(m_recommand_UI.Btn_BestEnemy, new EventDelegate.Callback(OnClick_BestEnemy));
        BindEvent(m_recommand_UI.Btn_Recommand, new EventDelegate.Callback(OnClick_Recommand));
    }

    #endregion

    /// <summary>
    /// Only changes the button's visual state (normal or disabled). It does not change its
    /// isEnabled flag.
    /// </summary>
    void SetButtonColorDisable(UIButtonEx Button, bool bActive)
    {
        // 색깔 조절
        if (bActive)
        {
            Button.SetState(UIButtonColor.State.Normal, true);
        }
        else
        {
            Button.SetState(UIButtonColor.State.Disabled, true);
        }
    }

    /// <summary>
    /// Walks both dictionary entries so exactly one tab is shown and toggled on. For example,
    /// E_USERINFO hides the Praise root and turns its toggle off, then shows the UserInfo root with
    /// its toggle on.
    /// </summary>
    void Active_Category(E_TAP_TYPE type)
    {
        foreach (KeyValuePair<E_TAP_TYPE, UICategoryInfo> value in dic_UiCategoryInfo)
        {
            // 탭 버튼 담당
            bool bActive = (value.Key == type) ? true : false;
            value.Value.Trans_Root.gameObject.SetActive(bActive);
            value.Value.Toggle_Category.value = bActive;
        }
    }

    // 데이터 셋팅
    public void Set_Data(PROTOCOL.COMMON.PVP_TARGET_USER_INFO data)
    {
        // Stored first because Update_RecommandBtn, the praise request and the completion message
        // all read the opponent's UID or name from this field.
        m_Target_UserData = data;

        Update_RecommandBtn();
        m_recommand_UI.Set_UserName(data.szTargetNickName);

        m_UserInfo_UI.Set_UserName(data.szTargetNickName);
        m_UserInfo_UI.Set_GuildName(data.szTargetGuildName);
        m_UserInfo_UI.Set_Introduction(data.szTargetIntroduction);
        m_UserInfo_UI.Set_Grade(data.i32TargetGrade);
        m_UserInfo_UI.Set_Rank(data.i32TargetRankTotalCnt, data.i32TargetRankWinCnt);

        #region PortraitManger
        {
            // In the editor no portrait is requested, so the default sprite stays visible.
            if (!TsPlatform.IsEditor)
            {
                // Hands the manager both DownloadPortrait and UpdateUserPortrait as callbacks,
                // together with the opponent's UID.
                NrTSingleton<PortraitManager>.Instance.SetUserPortrait(data.i64TargetUID, DownloadPortrait, UpdateUserPortrait);
            }
        }
        #endregion

    }

    // 칭찬 버튼 on / off
    public void Update_RecommandBtn()
    {
        // Finds the opponent's slot in the room by UID, then asks the room whether praise for that
        // slot is already done.
        int iSlotIndex = NrTSingleton<CPvproom>.Instance.GetUserSlotIndex(m_Target_UserData.i64TargetUID);
        bool bCompleteRecommand = NrTSingleton<CPvproom>.Instance.GetCompleteRecommand(iSlotIndex);
        // For example, a ranking battle (type 1) with no praise yet enables the button. A praise
        // already given, or any other battle type, disables it.
        bool bIsActive = (NrTSingleton<CPvproom>.Instance.BattleType == 1 && !bCompleteRecommand); // 랭킹배틀, 칭찬 안했음

        m_recommand_UI.Active_RecommandBtn(bIsActive);
    }

    // 칭찬 완료 시
    public void OnComplete_Recommand()
    {
        // ex) OO님을 칭찬했습니다.
        string strName = TKString.NEWString(m_Target_UserData.szTargetNickName);
        // Notify text 331 has a "username" placeholder that is replaced with the opponent's name
        // before it is shown as a notice.
        string strText = ValtaNix.NTextManager.Instance.GetText("Notify", 331);
        string strFinal = "";

        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strFinal, strText, "username", strName);
        GlobalFunc.SetSystemMessage(strFinal, GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE, 2000);
    }

    #region Event Function

    // 칭찬하기 보상 GUIDE 박스 OPEN
    public void OnClick_Guide()
    {
        // Shows Notify text 330 as a default-type system message.
        string strText = ValtaNix.NTextManager.Instance.GetText("Notify", 330);
        GlobalFunc.SetSystemMessage(strText, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0);
    }

    public void OnClick_RecommandCategory()
    {
        // Clicking the tab that is already active does nothing, which avoids re-running
        // Active_Category.
        if (dic_UiCategoryInfo[E_TAP_TYPE.E_RECOMMAND].Toggle_Category.value == true)
        {
            return;
        }
        Active_Category(E_TAP_TYPE.E_RECOMMAND);
    }

    public void OnClick_UserInfoCategory()
    {
        if (dic_UiCategoryInfo[E_TAP_TYPE.E_USERINFO].Toggle_Category.value == true)
        {
            return;
        }

        Active_Category(E_TAP_TYPE.E_USERINFO);
    }

    /// <summary>
    /// The three check box handlers only record the choice. The toggles' checked state is left to
    /// the widgets themselves.
    /// </summary>
    public void OnClick_BestTeamWork()
    {
        e_RecommandType = E_RECOMMAND_TYPE.E_BESTTEAMWORK;
    }
    public void OnClick_BestTactics()
    {
        e_RecommandType = E_RECOMMAND_TYPE.E_BESTTACTICS;
    }
    public void OnClick_BestEnemy()
    {
        e_RecommandType = E_RECOMMAND_TYPE.E_BESTENEMY;
    }

    public void OnClick_Recommand()
    {

        // Open always sets a choice, so this guard only matters if the button is clicked before
        // Open has run.
        if (e_RecommandType == E_RECOMMAND_TYPE.E_NONE)
        {
            GlobalFunc.SetSystemMessage("칭찬 항목을 선택해주세요", GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0);
            return;
        }

        Send_GS_PVP_TARGET_RECOMMAND_SET_REQ();

    }

    /// <summary>
    /// Returns without sending when the button manager's Is_AlreadyClick(5) is true. Otherwise it
    /// packs the target UID and the praise byte into the request, for example tactics as 2.
    /// </summary>
    void Send_GS_PVP_TARGET_RECOMMAND_SET_REQ()
    {
        // 랭킹 배틀
        if (NrTSingleton<PVP_ButtonManager>.Instance.Is_AlreadyClick(5))
        {
            return;
        }

        PROTOCOL.GAME.GS_PVP_TARGET_RECOMMAND_SET_REQ sPacket = new PROTOCOL.GAME.GS_PVP_TARGET_RECOMMAND_SET_REQ();
        sPacket.i64TargetUID = m_Target_UserData.i64TargetUID;
        sPacket.byRecommandType = (Byte)e_RecommandType;

        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_TARGET_RECOMMAND_SET_REQ, sPacket);
        NDebug.LogError("Send - UID : {0} Type : {1}", m_Target_UserData.i64TargetUID, e_RecommandType);
    }

    #endregion // Event

    #region WWW Function
    /// <summary>
    /// Reads an id from the download URL and passes it on as the user id. A failed download passes
    /// a null texture. Only successful textures are cached in the portrait manager, and yield break
    /// ends the coroutine immediately.
    /// </summary>
    IEnumerator DownloadPortrait(WWW www, bool error)
    {
        long nGuildID = GlobalFunc.GetGuildIDFromURL(www.url);
        Texture texture = error ? null : www.texture;
        UpdateUserPortrait(nGuildID, texture, error);

        if (!error)
        {
            NrTSingleton<PortraitManager>.Instance.AddUserPortrait(nGuildID, texture);
        }
        yield break;
    }

    void UpdateUserPortrait(long UserID, Texture texture, bool error)
    {

        bool IsTest = true;

        // Unity's overloaded == reports a destroyed object as null, so a callback arriving after
        // the dialog is gone returns here.
        if (this == null)
            return;

        // Callbacks that arrive while the dialog is hidden are ignored, leaving the portrait
        // unchanged.
        if (!gameObject.activeInHierarchy)
            return;

        NDebug.Log("---- UserID = {0}", UserID);

        UITexture uiTexture = null;
        UISprite uiSprite = null;

        uiTexture = m_UserInfo_UI.Texture_UserPot;
        uiSprite = m_UserInfo_UI.Sprite_UserPot;

        // With IsTest true, an error shows the sprite and hides the texture, and success shows the
        // texture and hides the sprite.
        uiTexture.enabled = (error == false);
        uiSprite.enabled = (IsTest == error);

        // ERROR시 따로 처리는 없고 끝낸다.
        if (error)
            return;

        // PlayerID 음수는 Default 이미지를 보여줘야 한다.
        if (UserID <= 0)
            return;

        // 로드된 Texture가 널일 수 있으니...
        if (null == texture)
            return;

        // Reached only with no error, an id above 0 and a non-null texture. For example, an id of
        // 0 leaves the texture enabled but not updated.
        uiTexture.mainTexture = texture;
        NDebug.Log("---- set image");
    }

    #endregion
}
