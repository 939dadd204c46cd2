/*
 * Shows the player's friends ten per page, with a summary above the list of the player's own rank,
 * score and remaining recommendation-invite count. SetControl finds the UIEventFriend component
 * first, then binds paging, the scroll grid, the close button and the player summary. Clicks reach
 * handlers on that component or on UIEventCommon by method name. UpdateFriendList reads the friend
 * dictionary from CTerritory, sorts it, hides all ten cached row slots and refills the ones for
 * the current page. UpdateOffFriendSendSoldierBtn later revisits the same slots through the
 * FRIEND_INFO that each row's support button carries.
 */
using UnityEngine;
using System.Collections.Generic;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;

// 친구목록
public class FriendListDlg : UIForm
{
    private const string UI_NAME = "FriendList_New";
    private const string UI_CONTENT_NAME = "FriendListCell_New";
    /// <summary>
    /// Rows per page, and also the highest slot number used.
    /// </summary>
    private const int MAX_CONTENT = 10; // count

    UIScrollView _scrollView;
    UIGrid _grid;
    UIButton _buttonClose;
    UIButtonEx _buttonNextPage;
    UIButtonEx _buttonPrevPage;
    UILabel _labelPage;

    /// <summary>
    /// Player-summary controls, bound once in SetControlMyInfo and filled at the end of
    /// UpdateFriendList.
    /// </summary>
    FriendListMyInfoUI _myInfoUI = new FriendListMyInfoUI();
    /// <summary>
    /// Row slots keyed 1..MAX_CONTENT. GetCellUI creates them lazily and they are reused across
    /// pages.
    /// </summary>
    Dictionary<int, FriendListCellUI> _listCellUI = new Dictionary<int, FriendListCellUI>();

    MonoBehaviour _component;

    /// <summary>
    /// 1-based page number; page 2 starts at sorted entry 10.
    /// </summary>
    public int CurPage_FriendList { get { return _curPage_FriendList; } set { _curPage_FriendList = value; } }
    int _curPage_FriendList = 1;

    /// <summary>
    /// Only displayed, never computed in this class.
    /// </summary>
    public int EndPage_FriendList { get { return _endPage_FriendList; } set { _endPage_FriendList = value; } }
    int _endPage_FriendList = 1;

    public class FriendListMyInfoUI
    {
        public UISprite _spriteMyBattleField;
        public UILabel _labelMyBattleField;
        public UILabel _labelScore;
        public UISprite _spriteIconScore;
        public UILabel _labelName;
        public UISprite _spriteFace;
        public UIButtonEx _buttonInvite;
        public GameObject _goAvailable;
        public UILabel _labelComplete;
    }

    public class FriendListCellUI
    {
        public GameObject _go;
        public UIButtonEx _buttonSubMenu;
        public UIButtonEx _buttonSupport;
        public UISprite _spriteMyBattleField;
        public UILabel _labelScore;
        public UISprite _spriteIconScore;
        public UILabel _labelName;
        public UISprite _spriteFace;
        public UISprite _spriteNew;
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
        GameObject eventDlg = GameObject.Find("UIEventFriend");
        // Assigned before the helpers below, because SetControlPage, SetControlMyInfo and every
        // later AddCellUI pass it to EventDelegate.
        _component = eventDlg.GetComponent<MonoBehaviour>();

        _listCellUI.Clear();
        SetControlPage();
        SetControlScrollView();
        SetControlWin();
        SetControlMyInfo();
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

        _buttonNextPage.onClick.Add(new EventDelegate(_component, "OnClickNextPage"));
        _buttonPrevPage.onClick.Add(new EventDelegate(_component, "OnClickPreviousPage"));
    }

    private void SetControlScrollView()
    {
        this.BindControl(UIObject.transform, ref _scrollView, "DragPanel");
        this.BindControl(_scrollView.transform, ref _grid, "Grid_FriendList");

        int countChild = _grid.transform.childCount;
        for (int index = 0; index < countChild; ++index)
        {
            Transform child = _grid.transform.GetChild(index);
            if (null == child)
                continue;

            child.gameObject.SetActive(false);
        }
    }

    private void SetControlWin()
    {
        Transform winTransform = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
        this.BindControl(winTransform, ref _buttonClose, "Button_Close");

        GameObject eventCommon = GameObject.Find("UIEventCommon");
        MonoBehaviour component = eventCommon.GetComponent<MonoBehaviour>();
        _buttonClose.onClick.Add(new EventDelegate(component, "OnClickClose"));
    }

    private void SetControlMyInfo()
    {
        Transform myInfoTransform = NkUtil.GetChildNoRecursive(UIObject.transform, "MyInfo");

        // Rank
        Transform rankTransform = NkUtil.GetChildNoRecursive(myInfoTransform, "Ranking");
        this.BindControl(rankTransform, ref _myInfoUI._spriteMyBattleField, "Sprite_MyBattleField");

        // ScoreInfo
        Transform infoTransform = NkUtil.GetChildNoRecursive(myInfoTransform, "ScoreInfo");
        this.BindControl(infoTransform, ref _myInfoUI._labelMyBattleField, "Label_MyBattleField");
        this.BindControl(infoTransform, ref _myInfoUI._labelScore, "Label_Score");
        this.BindControl(infoTransform, ref _myInfoUI._spriteIconScore, "Sprite_Icon_Score");

        // UserInfo
        Transform userTransform = NkUtil.GetChildNoRecursive(myInfoTransform, "UserInfo");
        this.BindControl(userTransform, ref _myInfoUI._labelName, "Label_Name");
        this.BindControl(userTransform, ref _myInfoUI._spriteFace, "Sprite_Face");

        this.BindControl(myInfoTransform, ref _myInfoUI._buttonInvite, "Btn_Invite");

        // The Available object sits under the invite button. UpdateFriendList toggles it and
        // writes the remaining count into Label_Complete.
        Transform availableTransform = NkUtil.GetChildNoRecursive(_myInfoUI._buttonInvite.transform, "Available");
        _myInfoUI._goAvailable = availableTransform.gameObject;
        this.BindControl(availableTransform, ref _myInfoUI._labelComplete, "Label_Complete");

        _myInfoUI._buttonInvite.onClick.Add(new EventDelegate(_component, "OnClickInviteFriend"));
    }

    FriendListCellUI GetCellUI(int index)
    {
        // If AddCellUI fails to load or instantiate the prefab, nothing is added and the indexer
        // below throws KeyNotFoundException.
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

        string strGameObjectName = string.Format("List{0:D2}", index);
        Vector3 localPos = Vector3.zero;
        // Slot 1 sits at y = 0 and each later slot one cellHeight lower, so a cellHeight of 80
        // puts slot 3 at -160.
        localPos.y = -(index - 1) * _grid.cellHeight;

        newGameObject.transform.parent = _grid.transform;
        newGameObject.transform.localScale = _grid.transform.localScale;
        newGameObject.transform.localPosition = localPos;
        newGameObject.name = strGameObjectName;
        newGameObject.SetActive(true);

        FriendListCellUI cellUI = new FriendListCellUI();
        cellUI._go = newGameObject;

        // Binds by the row's own new name, for example List03. UpdateFriendList later sets this
        // button's data to the row's FRIEND_INFO.
        this.BindControl(newGameObject.transform, ref cellUI._buttonSubMenu, strGameObjectName);
        // Support
        this.BindControl(newGameObject.transform, ref cellUI._buttonSupport, "Button_Support");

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
        this.BindControl(userTransform, ref cellUI._spriteNew, "Sprite_New");

        cellUI._buttonSubMenu.onClick.Add(new EventDelegate(_component,"OnClickSubMenuOpen"));
        cellUI._buttonSupport.onClick.Add(new EventDelegate(_component,"OnClickSendSoldier"));

        // Support buttons start hidden. Nothing in this class shows them again;
        // UpdateOffFriendSendSoldierBtn only hides them.
        cellUI._buttonSupport.gameObject.SetActive(false);

        // Dictionary.Add throws on a duplicate key, so any existing entry for this slot is removed
        // first.
        if (_listCellUI.ContainsKey(index))
            _listCellUI.Remove(index);
        _listCellUI.Add(index, cellUI);
    }

    public void UpdateFriendList()
    {
        Dictionary<long, FRIEND_INFO>.ValueCollection data = NrTSingleton<CTerritory>.Instance.GetFriendList();
        List<FRIEND_INFO> sortList = new List<FRIEND_INFO>();
        bool isNewIcon = false;

        // An empty dictionary leaves sortList empty, so every slot stays hidden after the reset
        // loop.
        if (NrTSingleton<CTerritory>.Instance.GetFriendList().Count != 0)
        {
            foreach (FRIEND_INFO friendInfo in data)
            {
                // A single friend with the new flag switches the whole list to the new-first
                // comparator.
                if (friendInfo.ui8IsNewIcon == (byte)1)
                    isNewIcon = true;

                sortList.Add(friendInfo);
            }

            // Take scores 500 (new), 900 and 700: with the flag on the 500 entry they sort as 500,
            // 900, 700. With no flag set, the same scores sort as 900, 700, 500, with ties broken
            // by i64Exp.
            if (isNewIcon)
                sortList.Sort(_sort_newicon);
            else
                sortList.Sort(_sort_friendrank);
        }

        // 이제 추천받은 친구 초대가 가능한 횟수
        if (NrTSingleton<CTerritory>.Instance.FriendRecommentCnt == 0)
            _myInfoUI._goAvailable.SetActive(false);
        else
        {
            // A zero count hides the badge; any other value is shown with group separators, for
            // example 3[-].
            _myInfoUI._goAvailable.SetActive(true);
            _myInfoUI._labelComplete.text = string.Format("{0:N0}[-]", NrTSingleton<CTerritory>.Instance.FriendRecommentCnt);
        }

        int index = 0;
        int NowPage = 1;
        // First sorted index for the page: page 1 gives 0 and page 3 gives 20.
        int start = (CurPage_FriendList - 1) * MAX_CONTENT;

        // Every update first hides all ten slots, creating any missing ones, so slots past the end
        // of the list stay hidden.
        for (int i = 1; i <= MAX_CONTENT; i++)
        {
            FriendListCellUI cellUI12 = GetCellUI(i);
            cellUI12._go.SetActive(false);
        }


        foreach (FRIEND_INFO friendInfo in sortList)
        {
            // Same window as the recommendation list: on page 2, sorted entries 10 to 19 fill
            // slots 1 to 10, and entry 20 is skipped because NowPage has reached 11.
            if (NowPage <= MAX_CONTENT && index >= start && index <= start + MAX_CONTENT)
            {
                FriendListCellUI cellUI = GetCellUI(NowPage);
                cellUI._go.SetActive(true);

                cellUI._spriteMyBattleField.spriteName = NrTSingleton<TableRankingGroupInfo>.Instance.get_rankingIcon(friendInfo.i32RankingKind);
                cellUI._labelName.text = string.Format("{0}", TKString.NEWString(friendInfo.ID));
                cellUI._labelScore.text = string.Format("{0:N0}[-]", friendInfo.i32Score);
                // Both buttons carry this friend, and UpdateOffFriendSendSoldierBtn reads it back
                // from _buttonSupport.
                cellUI._buttonSubMenu.data = friendInfo;
                cellUI._buttonSupport.data = friendInfo;

                if (friendInfo.ui8IsNewIcon == 1)
                    cellUI._spriteNew.gameObject.SetActive(true);
                else
                    cellUI._spriteNew.gameObject.SetActive(false);

                ++NowPage;
            }

            ++index;
        }

        // Re-lays out the grid's children and then scrolls the panel back to its start.
        _grid.Reposition();
        _scrollView.ResetPosition();

        _myInfoUI._labelName.text = NrTSingleton<CUser>.Instance.CharName;
        _myInfoUI._labelScore.text = string.Format("{0:N0}[-]", NrTSingleton<CTerritory>.Instance.Info.i32Score);
        // The player's own icon comes from Plunder_Grade, while the friends' icons use each
        // friend's i32RankingKind.
        _myInfoUI._spriteMyBattleField.spriteName = NrTSingleton<TableRankingGroupInfo>.Instance.get_rankingIcon(NrTSingleton<CUser>.Instance.Plunder_Grade);

        _labelPage.text = string.Format("{0:N0}[-] / {1:N0}[-]", CurPage_FriendList, EndPage_FriendList);
    }

    /// <summary>
    /// Returns 0 when both entries tie on every key, as List.Sort expects compare(a, a) == 0.
    /// </summary>
    private int _sort_newicon(FRIEND_INFO _friend1, FRIEND_INFO _friend2)
    {
        // Entries with the new flag set to 1 sort before those without it.
        if (_friend1.ui8IsNewIcon == 1 && _friend2.ui8IsNewIcon != 1)
            return -1;
        else if (_friend1.ui8IsNewIcon != 1 && _friend2.ui8IsNewIcon == 1)
            return 1;
        else
        {
            // Among entries with the same flag state, a higher score comes first.
            if (_friend1.i32Score > _friend2.i32Score)
                return -1;
            else if (_friend1.i32Score < _friend2.i32Score)
                return 1;
            else
            {
                // Among entries with equal scores, a larger i64RegDate comes first.
                if (_friend1.i64RegDate > _friend2.i64RegDate)
                    return -1;
                else if (_friend1.i64RegDate < _friend2.i64RegDate)
                    return 1;
                else
                    return 0;
            }
        }
    }

    /// <summary>
    /// Same rule as above: ties on both keys return 0.
    /// </summary>
    private int _sort_friendrank(FRIEND_INFO _friend1, FRIEND_INFO _friend2)
    {
        // A higher score comes first, and ties fall back to a larger i64Exp first.
        if (_friend1.i32Score > _friend2.i32Score)
            return -1;
        else if (_friend1.i32Score < _friend2.i32Score)
            return 1;
        else
        {
            if (_friend1.i64Exp > _friend2.i64Exp)
                return -1;
            else if (_friend1.i64Exp < _friend2.i64Exp)
                return 1;
            else
                return 0;
        }
    }

    /// <summary>
    /// Hides the support button in each slot whose friend has an i32MySendCapacity of 30 or more.
    /// It never shows a button, and it skips slots whose data was never set. Calling it also
    /// creates any missing slot through GetCellUI.
    /// </summary>
    public void UpdateOffFriendSendSoldierBtn()
    {
        for (int i = 1; i <= MAX_CONTENT; i++)
        {
            FriendListCellUI cellUI = GetCellUI(i);
            FRIEND_INFO friendInfo = (FRIEND_INFO)cellUI._buttonSupport.data;

            if (friendInfo != null)
            {
                if (friendInfo.i32MySendCapacity >= 30)
                    cellUI._buttonSupport.gameObject.SetActive(false);
            }
        }
    }
}
