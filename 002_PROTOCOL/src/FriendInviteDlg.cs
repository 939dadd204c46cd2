/*
 * Shows the friend-recommendation list ten rows per page, with buttons whose visibility depends on
 * each entry's status. SetControl first finds the UIEventFriend object and keeps its
 * MonoBehaviour. It then binds the paging, scroll, input-name and window controls, and
 * EventDelegate routes each click by method name to that component or to the UIEventCommon one.
 * UpdateFriendRecommandList reads the recommendation dictionary from CTerritory, groups it by
 * status and fills row slots. GetCellUI creates those slots lazily from a prefab and caches them
 * by slot number 1 to 10. Paging state lives in the two page properties, which callers change
 * before calling the update again.
 */
using System.Collections.Generic;
using UnityEngine;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;

// 친구초대
public class FriendInviteDlg : UIForm
{
    private const string UI_NAME = "FriendInvite_New";
    private const string UI_CONTENT_NAME = "FriendInviteList_New";
    /// <summary>
    /// Rows per page, and also the highest slot number that GetCellUI is asked for anywhere in this
    /// class.
    /// </summary>
    private const int MAX_CONTENT = 10; // count

    UIScrollView _scrollView;
    UIGrid _grid;
    UIButtonEx _buttonNextPage;
    UIButtonEx _buttonPrevPage;
    UILabel _labelPage;
    UIButtonEx _buttonInputName;
    UIButton _buttonClose;

    /// <summary>
    /// MonoBehaviour on UIEventFriend that receives the paging, invite and per-row clicks. It is
    /// assigned in SetControl and has to exist before any row is created, because AddCellUI passes
    /// it to EventDelegate.
    /// </summary>
    MonoBehaviour _component;

    /// <summary>
    /// Row slots keyed 1..MAX_CONTENT. Each key maps to one instantiated prefab, so a slot is built
    /// once and then reused across pages and refreshes.
    /// </summary>
    Dictionary<int, FriendIviteCellUI> _listCellUI = new Dictionary<int, FriendIviteCellUI>();

    /// <summary>
    /// 1-based page number. UpdateFriendRecommandList turns it into the first entry index, so page
    /// 3 starts at entry 20.
    /// </summary>
    public int CurPage_FriendRecommand { get { return _curPage_FriendRecommand; } set { _curPage_FriendRecommand = value; } }
    int _curPage_FriendRecommand = 1;

    /// <summary>
    /// Only shown in the page label. Nothing in this class computes it, so callers set it.
    /// </summary>
    public int EndPage_FriendRecommand { get { return _endPage_FriendRecommand; } set { _endPage_FriendRecommand = value; } }
    int _endPage_FriendRecommand = 1;

    /// <summary>
    /// _sortList holds the display order. _sortList1, _sortList2 and _sortList3 collect status 2,
    /// status 3 and every other status respectively, and all four are cleared at the start of each
    /// update.
    /// </summary>
    List<FRIEND_RECOMMAND> _sortList = new List<FRIEND_RECOMMAND>();
    List<FRIEND_RECOMMAND> _sortList1 = new List<FRIEND_RECOMMAND>();
    List<FRIEND_RECOMMAND> _sortList2 = new List<FRIEND_RECOMMAND>();
    List<FRIEND_RECOMMAND> _sortList3 = new List<FRIEND_RECOMMAND>();

    public class FriendIviteCellUI
    {
        public GameObject _go;
        public UIButtonEx _buttonFriendRequest;
        public UISprite _spriteMyBattleField;
        public UILabel _labelScore;
        public UISprite _spriteIconScore;
        public UILabel _labelName;
        public UISprite _spriteFace;
        public UIButtonEx _buttonFriendRequestReject;
        public UIButtonEx _buttonFriendRequestOk;
        public UIButtonEx _buttonFriendRequestCancel;
    }

    public override void BindUIControls()
    {

    }

    public override void BindUIEvents()
    {

    }

    public override void Init()
    {

    }

    public override void SetControl()
    {
        // Drops the cached row references, so GetCellUI builds new slots on demand after this
        // call.
        _listCellUI.Clear();

        GameObject eventDlg = GameObject.Find("UIEventFriend");
        // This has to run before the SetControl helpers below, because they pass _component to
        // EventDelegate.
        _component = eventDlg.GetComponent<MonoBehaviour>();

        SetControlPage();
        SetControlScrollView();
        SetControlInputName();
        SetControlWin();
    }

    public override void Update()
    {
        
    }
    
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

    private void SetControlPage()
    {
        Transform pageTransform = NkUtil.GetChildNoRecursive(UIObject.transform, "Page");
        this.BindControl(pageTransform, ref _buttonNextPage, "Button_NextPage");
        this.BindControl(pageTransform, ref _buttonPrevPage, "Button_PreviousPage");
        this.BindControl(pageTransform, ref _labelPage, "Label_Page");

        // EventDelegate resolves the handler by method name on _component, so the string must
        // match a method on that component.
        _buttonNextPage.onClick.Add(new EventDelegate(_component, "OnClickInviteNextPage"));
        _buttonPrevPage.onClick.Add(new EventDelegate(_component, "OnClickInvitePreviousPage"));
    }

    private void SetControlScrollView()
    {
        this.BindControl(UIObject.transform, ref _scrollView, "DragPanel");
        this.BindControl(_scrollView.transform, ref _grid, "Grid_FrienInvitedList");

        // Hides every child the grid already has. Rows made later by AddCellUI are activated one
        // by one.
        int countChild = _grid.transform.childCount;
        for (int index = 0; index < countChild; ++index)
        {
            Transform child = _grid.transform.GetChild(index);
            if (null == child)
                continue;

            child.gameObject.SetActive(false);
        }
    }

    private void SetControlInputName()
    {
        this.BindControl(UIObject.transform, ref _buttonInputName, "Button_InputName");

        _buttonInputName.onClick.Add(new EventDelegate(_component, "OnClickInviteReward"));
    }

    private void SetControlWin()
    {
        Transform winTransform = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
        this.BindControl(winTransform, ref _buttonClose, "Button_Close");

        GameObject eventCommon = GameObject.Find("UIEventCommon");
        MonoBehaviour component = eventCommon.GetComponent<MonoBehaviour>();
        _buttonClose.onClick.Add(new EventDelegate(component, "OnClickClose"));
    }

    FriendIviteCellUI GetCellUI(int index)
    {
        // Creates the slot on first use. If AddCellUI cannot load or instantiate the prefab, it
        // adds nothing, and the indexer below then throws KeyNotFoundException.
        if (!_listCellUI.ContainsKey(index))
            AddCellUI(index);

        return _listCellUI[index];
    }

    void AddCellUI(int index)
    {
        string path = string.Format("Interface/{0}", UI_CONTENT_NAME);
        Object copyObject = Load_Non_Instantiate(path, "UI Root (2D)", TsLoadRequest.LoadType.None);
        if (null == copyObject)
            return;

        GameObject newGameObject = Object.Instantiate(copyObject) as GameObject;
        if (null == newGameObject)
            return;

        // Zero-padded name, so slot 4 becomes List04.
        string strGameObjectName = string.Format("List{0:D2}", index);
        Vector3 localPos = Vector3.zero;
        // Stacks rows downward from slot 1. With a cellHeight of 80, slot 1 sits at y = 0 and slot
        // 4 at y = -240.
        localPos.y = -(index - 1) * _grid.cellHeight;

        newGameObject.transform.parent = _grid.transform;
        newGameObject.transform.localScale = _grid.transform.localScale;
        newGameObject.transform.localPosition = localPos;
        newGameObject.name = strGameObjectName;
        newGameObject.SetActive(true);

        FriendIviteCellUI cellUI = new FriendIviteCellUI();
        cellUI._go = newGameObject;

        // Invite
        this.BindControl(newGameObject.transform, ref cellUI._buttonFriendRequest, "Button_FriendRequest");

        // Rank
        Transform rankTransform = NkUtil.GetChildNoRecursive(newGameObject.transform, "Ranking");
        this.BindControl(rankTransform, ref cellUI._spriteMyBattleField, "Sprite_MyBattleField");

        // ScoreInfo
        Transform scoreTransform = NkUtil.GetChildNoRecursive(newGameObject.transform, "ScoreInfo");
        this.BindControl(scoreTransform, ref cellUI._labelScore, "Label_Score");
        this.BindControl(scoreTransform, ref cellUI._spriteIconScore, "Sprite_Icon_Score");

        // UserInfo
        Transform userTransform = NkUtil.GetChildNoRecursive(newGameObject.transform, "UserInfo");
        this.BindControl(userTransform, ref cellUI._labelName, "Label_Name");
        this.BindControl(userTransform, ref cellUI._spriteFace, "Sprite_Face");

        // ETC UIRequest
        this.BindControl(newGameObject.transform, ref cellUI._buttonFriendRequestReject, "Button_FriendRequestReject");
        this.BindControl(newGameObject.transform, ref cellUI._buttonFriendRequestOk, "Button_FriendRequestOk");
        this.BindControl(newGameObject.transform, ref cellUI._buttonFriendRequestCancel, "Button_FriendRequestCancel");

        // All four row buttons go to the same UIEventFriend component. Each button's data is set
        // to its entry in UpdateFriendRecommandList whenever that button is shown.
        cellUI._buttonFriendRequest.onClick.Add(new EventDelegate(_component,"OnClickFriendRequest"));
        cellUI._buttonFriendRequestReject.onClick.Add(new EventDelegate(_component, "OnClickFriendRequestReject"));
        cellUI._buttonFriendRequestOk.onClick.Add(new EventDelegate(_component, "OnClickFriendRequestAccept"));
        cellUI._buttonFriendRequestCancel.onClick.Add(new EventDelegate(_component, "OnClickFriendRequestCancel"));

        // Dictionary.Add throws on a duplicate key, so any existing entry for this slot is removed
        // first.
        if (_listCellUI.ContainsKey(index))
            _listCellUI.Remove(index);

        _listCellUI.Add(index, cellUI);
    }
    
    /// <summary>
    /// With isRefresh set, all ten slots are hidden first and the scroll position is reset at the
    /// end. Without it, slots the fill loop doesn't reach keep their previous visibility and
    /// content.
    /// </summary>
    public void UpdateFriendRecommandList(bool isRefresh = false)
    {
        _sortList.Clear();
        _sortList1.Clear();
        _sortList2.Clear();
        _sortList3.Clear();

        Dictionary<long, FRIEND_RECOMMAND>.ValueCollection data = NrTSingleton<CTerritory>.Instance.GetFriendRecommandList();

        int index = 0;
        int NowPage = 1;
        // Index of the first entry on the current page: page 1 gives 0 and page 2 gives 10.
        int start = (CurPage_FriendRecommand - 1) * MAX_CONTENT;

        // With an empty dictionary, _sortList stays empty and the fill loop below shows no rows.
        if (NrTSingleton<CTerritory>.Instance.GetFriendRecommandList().Count != 0)
        {
            foreach (FRIEND_RECOMMAND friendData in data)
            {
                // Status 2 entries come first, then status 3, then everything else. Within each
                // group the dictionary's enumeration order is kept.
                if(friendData.i8Status == 2)        
                    _sortList1.Add(friendData);
                else if (friendData.i8Status == 3)  
                    _sortList2.Add(friendData);
                else                                
                    _sortList3.Add(friendData);
            }

            _sortList.AddRange(_sortList1);
            _sortList.AddRange(_sortList2);
            _sortList.AddRange(_sortList3);
        }

        if (isRefresh)
        {
            // GetCellUI also creates any slot that does not exist yet.
            for (int i = 1; i <= MAX_CONTENT; i++)
            {
                FriendIviteCellUI cellUI12 = GetCellUI(i);
                cellUI12._go.SetActive(false);
            }
        }

        foreach (FRIEND_RECOMMAND friendData in _sortList)
        {
            // index counts every sorted entry, and NowPage is the next slot to fill. On page 2
            // (start 10), entries 10 to 19 fill slots 1 to 10. Entry 20 also passes the index
            // test, but NowPage is 11 by then, so it is skipped, as are entries 0 to 9.
            if (NowPage <= MAX_CONTENT && index >= start && index <= start + MAX_CONTENT)
            {
                FriendIviteCellUI cellUI = GetCellUI(NowPage);
                cellUI._go.SetActive(true);

                // The rank icon comes from the ranking table, looked up by the entry's
                // i32RankingKind.
                cellUI._spriteMyBattleField.spriteName = NrTSingleton<TableRankingGroupInfo>.Instance.get_rankingIcon(friendData.i32RankingKind);
                cellUI._labelName.text = string.Format("{0}", TKString.NEWString(friendData.ID));
                // N0 adds group separators, so 12345 becomes 12,345 in cultures that use commas.
                // [-] ends an NGUI color tag.
                cellUI._labelScore.text = string.Format("{0:N0}[-]", friendData.i32Score);

                // Status 0 shows no buttons, so every button the slot's previous entry used is
                // hidden.
                if (friendData.i8Status == 0) // 추천친구
                {
                    // 필요없음.
                    cellUI._buttonFriendRequest.gameObject.SetActive(false);
                    cellUI._buttonFriendRequestReject.gameObject.SetActive(false);
                    cellUI._buttonFriendRequestOk.gameObject.SetActive(false);
                    cellUI._buttonFriendRequestCancel.gameObject.SetActive(false);
                }
                else if (friendData.i8Status == 1) // 초대하기
                {
                    // Only the shown button receives the entry as data. The hidden buttons keep
                    // whatever data an earlier entry in this slot left on them.
                    cellUI._buttonFriendRequest.gameObject.SetActive(true);
                    cellUI._buttonFriendRequest.data = friendData;

                    cellUI._buttonFriendRequestReject.gameObject.SetActive(false);
                    cellUI._buttonFriendRequestOk.gameObject.SetActive(false);
                    cellUI._buttonFriendRequestCancel.gameObject.SetActive(false);
                }
                else if (friendData.i8Status == 2)
                {
                    // Status 2 shows accept and reject, and both carry this entry.
                    cellUI._buttonFriendRequestOk.gameObject.SetActive(true);
                    cellUI._buttonFriendRequestReject.gameObject.SetActive(true);
                    cellUI._buttonFriendRequestOk.data = friendData;
                    cellUI._buttonFriendRequestReject.data = friendData;

                    cellUI._buttonFriendRequest.gameObject.SetActive(false);
                    cellUI._buttonFriendRequestCancel.gameObject.SetActive(false);
                }
                else if (friendData.i8Status == 3 /*초대완료됨*/)  // 초대 언두
                {
                    // Status 3 shows only the cancel button.
                    cellUI._buttonFriendRequestCancel.gameObject.SetActive(true);
                    cellUI._buttonFriendRequestCancel.data = friendData;

                    cellUI._buttonFriendRequest.gameObject.SetActive(false);
                    cellUI._buttonFriendRequestReject.gameObject.SetActive(false);
                    cellUI._buttonFriendRequestOk.gameObject.SetActive(false);
                }

                // Advances for every entry that is placed, including statuses above 3. Those match
                // no branch above, so the slot's buttons stay as an earlier entry set them.
                ++NowPage;
            }

            ++index;
        }

        // Scrolls the panel back to its start after a full refresh.
        if (isRefresh)
            _scrollView.ResetPosition();

        // Shows current and end page, for example 2[-] / 5[-].
        _labelPage.text = string.Format("{0:N0}[-] / {1:N0}[-]", CurPage_FriendRecommand, EndPage_FriendRecommand);
    }
}
