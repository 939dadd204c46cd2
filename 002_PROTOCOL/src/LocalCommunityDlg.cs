/*
 * Drives a tabbed community dialog with a detail view of one community, two ranking lists and a
 * member list. The lists are read back from the LocalCommunityManager singleton. Toggle and page
 * handlers set _selectType and _curPageNum, clear the manager's cached list and send a
 * GS_LOCAL_COMMUNITY_* request. When the public Update* methods are called, they fill pooled rows,
 * recompute _maxPageNum and refresh the page label. Whole-ranking and member rows are instantiated
 * lazily from prefabs loaded in SetControl and reused across pages, while local-ranking pages are
 * appended to a CustomGrid. Member portraits arrive asynchronously and are matched to rows by user
 * ID.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using BaseTable;
using ScrollGrid;

public class LocalCommunityDlg : UIForm
{
    #region [CONSTANT]
    /// <summary>
    /// Page size sent in every list request, and the step that turns a row index into an overall
    /// rank. With 10, row index 4 on page 3 is rank 4 + 1 + (3 - 1) * 10 = 25.
    /// </summary>
    public const int MAX_CONTENTS_PER_PAGE = 10;
    /// <summary>
    /// Prefab name under Interface/ for community rows, and the child name of the CustomGrid
    /// template. It is also the prefix of instantiated row names, so row index 0 is named
    /// CommunityList201.
    /// </summary>
    private const string UI_CONTENT_COMMUNITY = "CommunityList2";
    /// <summary>
    /// Prefab name for member rows, loaded in SetControl. Each instantiated row is named with it
    /// plus the two-digit, 1-based row index.
    /// </summary>
    private const string UI_CONTENT_COMMUNITY_MEMBER = "CommunityMemberList2";
    #endregion

    #region [STRUCT]
    /// <summary>
    /// Handles to one pooled community ranking row. Each row carries two alternative subtrees, one
    /// for the player's own community and one for any other, and each fill activates one and
    /// deactivates the other. Fields stay null where the prefab lacks the matching child.
    /// </summary>
    public class ContentCommunityUI
    {
        public GameObject _go;

        public GameObject _goOther;
        public UILabel _labelOtherMemberNum;
        public UILabel _labelOtherRanking;
        public UILabel _labelOtherScore1;
        public UILabel _labelOtherScore2;
        public UILabel _labelOtherName;
        public UILabel _labelOtherCityName;

        /// <summary>
        /// Own-community subtree, with the same label set as the Other subtree so either can hold
        /// the same data.
        /// </summary>
        public GameObject _goMy;
        public UILabel _labelMyMemberNum;
        public UILabel _labelMyRanking;
        public UILabel _labelMyScore1;
        public UILabel _labelMyScore2;
        public UILabel _labelMyName;
        public UILabel _labelMyCityName;

        /// <summary>
        /// Badge object shown or hidden from ChampCnt, independent of which subtree is active.
        /// </summary>
        public GameObject _goFamouse;
    }

    /// <summary>
    /// Handles to one pooled member row, split the same way into own and other subtrees. Each face
    /// sprite is paired with a UITexture on the same object, used to show a downloaded portrait.
    /// </summary>
    public class ContentCommunityMemberUI
    {
        public GameObject _go;

        public GameObject _goMy;
        public UILabel _labelMyName;
        public UILabel _labelMyGuildName;
        public UISprite _spriteMyFace;
        public UITexture _textureMyFace;

        public UILabel _labelMyRanking;
        public UILabel _labelMyContribution1;
        public UILabel _labelMyContribution2;
        public UISprite _spriteMyScore;
        public UISprite _spriteMyGrade;

        public GameObject _goOther;
        public UILabel _labelOtherName;
        public UILabel _labelOtherGuildName;
        public UISprite _spriteOtherFace;
        public UITexture _textureOtherFace;
        public UILabel _labelOtherRanking;
        public UILabel _labelOtherContribution1;
        public UILabel _labelOtherContribution2;
        public UISprite _spriteOtherScore;
        public UISprite _spriteOtherGrade;

        public UISprite _spriteLeader;

        /// <summary>
        /// UID last written into this row. A finished portrait download finds its row by comparing
        /// against this value.
        /// </summary>
        public long _userID;
    }
    #endregion

    #region [Member Variable]
    /// <summary>
    /// Tab toggles. Their handlers act only when a toggle is switched on.
    /// </summary>
    private UIToggle _toggleMyInfo = null;
    private UIToggle _toggleWholeRank = null;
    private UIToggle _toggleLocalRank = null;
    private UIToggle _toggleMemberList = null;

    private GameObject _goInfoDetail = null;
    private GameObject _goLeft = null;
    private UILabel _labelCityName = null;
    private UILabel _labelSchoolName = null;
    private UILabel _labelMemberNum = null;
    private UISprite _spriteFamous = null;
    private UILabel _labelLeaderName = null;

    private UILabel _labelAllRanking1 = null;
    private UILabel _labelAllRanking2 = null;
    private UILabel _labelLocalRanking1 = null;
    private UILabel _labelLocalRanking2 = null;
    /// <summary>
    /// Shows the summed points from UpdateInfo. The four ranking labels above show Champ1, Champ2,
    /// ChampLocal1 and ChampLocal2.
    /// </summary>
    private UILabel _labelRanking2 = null;
    private GameObject _goRightSchool = null;
    private GameObject _goRightLocal = null;

    private UIButtonEx _buttonChangeCommunity = null;
    private UIButtonEx _buttonBoard = null;

    private GameObject _goCommunityList = null;
    private UIScrollView _scrollViewCommunityList = null;
    private UIGrid _gridCommunityList = null;
    /// <summary>
    /// Separate scroll view and virtualized grid for the local-ranking tab. UpdateRankingList shows
    /// this view and hides _scrollViewCommunityList, and UpdateAllRankingList does the reverse.
    /// </summary>
    private UIScrollViewEx ScrollView_LocalRanking;
    private ScrollGrid.CustomGrid Grid_LocalRanking;
    /// <summary>
    /// Template row under Grid_LocalRanking, found by UI_CONTENT_COMMUNITY. BindUIControls gives it
    /// the CGF_LocalCommunity_RankingDlg component.
    /// </summary>
    private GameObject CustomGridInterface_LocalRanking = null;
    private GameObject _goCommunityMemberList = null;
    private UIScrollView _scrollViewMemberList = null;
    private UIGrid _gridMemberList = null;

    /// <summary>
    /// Page controls shared by the whole-ranking and member tabs. They are hidden for the
    /// local-ranking tab.
    /// </summary>
    private GameObject _goPage = null;
    private UIButtonEx _buttonNextPage = null;
    private UIButtonEx _buttonPrevPage = null;
    private UILabel _labelPage = null;
    private UIButtonEx _buttonLastPage = null;
    private UIButtonEx _buttonFirstPage = null;

    private UIButton _buttonClose = null;

    /// <summary>
    /// Community whose details the info tab requests and whose ID the board button passes on. Open
    /// and each list tab reset it from the manager; OnClickMoreInfo and SetSelectedLocalID
    /// overwrite it.
    /// </summary>
    private int _selectedLocalID = 0;

    /// <summary>
    /// Scratch builder shared by every formatting step. Each use sets Length to 0 first, so a step
    /// that skipped the reset would prepend the previous text to its label.
    /// </summary>
    private StringBuilder _sbTempString = new StringBuilder();
    /// <summary>
    /// Row pools keyed by zero-based row index. Keys are only added through GetContents* with an
    /// index counting up from 0, so the fill loops and the portrait scan can index them 0 to Count
    /// - 1.
    /// </summary>
    private Dictionary<int, ContentCommunityUI> _listContentCommunity = new Dictionary<int, ContentCommunityUI>();
    private Dictionary<int, ContentCommunityMemberUI> _listContentCommunityMember = new Dictionary<int, ContentCommunityMemberUI>();
    /// <summary>
    /// Prefabs loaded once in SetControl without instantiating. AddContents* clones them, so
    /// SetControl must have run before the first list fill.
    /// </summary>
    private Object _prefabCommunity = null;
    private Object _prefabCommunityMember = null;

    /// <summary>
    /// Current tab. SendListGetPacket and UpdateList branch on it and do nothing for INFO or BOARD.
    /// </summary>
    private eSelectType _selectType = eSelectType.INFO;

    /// <summary>
    /// Recomputed by each list update from the manager's total count, and at least 1 afterwards.
    /// _curPageNum is 1-based and reset to 1 whenever a list tab is switched on.
    /// </summary>
    private int _maxPageNum;
    private int _curPageNum = 1;

    public enum eSelectType
    {
        INFO,
        ALL_RANKING_LIST,
        RANKING_LIST,
        MEMBER_LIST,
        BOARD,
    }

    /// <summary>
    /// Set when the local-ranking tab is switched on, so the next UpdateRankingList empties
    /// Grid_LocalRanking before appending. Pages requested later leave it false and are appended
    /// behind earlier ones.
    /// </summary>
    bool m_bCustomGridReset;
    #endregion

    /// <summary>
    /// Looks up each fixed control by child name. Sections guarded by a null check may be absent
    /// from the prefab; CommunityList, its two scroll views, their grids and Page are dereferenced
    /// directly and must exist.
    /// </summary>
    public override void BindUIControls()
    {
        Transform trCheckBox = NkUtil.GetChildNoRecursive(UIObject.transform, "CheckBox");
        if (null != trCheckBox)
        {
            BindControl<UIToggle>(trCheckBox, ref _toggleMyInfo, "Checkbox_MyInfo");
            BindControl<UIToggle>(trCheckBox, ref _toggleWholeRank, "Checkbox_WholeRank");
            BindControl<UIToggle>(trCheckBox, ref _toggleLocalRank, "Checkbox_LocalRank");
            BindControl<UIToggle>(trCheckBox, ref _toggleMemberList, "Checkbox_memberList");
        }

        Transform trInfoDetail = NkUtil.GetChildNoRecursive(UIObject.transform, "CommunityInfoDetail");
        if (null != trInfoDetail)
        {
            _goInfoDetail = trInfoDetail.gameObject;

            Transform trLeft = NkUtil.GetChildNoRecursive(trInfoDetail, "Left");
            if (null != trLeft)
            {
                _goLeft = trLeft.gameObject;
            }
            BindControl<UILabel>(trLeft, ref _labelCityName, "Label_CommunityCityName");
            BindControl<UILabel>(trLeft, ref _labelSchoolName, "Label_CommunityName");
            BindControl<UILabel>(trLeft, ref _labelMemberNum, "Label_CommunityMemberNum");
            BindControl<UISprite>(trLeft, ref _spriteFamous, "Sprite_Famous");
            BindControl<UILabel>(trLeft, ref _labelLeaderName, "Label_LeaderName");
            BindControl<UILabel>(trLeft, ref _labelRanking2, "Label_CommunityRanking2");

            Transform trToInfo = NkUtil.GetChildNoRecursive(trInfoDetail, "Right_Shcool");
            if (null != trToInfo)
            {
                _goRightSchool = trToInfo.gameObject;

                Transform trWholeRecord = NkUtil.GetChildNoRecursive(trToInfo, "WholeRecord");
                if (null != trWholeRecord)
                {
                    BindControl<UILabel>(trWholeRecord, ref _labelAllRanking1, "Label_1");
                    BindControl<UILabel>(trWholeRecord, ref _labelAllRanking2, "Label_2");
                }

                Transform trLocalRecord = NkUtil.GetChildNoRecursive(trToInfo, "LocalRecord");
                if(null != trLocalRecord)
                {
                    BindControl<UILabel>(trLocalRecord, ref _labelLocalRanking1, "Label_1");
                    BindControl<UILabel>(trLocalRecord, ref _labelLocalRanking2, "Label_2");
                }
            }

            Transform trLocalInfo = NkUtil.GetChildNoRecursive(trInfoDetail, "Right_Local");
            if (null != trLocalInfo)
            {
                _goRightLocal = trLocalInfo.gameObject;
            }

            BindControl<UIButtonEx>(trInfoDetail, ref _buttonChangeCommunity, "btn_ChangeCommunity");
            BindControl<UIButtonEx>(trInfoDetail, ref _buttonBoard, "btn_Board");
        }

        Transform trCommunityList = NkUtil.GetChildNoRecursive(UIObject.transform, "CommunityList");

        _goCommunityList = trCommunityList.gameObject;

        BindControl<UIScrollView>(trCommunityList, ref _scrollViewCommunityList, "DragPanel_CommunityList");
        BindControl<UIGrid>(_scrollViewCommunityList.transform, ref _gridCommunityList, "CommunityListGrid");
        // Hides every row placed under the grid in the prefab, so only rows instantiated by
        // AddContentsCommunity become visible.
        for (int i = 0, iMax = _gridCommunityList.transform.childCount; i < iMax; ++i)
        {
            Transform tr = _gridCommunityList.transform.GetChild(i);

            if (null == tr)
                continue;

            tr.gameObject.SetActive(false);
        }

        BindControl<UIScrollViewEx>(trCommunityList, ref ScrollView_LocalRanking, "DragPanel_LocalRanking");
        BindControl<ScrollGrid.CustomGrid>(ScrollView_LocalRanking.transform, ref Grid_LocalRanking, "CommunityListGrid");
        // The template row receives the CGF_LocalCommunity_RankingDlg component here.
        // OpenInitialize later passes it to Grid_LocalRanking.Init and hides it.
        CustomGridInterface_LocalRanking = Grid_LocalRanking.transform.FindChild(UI_CONTENT_COMMUNITY).gameObject;
        CustomGridInterface_LocalRanking.AddComponent<CGF_LocalCommunity_RankingDlg>();


        Transform trCommunityMemberList = NkUtil.GetChildNoRecursive(UIObject.transform, "CommunityMemberList");
        if (null != trCommunityMemberList)
        {
            _goCommunityMemberList = trCommunityMemberList.gameObject;

            // The scroll view is searched for from the dialog root, under the same name as the
            // container found above.
            BindControl<UIScrollView>(UIObject.transform, ref _scrollViewMemberList, "CommunityMemberList");
            BindControl<UIGrid>(_scrollViewMemberList.transform, ref _gridMemberList, "CommunityMemberListGrid");
            for (int i = 0, iMax = _gridMemberList.transform.childCount; i < iMax; ++i)
            {
                Transform tr = _gridMemberList.transform.GetChild(i);

                if (null == tr)
                    continue;

                tr.gameObject.SetActive(false);
            }
        }

        // Page is dereferenced without a null check, unlike the optional sections above.
        Transform trPage = NkUtil.GetChildNoRecursive(UIObject.transform, "Page");
        _goPage = trPage.gameObject;
        BindControl<UIButtonEx>(trPage, ref _buttonNextPage, "Button_NextPage");
        BindControl<UIButtonEx>(trPage, ref _buttonPrevPage, "Button_PreviousPage");
        BindControl<UILabel>(trPage, ref _labelPage, "Label_Page");
        BindControl<UIButtonEx>(trPage, ref _buttonLastPage, "Button_LastPage");
        BindControl<UIButtonEx>(trPage, ref _buttonFirstPage, "Button_FirstPage");

        Transform trWin = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
        if (null != trWin)
        {
            BindControl<UIButton>(trWin, ref _buttonClose, "Button_Close");
        }
    }

    /// <summary>
    /// Passes the controls bound in BindUIControls to BindEvent, so it must run after that method.
    /// </summary>
    public override void BindUIEvents()
    {
        BindEvent(_toggleMyInfo, OnCheckMyInfo);
        BindEvent(_toggleWholeRank, OnCheckWholeRank);
        BindEvent(_toggleLocalRank, OnCheckLocalRank);
        BindEvent(_toggleMemberList, OnCheckMemberList);
        BindEvent(_buttonChangeCommunity, OnClickChangeCommunity);
        BindEvent(_buttonBoard, OnClickBoard);
        BindEvent(_buttonNextPage, OnClickNextPage);
        BindEvent(_buttonPrevPage, OnClickPrevPage);
        BindEvent(_buttonLastPage, OnClickLastPage);
        BindEvent(_buttonFirstPage, OnClickFirstPage);
        BindEvent(_buttonClose, OnClickClose);
    }

    /// <summary>
    /// Clears the detail labels, takes the manager's current community as the selection, then
    /// forces the info tab on.
    /// </summary>
    public override void Open()
    {
        base.Open();

        InitInfo();

        // Each open replaces any earlier choice with the manager's local ID.
        _selectedLocalID = NrTSingleton<LocalCommunityManager>.Instance.GetLocalID();

        // The request is sent here only when the info toggle is already on. When it is off,
        // turning it on below goes through the bound OnCheckMyInfo, which sends the same request.
        if (_toggleMyInfo.value)
        {
            PROTOCOL.GAME.GS_LOCAL_COMMUNITY_INFO_GET_REQ req = new PROTOCOL.GAME.GS_LOCAL_COMMUNITY_INFO_GET_REQ();
            req.IsSchool = NrTSingleton<LocalCommunityManager>.Instance.GetIsSchool();
            req.LocalID = _selectedLocalID;

            PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_LOCAL_COMMUNITY_INFO_GET_REQ, req);
        }

        _toggleMyInfo.value = true;
        _selectType = eSelectType.INFO;

        ShowMyInfo();
    }

    /// <summary>
    /// Gives Grid_LocalRanking an empty data list and its template, then hides the template. It
    /// also passes OnClickNextPage as one of the grid's limit-over callbacks, so the grid itself
    /// can ask for the next page.
    /// </summary>
    public override void OpenInitialize()
    {
        base.OpenInitialize();

        Grid_LocalRanking.Init(new List<object>(), CustomGridInterface_LocalRanking);
        Grid_LocalRanking.SetLimitOverCallback(null, OnClickNextPage);
        CustomGridInterface_LocalRanking.SetActive(false);
    }

    /// <summary>
    /// Loads both row prefabs by the path Interface/&lt;name&gt;. The results back every row
    /// created later.
    /// </summary>
    public override void SetControl()
    {
        string path = string.Format("Interface/{0}", UI_CONTENT_COMMUNITY);
        _prefabCommunity = Load_Non_Instantiate(path, "UI Root (2D)");
        path = string.Format("Interface/{0}", UI_CONTENT_COMMUNITY_MEMBER);
        _prefabCommunityMember = Load_Non_Instantiate(path, "UI Root (2D)");
    }

    /// <summary>
    /// The four Show* methods switch which panel is visible. The two ranking tabs show the same
    /// list container, and UpdateAllRankingList or UpdateRankingList then picks the scroll view
    /// inside it.
    /// </summary>
    public void ShowMyInfo()
    {
        _goInfoDetail.SetActive(true);
        _goCommunityList.SetActive(false);
        _goCommunityMemberList.SetActive(false);
        _goPage.SetActive(false);
    }

    void ShowWholeRank()
    {
        _goInfoDetail.SetActive(false);
        _goCommunityList.SetActive(true);
        _goCommunityMemberList.SetActive(false);
        _goPage.SetActive(true);
    }

    void ShowLocalRank()
    {
        _goInfoDetail.SetActive(false);
        _goCommunityList.SetActive(true);
        _goCommunityMemberList.SetActive(false);
        _goPage.SetActive(true);
    }

    void ShowMemberList()
    {
        _goInfoDetail.SetActive(false);
        _goCommunityList.SetActive(false);
        _goCommunityMemberList.SetActive(true);
        _goPage.SetActive(true);
    }

    /// <summary>
    /// Returns early when the toggle's new value is false, so only the tab being switched on sends
    /// a request.
    /// </summary>
    void OnCheckMyInfo()
    {
        bool value = UIToggle.current.value;

        if (false == value)
            return;

        PROTOCOL.GAME.GS_LOCAL_COMMUNITY_INFO_GET_REQ req = new PROTOCOL.GAME.GS_LOCAL_COMMUNITY_INFO_GET_REQ();
        // This tab asks the manager whether the community is a school, as Open does.
        req.IsSchool = NrTSingleton<LocalCommunityManager>.Instance.GetIsSchool();
        req.LocalID = _selectedLocalID;

        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_LOCAL_COMMUNITY_INFO_GET_REQ, req);

        _selectType = eSelectType.INFO;

        ShowMyInfo();
    }

    void OnCheckWholeRank()
    {
        bool value = UIToggle.current.value;

        if (false == value)
            return;

        _selectType = eSelectType.ALL_RANKING_LIST;

        ShowWholeRank();

        // Clears the cached ranking before requesting page 1, so rows are filled only from the
        // reply to this request.
        NrTSingleton<LocalCommunityManager>.Instance.ClearAllRankInfo();

        _curPageNum = 1;
        PROTOCOL.GAME.GS_LOCAL_COMMUNITY_ALL_RANK_LIST_GET_REQ req = new PROTOCOL.GAME.GS_LOCAL_COMMUNITY_ALL_RANK_LIST_GET_REQ();
        req.IsSchool = NrTSingleton<LocalCommunityManager>.Instance.GetIsSchool();
        req.LocalID = NrTSingleton<LocalCommunityManager>.Instance.GetLocalID();
        req.PageNum = _curPageNum;
        req.PageSize = MAX_CONTENTS_PER_PAGE;

        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_LOCAL_COMMUNITY_ALL_RANK_LIST_GET_REQ, req);

        GlobalFunc.ShowLoadingSpin(true, LoadingAniDlg.eMode.CENTER);

        // Resets the selection to the manager's community, dropping any community picked through
        // OnClickMoreInfo.
        _selectedLocalID = NrTSingleton<LocalCommunityManager>.Instance.GetLocalID();
    }

    void OnCheckLocalRank()
    {
        bool value = UIToggle.current.value;

        if (false == value)
            return;

        _selectType = eSelectType.RANKING_LIST;

        ShowLocalRank();

        NrTSingleton<LocalCommunityManager>.Instance.ClearAllRankInfo();

        _curPageNum = 1;
        PROTOCOL.GAME.GS_LOCAL_COMMUNITY_RANK_LIST_GET_REQ req = new PROTOCOL.GAME.GS_LOCAL_COMMUNITY_RANK_LIST_GET_REQ();
        req.IsSchool = NrTSingleton<LocalCommunityManager>.Instance.GetIsSchool();
        req.LocalID = NrTSingleton<LocalCommunityManager>.Instance.GetLocalID();
        req.PageNum = _curPageNum;
        req.PageSize = MAX_CONTENTS_PER_PAGE;

        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_LOCAL_COMMUNITY_RANK_LIST_GET_REQ, req);

        // Only this tab sets the reset flag, so the first UpdateRankingList after it replaces the
        // grid's entries instead of appending to them.
        m_bCustomGridReset = true;

        GlobalFunc.ShowLoadingSpin(true, LoadingAniDlg.eMode.CENTER);

        _selectedLocalID = NrTSingleton<LocalCommunityManager>.Instance.GetLocalID();
    }

    void OnCheckMemberList()
    {
        bool value = UIToggle.current.value;

        if (false == value)
            return;

        _selectType = eSelectType.MEMBER_LIST;

        ShowMemberList();

        // Members use their own cache, cleared here and in SendListGetPacket before each request.
        NrTSingleton<LocalCommunityManager>.Instance.ClearAllMemberInfo();

        _curPageNum = 1;
        PROTOCOL.GAME.GS_LOCAL_COMMUNITY_MEMBER_LIST_GET_REQ req = new PROTOCOL.GAME.GS_LOCAL_COMMUNITY_MEMBER_LIST_GET_REQ();
        req.IsSchool = NrTSingleton<LocalCommunityManager>.Instance.GetIsSchool();
        req.LocalID = NrTSingleton<LocalCommunityManager>.Instance.GetLocalID();
        req.PageNum = _curPageNum;
        req.PageSize = MAX_CONTENTS_PER_PAGE;

        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_LOCAL_COMMUNITY_MEMBER_LIST_GET_REQ, req);

        GlobalFunc.ShowLoadingSpin(true, LoadingAniDlg.eMode.CENTER);

        _selectedLocalID = NrTSingleton<LocalCommunityManager>.Instance.GetLocalID();
    }

    void OnClickChangeCommunity()
    {
        UIFormManager.Instance.OpenUIForm<SelectCommunityDlg>("SelectCommunity");
    }

    void OnClickBoard()
    {
        // Passes the selected community, which can differ from the manager's after OnClickMoreInfo
        // or SetSelectedLocalID.
        NrTSingleton<ClientLogic>.Instance.RequestOTPAuthKeyRegionSchool(_selectedLocalID);
    }

    /// <summary>
    /// Steps forward one page and requests it. Past the last page, the counter is pulled back and
    /// nothing is sent: with _maxPageNum 3 on page 3, it becomes 4, is reset to 3 and returns.
    /// </summary>
    void OnClickNextPage()
    {
        _curPageNum++;

        if (_maxPageNum < _curPageNum)
        {
            _curPageNum = _maxPageNum;
            return;
        }

        SendListGetPacket();
    }

    /// <summary>
    /// Same pattern toward page 1. On page 1 the counter becomes 0, is reset to 1, and no request
    /// goes out.
    /// </summary>
    void OnClickPrevPage()
    {
        _curPageNum--;

        if (1 > _curPageNum)
        {
            _curPageNum = 1;
            return;
        }

        SendListGetPacket();
    }

    /// <summary>
    /// Jumps only when not already on the last page, so the page on screen is not requested again.
    /// </summary>
    void OnClickLastPage()
    {
        if (_maxPageNum > _curPageNum)
        {
            _curPageNum = _maxPageNum;
            SendListGetPacket();
        }
    }

    /// <summary>
    /// Jumps only when past page 1, with the same effect at the other end.
    /// </summary>
    void OnClickFirstPage()
    {
        if (1 < _curPageNum)
        {
            _curPageNum = 1;
            SendListGetPacket();
        }
    }

    /// <summary>
    /// Sets the tab without touching toggles or panels. SendListGetPacket and UpdateList follow
    /// whatever is set here.
    /// </summary>
    public void SetSelectType(eSelectType eType)
    {
        _selectType = eType;
    }

    public void SetMyInfoToggle(bool bActive)
    {
        _toggleMyInfo.value = bActive;
    }

    /// <summary>
    /// Re-requests the current page for the active list tab. Each branch first clears that list's
    /// cache in the manager, then sends the manager's school flag and local ID with _curPageNum.
    /// INFO and BOARD send nothing.
    /// </summary>
    void SendListGetPacket()
    {
        if (eSelectType.ALL_RANKING_LIST == _selectType)
        {
            NrTSingleton<LocalCommunityManager>.Instance.ClearAllRankInfo();
            PROTOCOL.GAME.GS_LOCAL_COMMUNITY_ALL_RANK_LIST_GET_REQ req = new PROTOCOL.GAME.GS_LOCAL_COMMUNITY_ALL_RANK_LIST_GET_REQ();
            req.IsSchool = NrTSingleton<LocalCommunityManager>.Instance.GetIsSchool();
            req.LocalID = NrTSingleton<LocalCommunityManager>.Instance.GetLocalID();
            req.PageNum = _curPageNum;
            req.PageSize = MAX_CONTENTS_PER_PAGE;

            PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_LOCAL_COMMUNITY_ALL_RANK_LIST_GET_REQ, req);

            GlobalFunc.ShowLoadingSpin(true, LoadingAniDlg.eMode.CENTER);
        }
        else if (eSelectType.RANKING_LIST == _selectType)
        {
            NrTSingleton<LocalCommunityManager>.Instance.ClearAllRankInfo();
            PROTOCOL.GAME.GS_LOCAL_COMMUNITY_RANK_LIST_GET_REQ req = new PROTOCOL.GAME.GS_LOCAL_COMMUNITY_RANK_LIST_GET_REQ();
            req.IsSchool = NrTSingleton<LocalCommunityManager>.Instance.GetIsSchool();
            req.LocalID = NrTSingleton<LocalCommunityManager>.Instance.GetLocalID();
            req.PageNum = _curPageNum;
            req.PageSize = MAX_CONTENTS_PER_PAGE;

            PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_LOCAL_COMMUNITY_RANK_LIST_GET_REQ, req);

            GlobalFunc.ShowLoadingSpin(true, LoadingAniDlg.eMode.CENTER);
        }
        else if (eSelectType.MEMBER_LIST == _selectType)
        {
            NrTSingleton<LocalCommunityManager>.Instance.ClearAllMemberInfo();
            PROTOCOL.GAME.GS_LOCAL_COMMUNITY_MEMBER_LIST_GET_REQ req = new PROTOCOL.GAME.GS_LOCAL_COMMUNITY_MEMBER_LIST_GET_REQ();
            req.IsSchool = NrTSingleton<LocalCommunityManager>.Instance.GetIsSchool();
            req.LocalID = NrTSingleton<LocalCommunityManager>.Instance.GetLocalID();
            req.PageNum = _curPageNum;
            req.PageSize = MAX_CONTENTS_PER_PAGE;

            PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_LOCAL_COMMUNITY_MEMBER_LIST_GET_REQ, req);

            GlobalFunc.ShowLoadingSpin(true, LoadingAniDlg.eMode.CENTER);
        }
    }

    /// <summary>
    /// Reads a community ID from the clicked button's data, which must hold a boxed int for the
    /// cast to succeed. It then clears the detail labels and switches to the info tab for that
    /// community.
    /// </summary>
    void OnClickMoreInfo()
    {
        UIButtonEx button = UIButtonEx.current;
        int id = (int)button.data;

        InitInfo();

        // Set before the toggle is turned on, so a request sent from OnCheckMyInfo carries the
        // chosen ID.
        _selectedLocalID = id;

        _toggleMyInfo.value = true;
        _selectType = eSelectType.INFO;

        ShowMyInfo();
    }

    /// <summary>
    /// Clears both cached lists so a later open starts empty, then closes the form under the name
    /// LocalCommunity3.
    /// </summary>
    void OnClickClose()
    {
        NrTSingleton<LocalCommunityManager>.Instance.ClearAllRankInfo();
        NrTSingleton<LocalCommunityManager>.Instance.ClearAllMemberInfo();

        UIFormManager.Instance.CloseUIForm<LocalCommunityDlg>("LocalCommunity3");
    }

    /// <summary>
    /// Blanks the detail labels so the previous community's values are not shown until new info is
    /// written. Called from Open and OnClickMoreInfo.
    /// </summary>
    public void InitInfo()
    {
        _labelCityName.text = string.Empty;
        _labelSchoolName.text = string.Empty;
        _labelMemberNum.text = string.Empty;
        _labelRanking2.text = string.Empty;
        _labelLeaderName.text = string.Empty;

        _labelAllRanking1.text = string.Empty;
        _labelAllRanking2.text = string.Empty;
        _labelLocalRanking1.text = string.Empty;
        _labelLocalRanking2.text = string.Empty;
    }

    /// <summary>
    /// Fills the info panel from a reply packet. The school flag comes from the manager, not the
    /// packet, and decides where the region text goes.
    /// </summary>
    public void UpdateInfo(PROTOCOL.GAME.GS_LOCAL_COMMUNITY_INFO_GET_ACK ACK)
    {
        bool bIsSchool = NrTSingleton<LocalCommunityManager>.Instance.GetIsSchool();

        _sbTempString.Length = 0;
        // Region text is SiName and GuName joined by one space.
        _sbTempString.AppendFormat("{0} {1}", TKString.NEWString(ACK.SiName), TKString.NEWString(ACK.GuName));

        // Schools show the region in the city label and the school name below it. Other
        // communities put the region in the name label and blank the city label.
        if (bIsSchool) // 학교일 경우
        {
            _labelCityName.text = _sbTempString.ToString();
            _labelSchoolName.text = TKString.NEWString(ACK.SchoolName);
        }
        else
        {
            _labelCityName.text = string.Empty;
            _labelSchoolName.text = _sbTempString.ToString();
        }

        string strFormat = string.Empty;
        string strText = string.Empty;

        strFormat = ValtaNix.NTextManager.Instance.GetText("Interface", "486");
        _sbTempString.Length = 0;
        // The member count is formatted with group separators and placed into text Interface 486.
        // For example, 12345 becomes 12,345 in a culture that groups with commas.
        _sbTempString.AppendFormat("{0:N0}", ACK.MemberCnt);
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strText, strFormat, "param", _sbTempString.ToString());
        _labelMemberNum.text = strText;

        strFormat = ValtaNix.NTextManager.Instance.GetText("Interface", "487");
        // Displayed points are Point plus PointLP, so 1200 and 300 give 1,500 in text Interface
        // 488.
        int iTotalPoint = ACK.Point + ACK.PointLP;
        strFormat = ValtaNix.NTextManager.Instance.GetText("Interface", "488");
        _sbTempString.Length = 0;
        _sbTempString.AppendFormat("{0:N0}", iTotalPoint);
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strText, strFormat, "param", _sbTempString.ToString());
        _labelRanking2.text = strText;

        // The famous badge shows at a Champ1 of 5 or more; a value of 4 hides it.
        _spriteFamous.gameObject.SetActive(5 <= ACK.Champ1);

        // 리더가 없을 경우
        string leaderName = TKString.NEWString(ACK.LeaderName);
        string noLeaderText = ValtaNix.NTextManager.Instance.GetText("Interface", "288");
        // An empty name after conversion counts as no leader and is replaced by text Interface
        // 288.
        _labelLeaderName.text = string.IsNullOrEmpty(leaderName) ? noLeaderText : leaderName;

        // All four ranking labels share format Interface 498. strReplaceText is passed by ref into
        // each ReplaceParam, and each result is written to the next label in turn.
        string strFormatText = ValtaNix.NTextManager.Instance.GetText("Interface", "498");
        string strReplaceText = string.Empty;
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strReplaceText, strFormatText, "param", ACK.Champ1);
        _labelAllRanking1.text = strReplaceText;
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strReplaceText, strFormatText, "param", ACK.Champ2);
        _labelAllRanking2.text = strReplaceText;
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strReplaceText, strFormatText, "param", ACK.ChampLocal1);
        _labelLocalRanking1.text = strReplaceText;
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strReplaceText, strFormatText, "param", ACK.ChampLocal2);
        _labelLocalRanking2.text = strReplaceText;
    }

    public void SetSelectedLocalID(int localID)
    {
        _selectedLocalID = localID;
    }

    /// <summary>
    /// Fills whole-ranking rows from the manager's cached rank list. Null entries are skipped
    /// without using up a row index, so rank numbers stay consecutive on the page.
    /// </summary>
    public void UpdateAllRankingList()
    {
        // Shows the pooled scroll view and hides the local-ranking grid inside the shared list
        // container.
        _scrollViewCommunityList.gameObject.SetActive(true);
        ScrollView_LocalRanking.gameObject.SetActive(false);
        _goPage.SetActive(true);

        bool bIsShchool = NrTSingleton<LocalCommunityManager>.Instance.GetIsSchool();
        int localID = NrTSingleton<LocalCommunityManager>.Instance.GetLocalID();
        var infos = NrTSingleton<LocalCommunityManager>.Instance.GetRankInfoList();

        int iIndex = 0;
        foreach (var info in infos)
        {
            if (null == info)
                continue;

            ContentCommunityUI ui = GetContentsCommunity(iIndex);
            ui._go.SetActive(true);

            // The player's own community is the entry whose LocalID equals the manager's. Its row
            // switches to the My subtree, and every other row to Other.
            bool bIsMe = (localID == info.LocalID);
            ui._goMy.SetActive(bIsMe == true ? true : false);
            ui._goOther.SetActive(bIsMe == true ? false : true);

            if (bIsMe)
            {
                // 현재 길드원수
                _sbTempString.Length = 0;
                _sbTempString.AppendFormat("{0:N0}", info.MemberCnt);
                ui._labelMyMemberNum.text = _sbTempString.ToString();

                if (bIsShchool == true)
                {
                    ui._labelMyName.text = TKString.NEWString(info.SchoolName);
                    _sbTempString.Length = 0;
                    _sbTempString.AppendFormat("{0} {1}", TKString.NEWString(info.SiName), TKString.NEWString(info.GuName));
                    ui._labelMyCityName.text = _sbTempString.ToString();
                }
                else
                {
                    _sbTempString.Length = 0;
                    _sbTempString.AppendFormat("{0} {1}", TKString.NEWString(info.SiName), TKString.NEWString(info.GuName));
                    ui._labelMyName.text = _sbTempString.ToString();
                    ui._labelMyCityName.text = string.Empty;
                }

                _sbTempString.Length = 0;
                // Overall rank comes from position on the page, not from the entry: index 0 on
                // page 2 gives 1 + 10 = 11.
                _sbTempString.AppendFormat("{0:N0}", (iIndex + 1) + (_curPageNum - 1) * MAX_CONTENTS_PER_PAGE);
                ui._labelMyRanking.text = _sbTempString.ToString();

                // 점수1
                _sbTempString.Length = 0;
                _sbTempString.AppendFormat("{0:N0}", info.Score);
                ui._labelMyScore1.text = _sbTempString.ToString();

                // 점수2
                _sbTempString.Length = 0;
                _sbTempString.AppendFormat("{0:N0}", info.PvPScore);
                ui._labelMyScore2.text = _sbTempString.ToString();
            }
            else
            {
                _sbTempString.Length = 0;
                _sbTempString.AppendFormat("{0:N0}", info.MemberCnt);
                ui._labelOtherMemberNum.text = _sbTempString.ToString();

                if (bIsShchool)
                {
                    ui._labelOtherName.text = TKString.NEWString(info.SchoolName);
                    _sbTempString.Length = 0;
                    _sbTempString.AppendFormat("{0} {1}", TKString.NEWString(info.SiName), TKString.NEWString(info.GuName));
                    ui._labelOtherCityName.text = _sbTempString.ToString();
                }
                else
                {
                    _sbTempString.Length = 0;
                    _sbTempString.AppendFormat("{0} {1}", TKString.NEWString(info.SiName), TKString.NEWString(info.GuName));
                    ui._labelOtherName.text = _sbTempString.ToString();
                    ui._labelOtherCityName.text = string.Empty;
                }

                _sbTempString.Length = 0;
                _sbTempString.AppendFormat("{0:N0}", (iIndex + 1) + (_curPageNum - 1) * MAX_CONTENTS_PER_PAGE);
                ui._labelOtherRanking.text = _sbTempString.ToString();

                // 점수1
                _sbTempString.Length = 0;
                _sbTempString.AppendFormat("{0:N0}", info.Score);
                ui._labelOtherScore1.text = _sbTempString.ToString();

                // 점수2
                _sbTempString.Length = 0;
                _sbTempString.AppendFormat("{0:N0}", info.PvPScore);
                ui._labelOtherScore2.text = _sbTempString.ToString();
            }

            // Uses ChampCnt with the same threshold of 5 as the info panel's badge.
            ui._goFamouse.SetActive(5 <= info.ChampCnt);

            ++iIndex;
        }

        // Rows left over from a longer earlier page are hidden, not destroyed. A page of 7 after a
        // page of 10 hides rows 7 to 9.
        for (int i = iIndex; i < _listContentCommunity.Count; ++i)
        {
            _listContentCommunity[i]._go.SetActive(false);
        }

        // Repositions the grid after the row set changes and moves the scroll back to its start.
        _gridCommunityList.Reposition();
        _scrollViewCommunityList.ResetPosition();

        // Page count is the ceiling of total over page size. 25 gives 2.5, floored to 2, and the
        // remainder 5 adds one page for 3; 20 gives exactly 2; 0 gives 0, raised to 1 below so the
        // label never reads 1/0.
        int iMaxCnt = NrTSingleton<LocalCommunityManager>.Instance.GetMaxCntRankingInfo();
        float maxPageNum = (iMaxCnt / (float)MAX_CONTENTS_PER_PAGE);
        int pageNum = (int)UnityEngine.Mathf.Floor(maxPageNum);
        _maxPageNum = 0 < (iMaxCnt % MAX_CONTENTS_PER_PAGE) ? (pageNum + 1) : pageNum;

        if (1 > _maxPageNum)
            _maxPageNum = 1;

        UpdatePageNum();
    }

    /// <summary>
    /// Wraps each cached entry with its page-relative index and the current page number and hands
    /// them to Grid_LocalRanking. Unlike the other lists, null entries are passed along, and
    /// _goPage is hidden because further pages come through the grid's limit-over callback.
    /// </summary>
    public void UpdateRankingList()
    {
        _scrollViewCommunityList.gameObject.SetActive(false);
        ScrollView_LocalRanking.gameObject.SetActive(true);
        _goPage.SetActive(false);

        bool bIsShchool = NrTSingleton<LocalCommunityManager>.Instance.GetIsSchool();
        int localID = NrTSingleton<LocalCommunityManager>.Instance.GetLocalID();
        var infos = NrTSingleton<LocalCommunityManager>.Instance.GetRankInfoList();

        List<object> aItemLists = new List<object>();

        int iMax = 0;
        foreach (var info in infos)
        {
            CGF_LocalCommunity_RankingDlg.tContentStruct sContents = new CGF_LocalCommunity_RankingDlg.tContentStruct();
            sContents.iIdx = iMax;
            sContents.iCurPageNum = _curPageNum;
            sContents.info = info;
            aItemLists.Add(sContents);

            iMax++;
        }

        if (m_bCustomGridReset)
        {
            // RemoveRange from 0 over _TotalDataCount empties the grid. InsertRange at
            // _TotalDataCount then appends, so a full page 2 arriving after page 1 becomes entries
            // 10 to 19.
            Grid_LocalRanking.RemoveRange(0, Grid_LocalRanking._dataManager._TotalDataCount);
            m_bCustomGridReset = false;
        }

        Grid_LocalRanking.InsertRange(Grid_LocalRanking._dataManager._TotalDataCount, aItemLists);

        // Same ceiling page count as the other lists. Here _maxPageNum is what stops
        // OnClickNextPage, when called by the grid, from going past the end.
        int iMaxCnt = NrTSingleton<LocalCommunityManager>.Instance.GetMaxCntRankingInfo();
        float maxPageNum = (iMaxCnt / (float)MAX_CONTENTS_PER_PAGE);
        int pageNum = (int)UnityEngine.Mathf.Floor(maxPageNum);
        _maxPageNum = 0 < (iMaxCnt % MAX_CONTENTS_PER_PAGE) ? (pageNum + 1) : pageNum;

        if (1 > _maxPageNum)
            _maxPageNum = 1;

        UpdatePageNum();
    }

    /// <summary>
    /// Fills member rows from the manager's cached member list, choosing the My subtree for the row
    /// whose UID matches the current user. Each row stores the UID so portrait results can find it
    /// later.
    /// </summary>
    public void UpdateMemberList()
    {
        // bIsLeader is a constant true compared with info.IsLeader, so the leader mark shows
        // exactly for members flagged as leader.
        bool bIsLeader = true;
        bool bIsShchool = NrTSingleton<LocalCommunityManager>.Instance.GetIsSchool();
        int localID = NrTSingleton<LocalCommunityManager>.Instance.GetLocalID();
        var infos = NrTSingleton<LocalCommunityManager>.Instance.GetMemberInfoList();

        int iIndex = 0;
        foreach (var info in infos)
        {
            if (null == info)
                continue;

            ContentCommunityMemberUI ui = GetContentsCommunityMember(iIndex);
            ui._go.SetActive(true);

            ui._userID = info.UID;

            bool bIsMe = (info.UID == NrTSingleton<CUser>.Instance.UID);
            ui._goMy.SetActive(bIsMe == true ? true : false);
            ui._goOther.SetActive(bIsMe == true ? false : true);

            if (bIsMe)
            {
                // 기여도1
                _sbTempString.Length = 0;
                _sbTempString.AppendFormat("{0:N0}", info.ContributeScore);
                ui._labelMyContribution1.text = _sbTempString.ToString();

                // 기여도2
                _sbTempString.Length = 0;
                _sbTempString.AppendFormat("{0:N0}", info.PvPContributeScore);
                ui._labelMyContribution2.text = _sbTempString.ToString();

                // 소속 이름
                if (bIsShchool == true)
                {
                    _sbTempString.Length = 0;
                    // Schools show SiName, GuName and SchoolName separated by spaces; other
                    // communities show only the first two.
                    _sbTempString.AppendFormat("{0} {1} {2}", TKString.NEWString(info.SiName), TKString.NEWString(info.GuName), TKString.NEWString(info.SchoolName));
                    ui._labelMyGuildName.text = _sbTempString.ToString();
                }
                else
                {
                    _sbTempString.Length = 0;
                    _sbTempString.AppendFormat("{0} {1}", TKString.NEWString(info.SiName), TKString.NEWString(info.GuName));
                    ui._labelMyGuildName.text = _sbTempString.ToString();
                }

                // 이름
                ui._labelMyName.text = TKString.NEWString(info.Name);

                _sbTempString.Length = 0;
                _sbTempString.AppendFormat("{0:N0}", (iIndex + 1) + (_curPageNum - 1) * MAX_CONTENTS_PER_PAGE);
                ui._labelMyRanking.text = _sbTempString.ToString();

                // 토벌 랭크
                ui._spriteMyScore.spriteName = NrTSingleton<TableRankingGroupInfo>.Instance.get_rankingIcon(info.Grade_Plunder);

                // 대전 랭크
                NrPvPMMR pvpmmrInfo = NrTSingleton<TablePvPMMRInfo>.Instance.Get(info.Grade);
                if (null != pvpmmrInfo)
                {
                    ui._spriteMyGrade.spriteName = pvpmmrInfo.spritename;
                }

                // 얼굴
                if (!TsPlatform.IsEditor)
                {
                    NrTSingleton<PortraitManager>.Instance.SetUserPortrait(info.UID, DownloadMemberListPortrait, UpdateMemberListPortrait);
                }
            }
            else
            {
                // 기여도1
                _sbTempString.Length = 0;
                _sbTempString.AppendFormat("{0:N0}", info.ContributeScore);
                ui._labelOtherContribution1.text = _sbTempString.ToString();

                // 기여도2
                _sbTempString.Length = 0;
                _sbTempString.AppendFormat("{0:N0}", info.PvPContributeScore);
                ui._labelOtherContribution2.text = _sbTempString.ToString();

                // 소속 이름
                if (bIsShchool == true)
                {
                    _sbTempString.Length = 0;
                    _sbTempString.AppendFormat("{0} {1} {2}", TKString.NEWString(info.SiName), TKString.NEWString(info.GuName), TKString.NEWString(info.SchoolName));
                    ui._labelOtherGuildName.text = _sbTempString.ToString();
                }
                else
                {
                    _sbTempString.Length = 0;
                    _sbTempString.AppendFormat("{0} {1}", TKString.NEWString(info.SiName), TKString.NEWString(info.GuName));
                    ui._labelOtherGuildName.text = _sbTempString.ToString();
                }

                // 이름
                ui._labelOtherName.text = TKString.NEWString(info.Name);

                _sbTempString.Length = 0;
                _sbTempString.AppendFormat("{0:N0}", (iIndex + 1) + (_curPageNum - 1) * MAX_CONTENTS_PER_PAGE);
                ui._labelOtherRanking.text = _sbTempString.ToString();

                // 토벌 랭크
                ui._spriteOtherScore.spriteName = NrTSingleton<TableRankingGroupInfo>.Instance.get_rankingIcon(info.Grade_Plunder);

                // 대전 랭크
                NrPvPMMR pvpmmrInfo = NrTSingleton<TablePvPMMRInfo>.Instance.Get(info.Grade);
                if (null != pvpmmrInfo)
                {
                    ui._spriteOtherGrade.spriteName = pvpmmrInfo.spritename;
                }

                // 얼굴
                if (!TsPlatform.IsEditor)
                {
                    NrTSingleton<PortraitManager>.Instance.SetUserPortrait(info.UID, DownloadMemberListPortrait, UpdateMemberListPortrait);
                }
            }

            ui._spriteLeader.gameObject.SetActive(bIsLeader == info.IsLeader);

            ++iIndex;
        }

        // Member rows unused on this page are hidden the same way as ranking rows.
        for (int i = iIndex; i < _listContentCommunityMember.Count; ++i)
        {
            _listContentCommunityMember[i]._go.SetActive(false);
        }

        _gridMemberList.Reposition();
        _scrollViewMemberList.ResetPosition();


        // Total member count drives the page count the same way, so 31 members give 4 pages.
        int iMaxCnt = NrTSingleton<LocalCommunityManager>.Instance.GetMaxCntMemberInfo();
        float maxPageNum = (iMaxCnt / (float)MAX_CONTENTS_PER_PAGE);
        int pageNum = (int)UnityEngine.Mathf.Floor(maxPageNum);
        _maxPageNum = 0 < (iMaxCnt % MAX_CONTENTS_PER_PAGE) ? (pageNum + 1) : pageNum;

        if (1 > _maxPageNum)
            _maxPageNum = 1;

        UpdatePageNum();
    }

    /// <summary>
    /// Redraws the active list from cached data without sending a request. INFO and BOARD do
    /// nothing.
    /// </summary>
    private void UpdateList()
    {
        if (eSelectType.ALL_RANKING_LIST == _selectType)
        {
            UpdateAllRankingList();
        }
        else if (eSelectType.RANKING_LIST == _selectType)
        {
            UpdateRankingList();
        }
        else if (eSelectType.MEMBER_LIST == _selectType)
        {
            UpdateMemberList();
        }
    }

    /// <summary>
    /// Label reads current/max with group separators, for example 3/12.
    /// </summary>
    void UpdatePageNum()
    {
        _sbTempString.Length = 0;
        _sbTempString.AppendFormat("{0:N0}/{1:N0}", _curPageNum, _maxPageNum);
        _labelPage.text = _sbTempString.ToString();
    }

    /// <summary>
    /// Returns the pooled row for an index, creating it on first use. Rows are never removed here;
    /// unused ones are only hidden.
    /// </summary>
    ContentCommunityUI GetContentsCommunity(int index)
    {
        if (false == _listContentCommunity.ContainsKey(index))
        {
            AddContentsCommunity(index);
        }
        return _listContentCommunity[index];
    }

    /// <summary>
    /// Clones the community prefab under the grid, copies the grid's scale and names the clone by
    /// index. It then collects label handles from the OtherCommunity and MyCommunity subtrees. It
    /// returns without adding an entry when the key already exists or the clone is not a
    /// GameObject.
    /// </summary>
    void AddContentsCommunity(int index)
    {
        if (_listContentCommunity.ContainsKey(index))
            return;

        GameObject objUI = Instantiate(_prefabCommunity) as GameObject;
        if (null == objUI)
            return;

        objUI.transform.parent = _gridCommunityList.transform;
        objUI.transform.localScale = _gridCommunityList.transform.localScale;
        objUI.name = string.Format("{0}{1:D2}", UI_CONTENT_COMMUNITY, index + 1);
        objUI.SetActive(true);

        ContentCommunityUI ui = new ContentCommunityUI();
        ui._go = objUI;

        Transform trOther = NkUtil.GetChildNoRecursive(objUI.transform, "OtherCommunity");
        if (null != trOther)
        {
            ui._goOther = trOther.gameObject;

            Transform trMemeberNum = NkUtil.GetChildNoRecursive(trOther, "CommunityMemeberNum");
            BindControl<UILabel>(trMemeberNum, ref ui._labelOtherMemberNum, "Label_Num");

            Transform trRanking = NkUtil.GetChildNoRecursive(trOther, "CommunityRanking");
            BindControl<UILabel>(trRanking, ref ui._labelOtherRanking, "Label_Ranking");

            Transform trScoreInfo = NkUtil.GetChildNoRecursive(trOther, "ScoreInfo");
            BindControl<UILabel>(trScoreInfo, ref ui._labelOtherScore1, "Label_Score");

            Transform trScoreInfo2 = NkUtil.GetChildNoRecursive(trOther, "ScoreInfo2");
            BindControl<UILabel>(trScoreInfo2, ref ui._labelOtherScore2, "Label_Score");

            Transform trCommunityInfo = NkUtil.GetChildNoRecursive(trOther, "CommunityInfo");
            BindControl<UILabel>(trCommunityInfo, ref ui._labelOtherName, "Label_Name");
            BindControl<UILabel>(trCommunityInfo, ref ui._labelOtherCityName, "Label_CityName");
        }

        Transform trMy = NkUtil.GetChildNoRecursive(objUI.transform, "MyCommunity");
        if (null != trMy)
        {
            ui._goMy = trMy.gameObject;

            Transform trMemeberNum = NkUtil.GetChildNoRecursive(trMy, "CommunityMemeberNum");
            BindControl<UILabel>(trMemeberNum, ref ui._labelMyMemberNum, "Label_Num");

            Transform trRanking = NkUtil.GetChildNoRecursive(trMy, "CommunityRanking");
            BindControl<UILabel>(trRanking, ref ui._labelMyRanking, "Label_Ranking");

            Transform trScoreInfo = NkUtil.GetChildNoRecursive(trMy, "ScoreInfo");
            BindControl<UILabel>(trScoreInfo, ref ui._labelMyScore1, "Label_Score");

            Transform trScoreInfo2 = NkUtil.GetChildNoRecursive(trMy, "ScoreInfo2");
            BindControl<UILabel>(trScoreInfo2, ref ui._labelMyScore2, "Label_Score");

            Transform trCommunityInfo = NkUtil.GetChildNoRecursive(trMy, "CommunityInfo");
            BindControl<UILabel>(trCommunityInfo, ref ui._labelMyName, "Label_Name");
            BindControl<UILabel>(trCommunityInfo, ref ui._labelMyCityName, "Label_CityName");
        }

        Transform trFamous = NkUtil.GetChildNoRecursive(objUI.transform, "Sprite_Famous");
        if (null != trFamous)
        {
            ui._goFamouse = trFamous.gameObject;
        }

        _listContentCommunity.Add(index, ui);
    }

    ContentCommunityMemberUI GetContentsCommunityMember(int index)
    {
        if (false == _listContentCommunityMember.ContainsKey(index))
        {
            AddContentsCommunityMember(index);
        }
        return _listContentCommunityMember[index];
    }

    /// <summary>
    /// Same lazy creation for member rows, using subtrees MyInfo and OtherInfo plus a Sprite_Leader
    /// shared by both.
    /// </summary>
    void AddContentsCommunityMember(int index)
    {
        if (_listContentCommunityMember.ContainsKey(index))
            return;

        GameObject objUI = Instantiate(_prefabCommunityMember) as GameObject;
        if (null == objUI)
            return;

        objUI.transform.parent = _gridMemberList.transform;
        objUI.transform.localScale = _gridMemberList.transform.localScale;
        objUI.name = string.Format("{0}{1:D2}", UI_CONTENT_COMMUNITY_MEMBER, index + 1);
        objUI.SetActive(true);

        ContentCommunityMemberUI ui = new ContentCommunityMemberUI();
        ui._go = objUI;

        Transform trMy = NkUtil.GetChildNoRecursive(objUI.transform, "MyInfo");
        if (null != trMy)
        {
            ui._goMy = trMy.gameObject;

            Transform trUserInfo = NkUtil.GetChildNoRecursive(trMy, "UserInfo");
            BindControl<UILabel>(trUserInfo, ref ui._labelMyName, "Label_Name");
            BindControl<UILabel>(trUserInfo, ref ui._labelMyGuildName, "Label_GuildName");
            BindControl<UISprite>(trUserInfo, ref ui._spriteMyFace, "Sprite_Face");

            // Each face sprite gets a UITexture on the same object, reusing one that already
            // exists, with the sprite's pivot, depth and size. A downloaded portrait then takes
            // the sprite's place by switching which of the two is enabled.
            if (null != ui._spriteMyFace)
            {
                ui._textureMyFace = ui._spriteMyFace.gameObject.GetComponent<UITexture>();
                if (null == ui._textureMyFace)
                {
                    ui._textureMyFace = ui._spriteMyFace.gameObject.AddComponent<UITexture>();
                }
                ui._textureMyFace.pivot = ui._spriteMyFace.pivot;
                ui._textureMyFace.depth = ui._spriteMyFace.depth;
                ui._textureMyFace.SetDimensions(ui._spriteMyFace.width, ui._spriteMyFace.height);
            }

            Transform trRanking = NkUtil.GetChildNoRecursive(trMy, "Ranking");
            BindControl<UILabel>(trRanking, ref ui._labelMyRanking, "Label_Ranking");

            Transform trScoreInfo = NkUtil.GetChildNoRecursive(trMy, "ScoreInfo");
            if (null != trScoreInfo)
            {
                BindControl<UISprite>(trScoreInfo, ref ui._spriteMyScore, "Sprite_Icon_Score");
            }

            Transform trContrbutionInfo = NkUtil.GetChildNoRecursive(trMy, "ContrbutionInfo");
            BindControl<UILabel>(trContrbutionInfo, ref ui._labelMyContribution1, "Label_Contrbution");

            Transform trScoreInfo2 = NkUtil.GetChildNoRecursive(trMy, "ScoreInfo2");
            if (null != trScoreInfo2)
            {
                BindControl<UISprite>(trScoreInfo2, ref ui._spriteMyGrade, "Sprite_Icon_Score2");
            }

            Transform trContrbutionInfo2 = NkUtil.GetChildNoRecursive(trMy, "ContrbutionInfo2");
            BindControl<UILabel>(trContrbutionInfo2, ref ui._labelMyContribution2, "Label_Contrbution2");
        }

        Transform trOther = NkUtil.GetChildNoRecursive(objUI.transform, "OtherInfo");
        if (null != trOther)
        {
            ui._goOther = trOther.gameObject;

            Transform trUserInfo = NkUtil.GetChildNoRecursive(trOther, "UserInfo");
            BindControl<UILabel>(trUserInfo, ref ui._labelOtherName, "Label_Name");
            BindControl<UILabel>(trUserInfo, ref ui._labelOtherGuildName, "Label_GuildName");
            BindControl<UISprite>(trUserInfo, ref ui._spriteOtherFace, "Sprite_Face");

            if (null != ui._spriteOtherFace)
            {
                ui._textureOtherFace = ui._spriteOtherFace.gameObject.GetComponent<UITexture>();
                if (null == ui._textureOtherFace)
                {
                    ui._textureOtherFace = ui._spriteOtherFace.gameObject.AddComponent<UITexture>();
                }
                ui._textureOtherFace.pivot = ui._spriteOtherFace.pivot;
                ui._textureOtherFace.depth = ui._spriteOtherFace.depth;
                ui._textureOtherFace.SetDimensions(ui._spriteOtherFace.width, ui._spriteOtherFace.height);
            }

            Transform trRanking = NkUtil.GetChildNoRecursive(trOther, "Ranking");
            BindControl<UILabel>(trRanking, ref ui._labelOtherRanking, "Label_Ranking");

            Transform trScoreInfo = NkUtil.GetChildNoRecursive(trOther, "ScoreInfo");
            if (null != trScoreInfo)
            {
                BindControl<UISprite>(trScoreInfo, ref ui._spriteOtherScore, "Sprite_Icon_Score");
            }

            Transform trContrbutionInfo = NkUtil.GetChildNoRecursive(trOther, "ContrbutionInfo");
            BindControl<UILabel>(trContrbutionInfo, ref ui._labelOtherContribution1, "Label_Contrbution");

            Transform trScoreInfo2 = NkUtil.GetChildNoRecursive(trOther, "ScoreInfo2");
            if (null != trScoreInfo2)
            {
                BindControl<UISprite>(trScoreInfo2, ref ui._spriteOtherGrade, "Sprite_Icon_Score2");
            }

            Transform trContrbutionInfo2 = NkUtil.GetChildNoRecursive(trOther, "ContrbutionInfo2");
            BindControl<UILabel>(trContrbutionInfo2, ref ui._labelOtherContribution2, "Label_Contrbution2");
        }

        BindControl<UISprite>(objUI.transform, ref ui._spriteLeader, "Sprite_Leader");

        _listContentCommunityMember.Add(index, ui);
    }

    /// <summary>
    /// Coroutine handed to the portrait manager for a finished download. It parses the UID back
    /// from the request URL and updates the matching row; on success it also stores the texture
    /// with the manager under that UID. It yields nothing and ends at once.
    /// </summary>
    private IEnumerator DownloadMemberListPortrait(WWW www, bool error)
    {
        long userID = GlobalFunc.GetUserIDFromURL(www.url);
        // On error, no texture is read from the response.
        Texture texture = (error) ? null : www.texture;

        // 포트리뷰를 등록해주고
        UpdateMemberListPortrait(userID, texture, error);

        // 유저 이미지 정보 등록
        if (!error)
        {
            NrTSingleton<PortraitManager>.Instance.AddUserPortrait(userID, texture);
        }

        yield break;
    }

    /// <summary>
    /// Shows a portrait on the member row that holds userID. It is called by the download coroutine
    /// and is also handed to the portrait manager as a callback.
    /// </summary>
    private void UpdateMemberListPortrait(long userID, Texture texture, bool error)
    {
        bool bDefaultImage = true;

        // Results can arrive after the dialog is gone or hidden, and either case returns before
        // any row is touched.
        if (null == this)
            return;

        if (false == UIObject.activeInHierarchy)
            return;

        // 갱신해야할 포트리뷰 검색
        ContentCommunityMemberUI contentsCommunityMember = null;
        // A linear scan over the pooled rows by user ID. If no row matches, the variable is left
        // null and nothing is updated.
        for (int i = 0; i < _listContentCommunityMember.Count; ++i)
        {
            // The loop stays below Count, and keys run from 0 upward, so this lookup finds an
            // existing row and creates none.
            contentsCommunityMember = GetContentsCommunityMember(i);
            if (null == contentsCommunityMember)
                continue;

            if (userID == contentsCommunityMember._userID)
                break;
            contentsCommunityMember = null;
        }
        if (null == contentsCommunityMember)
            return;

        UITexture portrait = null;
        UISprite spriteDefault = null;
        // The subtree is chosen by comparing userID with the current user's UID, the same test
        // UpdateMemberList used to pick My or Other for that row.
        if (userID == NrTSingleton<CUser>.Instance.UID)
        {
            portrait = contentsCommunityMember._textureMyFace;
            spriteDefault = contentsCommunityMember._spriteMyFace;
        }
        else
        {
            portrait = contentsCommunityMember._textureOtherFace;
            spriteDefault = contentsCommunityMember._spriteOtherFace;
        }

        // 포트리뷰를 등록해주고
        portrait.enabled = (!error);
        // bDefaultImage is a constant true, so the default sprite is enabled exactly on error and
        // the texture exactly on success. With error false the texture shows; with error true the
        // sprite shows.
        spriteDefault.enabled = (bDefaultImage == error);

        // Nothing is assigned for an error, a UID of 0 or less, or a null texture. In the last two
        // cases the texture component stays enabled with whatever mainTexture it already held.
        if (error || 0 >= userID || null == texture)
            return;

        // 이미지 변경
        portrait.mainTexture = texture;
    }
}
