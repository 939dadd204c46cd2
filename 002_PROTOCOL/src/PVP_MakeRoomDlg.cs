/*
 * Builds and runs the dialog for creating a custom PvP room. BindUIControls finds every control
 * under UIObject and clones the first map-list row until there is one per NORMAL and USEMAP table
 * row. Each row is filled from the PvP map table and stored by map type in dic_MapSelectList.
 * BindUIEvents wires the handlers and needs the controls bound first. Open and the two category
 * tabs call Active_Category, which shows one type's rows, hides tutorial-gated ones, refreshes
 * markers and stars, and selects the first visible row. Curr_Select_MapKind and Curr_State then
 * drive the achievement tooltip and the GS_PVP_CREATEROOM_REQ packet.
 */
using UnityEngine;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using System.Collections.Generic;
using static GameDef;
using BaseTable;


public class PVP_MakeRoomDlg : UIForm
{
    UIButtonEx Btn_MakeRoom;
    UIButtonEx Btn_Close;
    UIGrid Grid_MapList;
    UIScrollView ScrollView_MapList;

    /// <summary>
    /// Rows per map type, kept in grid order because Set_DicMapList appends in the order
    /// Set_Control_MapList walks the grid, so Active_Category treats the first visible entry of a
    /// list as the topmost map.
    /// </summary>
    Dictionary<GameDef.E_PVP_MAPTYPE, List<MapSelectList>> dic_MapSelectList = new Dictionary<GameDef.E_PVP_MAPTYPE, List<MapSelectList>>();
    /// <summary>
    /// BindUIControls adds exactly two keys, NORMAL and USEMAP, so indexing it with any other type
    /// throws KeyNotFoundException.
    /// </summary>
    private Dictionary<GameDef.E_PVP_MAPTYPE, UICategoryInfo> dic_MapCategory = new Dictionary<GameDef.E_PVP_MAPTYPE, UICategoryInfo>();
    CurrMapInfo_UI m_CurrMapinfo_UI;
    /// <summary>
    /// Open sets this to true just before its Active_Category call, so that first call skips
    /// ScrollView_MapList.ResetPosition and clears the flag. Later tab switches reset the scroll
    /// position.
    /// </summary>
    bool IsFirstOpen = false;

    UIButtonEx Btn_Limit_Open;

    /// <summary>
    /// Holds one visible grid row. MapKind feeds the achievement lookups, and the two tutorial
    /// kinds are checked with Limit_Open_UI to hide the row.
    /// </summary>
    public class MapSelectList
    {
        public int OpenTutorialKind;
        public int CloseTutorialKind;
        public int MapKind;

        public Transform Trans_Root = null;
        public Transform Trans_Achieve = null;
        public Transform[] Trans_Achieve_Star = null;
        public Transform Trans_NewMap = null;
        public UISprite Sprite_Map;
        public UILabel Label_Name;
        public UIButtonEx Btn_MapSelectList;
        public UIToggle Toggle_MapSelectList;

        /// <summary>
        /// Clears the row's toggle with optionCanBeNone briefly lifted so the switch-off is
        /// allowed, applies it without a tween, then restores the flag. Active_Category calls it
        /// for every row before choosing the one to turn on.
        /// </summary>
        public void Init_Toggle()
        {
            Toggle_MapSelectList.optionCanBeNone = true;
            Toggle_MapSelectList.value = false;
            Toggle_MapSelectList.instantTween = true;
            Toggle_MapSelectList.optionCanBeNone = false;
        }
    }

    /// <summary>
    /// Holds one category tab. The button and the toggle are bound to the same child object, so the
    /// toggle's value tells the click handlers whether the tab is already active.
    /// </summary>
    class UICategoryInfo
    {
        public UIToggle Toggle_GuildBattle;
        public UIButtonEx Btn_GuildBattle;
        public UILabel Label_Title;
    }
    /// <summary>
    /// Curr_Select_MapKind stays 0 until a row is selected. Curr_State chooses which table the
    /// tooltip reads and which battle type the create request carries.
    /// </summary>
    class CurrMapInfo_UI
    {
        public int Curr_Select_MapKind = 0;
        public GameDef.E_PVP_MAPTYPE Curr_State;

        public UISprite Sprite_Minimap;
        public UILabel Label_MapName;
        public UILabel Label_MapSizeNum;

        public UILabel Label_RoomName;
        public UILabel Label_RoomPassword;
        public CustomUIInput Input_PW;

        public UIButtonEx Btn_ChangeRoomName;
        public UIButtonEx Btn_ChangeRoomPassword;

        #region 업적 툴팁 관련

        public Transform Trans_MapToolTip = null;
        public UIButtonEx Btn_MapToolTip;
        public UIButtonEx Btn_Close_MapToolTip;

        public UILabel Label_MapTitle;
        public UILabel Label_Condition;
        public UILabel Label_Condition_Detail;
        public UILabel Label_Explain;
        public UILabel Label_Explain_Detail;
        public UILabel[] Label_Achieve;

        #endregion
    }

    

    /// <summary>
    /// Order matters here. The two category entries must exist before the ref bindings index into
    /// them. Set_Control_MapList runs last because it writes Label_RoomName and walks Grid_MapList,
    /// both bound above.
    /// </summary>
    public override void BindUIControls()
    {
        #region Category 셋팅

        // These are the only category keys. They are added before the tab bindings below pass
        // their fields by ref.
        dic_MapCategory.Add(E_PVP_MAPTYPE.E_PVP_MAPTYPE_NORMAL, new UICategoryInfo());
        dic_MapCategory.Add(E_PVP_MAPTYPE.E_PVP_MAPTYPE_USEMAP, new UICategoryInfo());
        
        #endregion

        #region 좌측 상단 선택된 맵 정보

        m_CurrMapinfo_UI = new CurrMapInfo_UI();

        Transform Trans_CurrMap = NkUtil.GetChildNoRecursive(UIObject.transform, "SelectedMap");
        BindControl<UISprite>(Trans_CurrMap, ref m_CurrMapinfo_UI.Sprite_Minimap, "Sprite_MiniMap");

        Transform Trans_RoomName = NkUtil.GetChildNoRecursive(Trans_CurrMap, "RoomName");
        BindControl<UIButtonEx>(Trans_RoomName, ref m_CurrMapinfo_UI.Btn_ChangeRoomName, "Btn_ChangeRoomName");
        BindControl<UILabel>(Trans_RoomName, ref m_CurrMapinfo_UI.Label_RoomName, "Label_RoomName");

        Transform Trans_RoomPassword = NkUtil.GetChildNoRecursive(Trans_CurrMap, "RoomPassword");
        BindControl<UIButtonEx>(Trans_RoomPassword, ref m_CurrMapinfo_UI.Btn_ChangeRoomPassword, "Btn_ChangeRoomPassword");
        BindControl<CustomUIInput>(Trans_RoomPassword, ref m_CurrMapinfo_UI.Input_PW, "Input");
        BindControl<UILabel>(Trans_RoomPassword, ref m_CurrMapinfo_UI.Label_RoomPassword, "Label_RoomPassword");

        Transform Trans_Info = NkUtil.GetChildNoRecursive(Trans_CurrMap, "Info");
        BindControl<UILabel>(Trans_Info, ref m_CurrMapinfo_UI.Label_MapName, "Label_MapName");
        BindControl<UILabel>(Trans_Info, ref m_CurrMapinfo_UI.Label_MapSizeNum, "Label_MapSizeNum");

        #endregion

        Transform Trans_Win = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
        BindControl<UIButtonEx>(Trans_Win, ref Btn_Close, "Button_Close");

        #region 카테고리 버튼 관련
        Transform Trans_Tab = NkUtil.GetChildNoRecursive(Trans_Win, "Tab");
        BindControl<UIButtonEx>(Trans_Tab, ref dic_MapCategory[E_PVP_MAPTYPE.E_PVP_MAPTYPE_NORMAL].Btn_GuildBattle, "Checkbox_Normal");
        BindControl<UIButtonEx>(Trans_Tab, ref dic_MapCategory[E_PVP_MAPTYPE.E_PVP_MAPTYPE_USEMAP].Btn_GuildBattle, "Checkbox_Raid");
        BindControl<UIButtonEx>(Trans_Tab, ref Btn_Limit_Open, "Checkbox_NormalGuide");
        BindControl<UIToggle>(Trans_Tab, ref dic_MapCategory[E_PVP_MAPTYPE.E_PVP_MAPTYPE_NORMAL].Toggle_GuildBattle, "Checkbox_Normal");
        BindControl<UIToggle>(Trans_Tab, ref dic_MapCategory[E_PVP_MAPTYPE.E_PVP_MAPTYPE_USEMAP].Toggle_GuildBattle, "Checkbox_Raid");
        #endregion

        Transform Trans_Middle = NkUtil.GetChildNoRecursive(UIObject.transform, "DragPanel");
        // The scroll view is the same "DragPanel" object found as Trans_Middle, looked up from
        // UIObject's transform.
        BindControl<UIScrollView>(UIObject.transform, ref ScrollView_MapList, "DragPanel");
        BindControl<UIGrid>(Trans_Middle, ref Grid_MapList, "Grid_MapList");

        BindControl<UIButtonEx>(UIObject.transform, ref Btn_MakeRoom, "Btn_MakeRoom");

        #region 사용하지 않는 방 이름과 비밀번호 수정
        m_CurrMapinfo_UI.Btn_ChangeRoomName.gameObject.SetActive(false);
        m_CurrMapinfo_UI.Btn_ChangeRoomPassword.gameObject.SetActive(false);
		#endregion

        // 업적 툴팁 초기화
        Set_Control_MapToolTip(Trans_CurrMap);

        Set_Control_MapList();
    }

    /// <summary>
    /// Every handler here uses a control bound in BindUIControls, so that method must run first.
    /// Both tab buttons lead to Active_Category.
    /// </summary>
    public override void BindUIEvents()
    {
        BindEvent(m_CurrMapinfo_UI.Btn_ChangeRoomPassword, OnClickChangeRoomPW);
        BindEvent(m_CurrMapinfo_UI.Btn_ChangeRoomName, OnClickChangeRoomName);
        BindEvent(m_CurrMapinfo_UI.Btn_MapToolTip, OnClick_Open_MapToolTip);
        BindEvent(m_CurrMapinfo_UI.Btn_Close_MapToolTip, OnClick_Close_MapToolTip);
        BindEvent(dic_MapCategory[E_PVP_MAPTYPE.E_PVP_MAPTYPE_NORMAL].Btn_GuildBattle, OnClick_Normal);
        BindEvent(dic_MapCategory[E_PVP_MAPTYPE.E_PVP_MAPTYPE_USEMAP].Btn_GuildBattle, OnClick_Raid);

        // 레벨 오픈 안내
        BindEvent(Btn_Limit_Open, OnClickLimit);

        BindEvent(Btn_MakeRoom, OnClickMakeRoom);
        BindEvent(Btn_Close, Close);
    }

    #region 업적보기

    /// <summary> 맵 업적 초기화 </summary>
    void Set_Control_MapToolTip( Transform Trans_Parent )
    {
        // The tooltip starts hidden. OnClick_Open_MapToolTip shows it, and both Select_List and
        // Active_Category hide it again.
        m_CurrMapinfo_UI.Trans_MapToolTip = NkUtil.GetChildNoRecursive(Trans_Parent, "MapTooltip");
        m_CurrMapinfo_UI.Trans_MapToolTip.gameObject.SetActive(false);

        BindControl<UIButtonEx>(m_CurrMapinfo_UI.Trans_MapToolTip, ref m_CurrMapinfo_UI.Btn_Close_MapToolTip, "Btn_CloseMapTooltip");
        BindControl<UILabel>(m_CurrMapinfo_UI.Trans_MapToolTip, ref m_CurrMapinfo_UI.Label_MapTitle, "Label_MapTitle");
        BindControl<UILabel>(m_CurrMapinfo_UI.Trans_MapToolTip, ref m_CurrMapinfo_UI.Label_Condition_Detail, "Label_VictoryConditionTitle");
        BindControl<UILabel>(m_CurrMapinfo_UI.Trans_MapToolTip, ref m_CurrMapinfo_UI.Label_Explain_Detail, "Label_Explain");

        // The three achievement labels are named Label_Achievement1 to Label_Achievement3,
        // matching the three reward rows written in OnClick_Open_MapToolTip.
        m_CurrMapinfo_UI.Label_Achieve = new UILabel[3];
        for (int i = 0; i < 3; i++)
        {
            string Name = string.Format("Label_Achievement{0}", i + 1);
            BindControl<UILabel>(m_CurrMapinfo_UI.Trans_MapToolTip, ref m_CurrMapinfo_UI.Label_Achieve[i], Name);
        }

        Transform Trans_Tooltip = NkUtil.GetChildNoRecursive(Trans_Parent, "Btn_MapTooltip");
        // The opener button is forced active, so the tooltip can be reached whichever category is
        // shown.
        Trans_Tooltip.gameObject.SetActive(true);
        BindControl<UIButtonEx>(Trans_Tooltip, ref m_CurrMapinfo_UI.Btn_MapToolTip, "Btn_MapTooltip");
    }

    /// <summary> 맵 리스트 셋팅 </summary>
    void Set_Control_MapList()
    {
        // 방 이름 초기화
        m_CurrMapinfo_UI.Label_RoomName.text = string.Format("{0}의 게임", NrTSingleton<CUser>.Instance.CharName);

        // The grid prefab holds a template row. After cloning, child i is paired with map table
        // index i + 1, and any child left without a table row is hidden in the loop below.
        Transform Grid_MapList_Transform = Grid_MapList.transform;

        // 우선 UI의 갯수를 파악해서 모두 미리보기 셋팅 테이블비면 비활성화
        if( Grid_MapList.transform.childCount != 0)
        {
            // The clones come after the template, so the grid ends up with MaxCount + 1 children.
            // For example, 4 normal rows and 3 usemap rows give 8 children, numbered 0 to 7.
            Transform Child_0 = Grid_MapList_Transform.GetChild(0);
            Copy_Grid_GameObject(Child_0);
        }

        // 맵 타입별 개수 셋팅
        int[] MaptypeCount = new int[4];

        // 맵 테이블 참조 등록
        for ( int i = 0; i < Grid_MapList.transform.childCount; i++)
        {
            // The null check skips a missing child, leaving its slot unregistered.
            Transform Grid_Child = Grid_MapList_Transform.GetChild(i);

            if (null == Grid_Child)
                continue;

            // Table indices are one-based, so child 0 reads index 1.
            NrPvpMapInfo ndt = NrTSingleton<TablePvpMapInfo>.Instance.GetFromIndex(i + 1);

            // 테이블이 있으면 등록하고 버튼에 멥킨드값을 부여
            if (ndt != null)
            {
                // Quest rows never reach dic_MapSelectList. Their grid slot is hidden and stays
                // hidden, because Active_Category only touches registered rows.
                if (ndt.maptype == (int)E_PVP_MAPTYPE.E_PVP_MAPTYPE_QUEST)
                {
                    Grid_Child.gameObject.SetActive(false);
                    continue;
                }

                MapSelectList Info = new MapSelectList();

                if (ndt.maptype == (int)E_PVP_MAPTYPE.E_PVP_MAPTYPE_NORMAL)
                {
                    // Appends a running three-digit count per type to the row's name. For example,
                    // a row named "Item" that is the second normal map becomes "Item_n002".
                    // MaptypeCount is indexed by the enum value, so these values must be below 4.
                    Grid_Child.gameObject.name = string.Format("{0}_n{1:D3}", Grid_Child.gameObject.name, ++MaptypeCount[(int)E_PVP_MAPTYPE.E_PVP_MAPTYPE_NORMAL]);
                }
                else if (ndt.maptype == (int)E_PVP_MAPTYPE.E_PVP_MAPTYPE_USEMAP)
                {
                    Grid_Child.gameObject.name = string.Format("{0}_c{1:D3}", Grid_Child.gameObject.name, ++MaptypeCount[(int)E_PVP_MAPTYPE.E_PVP_MAPTYPE_USEMAP]);
                }

                #region Grid 내부 셋팅

                Info.Trans_Root = Grid_Child;

                BindControl<UISprite>(Info.Trans_Root, ref Info.Sprite_Map, "Sprite_Map");
                BindControl<UILabel>(Info.Trans_Root, ref Info.Label_Name, "Label_Name");
                // The button and the toggle sit on the row's root object itself, not on a child.
                Info.Btn_MapSelectList  = Info.Trans_Root.gameObject.GetComponent<UIButtonEx>();
                Info.Toggle_MapSelectList   = Info.Trans_Root.gameObject.GetComponent<UIToggle>();

                Info.Trans_NewMap = NkUtil.GetChildNoRecursive(Info.Trans_Root, "Sprite_New");

                // 업적 정보 UI 셋팅
                Info.Trans_Achieve = NkUtil.GetChildNoRecursive(Info.Trans_Root, "AchievementInfo");
                // The achievement block is always shown. Its stars are switched one by one in
                // Active_AchieveStar.
                Info.Trans_Achieve.gameObject.SetActive(true);

                // Sprite_Star1 to Sprite_Star3 fill slots 0 to 2. Active_AchieveStar assumes all
                // three exist.
                Info.Trans_Achieve_Star = new Transform[3];
                for (int i2 = 0; i2 < 3; ++i2)
                {
                    string Star = string.Format("Sprite_Star{0}", i2 + 1);
                    Transform Trans_Star = NkUtil.GetChildNoRecursive(Info.Trans_Achieve, Star);
                    Info.Trans_Achieve_Star[i2] = Trans_Star;
                }

                                // Every row shares one handler, and OnClickSelectList tells the
                                // rows apart by the button's data.
                                BindEvent(Info.Btn_MapSelectList, OnClickSelectList);

                // The data is the table index, not the map kind, because OnClickSelectList and
                // Active_First pass it back to GetFromIndex.
                Info.Btn_MapSelectList.data = ndt.index;  // 테이블 인덱스

                Info.Label_Name.text = ValtaNix.NTextManager.Instance.GetText(ndt.title_type, ndt.title_idx);
                Info.Sprite_Map.spriteName = string.Format("{0}", ndt.image);

                // For USEMAP rows, the achievement managers are given MapKind % 1000000 rather
                // than the full value.
                Info.MapKind = ndt.mapkind;
                
                Info.OpenTutorialKind = ndt.open_tutorial_kind;
                Info.CloseTutorialKind = ndt.close_tutorial_kind;

                // Grouping by the table's maptype is what lets Active_Category show one category
                // at a time.
                Set_DicMapList((E_PVP_MAPTYPE)ndt.maptype, Info);

                #endregion
            }
            else
            {
                Grid_Child.gameObject.SetActive(false);
            }
        }
    }

    /// <summary> Map 리스트 Copy </summary>
    void Copy_Grid_GameObject(Transform TransChild)
    {
        // Only NORMAL and USEMAP rows are counted. Quest rows add no clones even though they take
        // a table index.
        int MaxCount = NrTSingleton<TablePvpMapInfo>.Instance.GetMapDataCnt((int)E_PVP_MAPTYPE.E_PVP_MAPTYPE_NORMAL) +
                       NrTSingleton<TablePvpMapInfo>.Instance.GetMapDataCnt((int)E_PVP_MAPTYPE.E_PVP_MAPTYPE_USEMAP);

        for (int i = 0; i < MaxCount; ++i)
        {
            // Parenting the clone to the template's parent adds it to the grid, and the template's
            // scale is copied onto it.
            GameObject Child = Instantiate(TransChild.gameObject) as GameObject;
            Child.transform.parent = TransChild.parent;
            Child.transform.localScale = TransChild.localScale; 
            // Instantiate appends "(Clone)" to the name. Resetting the name gives every row the
            // same base name before Set_Control_MapList adds its type suffix.
            Child.name = TransChild.name;
        }
    }

    #region Btn 등록

    /// <summary>
    /// Reads the tooltip text from different tables depending on Curr_State. USEMAP reads the
    /// usemap control table, and any other category reads the PvP map and reward tables.
    /// </summary>
    void OnClick_Open_MapToolTip()
    {
        if (m_CurrMapinfo_UI.Curr_State == E_PVP_MAPTYPE.E_PVP_MAPTYPE_USEMAP)
        {
            // The modulo keeps only the low six digits. For example, a map kind of 2000005 becomes
            // key 5.
            int index = m_CurrMapinfo_UI.Curr_Select_MapKind % 1000000;

            // When no row exists, the method logs and returns before the tooltip is shown.
            NrTableUsemapControl ndt = NrTSingleton<TableUsemapControl>.Instance.Get(index);

            if (ndt == null)
            {
                NDebug.LogError("ndt is null");
                return;
            }

            // 툴팁 활성화
            m_CurrMapinfo_UI.Trans_MapToolTip.gameObject.SetActive(true);

            // 텍스트 셋팅
            m_CurrMapinfo_UI.Label_MapTitle.text = ValtaNix.NTextManager.Instance.GetText("UseMap", ndt.title_lang_id);
            m_CurrMapinfo_UI.Label_Condition_Detail.text = ValtaNix.NTextManager.Instance.GetText("UseMap", ndt.victory_lang_id);
            m_CurrMapinfo_UI.Label_Explain_Detail.text = ValtaNix.NTextManager.Instance.GetText("UseMap", ndt.comment_lang_id);

            // Writes each of the three rewards to its label. ReplaceParam builds GetText_Result
            // from the localized template, the key "param" and that reward's value.
            for (int i = 0; i < 3; ++i)
            {
                string GetText_Lang = string.Empty;
                string GetText_Result = string.Empty;

                GetText_Lang = ValtaNix.NTextManager.Instance.GetText("UseMap", ndt.reward_Lang_ID[i]);

                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref GetText_Result, new object[] { GetText_Lang, "param", ndt.reward_Value[i] });

                m_CurrMapinfo_UI.Label_Achieve[i].text = GetText_Result;
            }


        }
        else
        {
            // The reward text is read from the normal-map rows of the reward table.
            int MapKind = m_CurrMapinfo_UI.Curr_Select_MapKind;
            // UnitNum is the third key of the reward table lookup below.
            int UnitNum = (int)ContentsMode.Battle_Map;  // 공격 유닛을 기반으로 택함

            // 툴팁 활성화
            m_CurrMapinfo_UI.Trans_MapToolTip.gameObject.SetActive(true);

            // Here the tooltip is already active before the table row is checked.
            NrPvpMapInfo ndt = NrTSingleton<TablePvpMapInfo>.Instance.Get(MapKind);

            if (ndt == null)
            {
                NDebug.LogError("ndt is null");
                return;
            }

            // 텍스트 셋팅
            m_CurrMapinfo_UI.Label_MapTitle.text = ValtaNix.NTextManager.Instance.GetText(ndt.title_type, ndt.title_idx);
            // The condition line uses one fixed text entry for every normal map.
            m_CurrMapinfo_UI.Label_Condition_Detail.text = ValtaNix.NTextManager.Instance.GetText("pvp", 213);
            m_CurrMapinfo_UI.Label_Explain_Detail.text = ValtaNix.NTextManager.Instance.GetText(ndt.explain_type, ndt.explain_idx);

            // Looks up the reward row for each slot by map kind, slot number and UnitNum. When a
            // row is missing, the slot is logged and skipped, so its label keeps whatever text it
            // held before.
            for (int i = 0; i < 3; ++i )
            {
                NrTablePvpBattleReward pvpdt = NrTSingleton<TablePvpBattleReward>.Instance.Get(MapKind, i, UnitNum);

                if (pvpdt == null)
                {
                    NDebug.LogError("ndt is null");
                    continue;
                }

                string GetText_Lang = string.Empty;
                string GetText_Result = string.Empty;

                GetText_Lang = ValtaNix.NTextManager.Instance.GetText(pvpdt.reward_lang_type, pvpdt.reward_lang_id);

                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref GetText_Result, new object[] { GetText_Lang, "param", pvpdt.reward_value });

                m_CurrMapinfo_UI.Label_Achieve[i].text = GetText_Result;
            }
        }
    }

    void OnClick_Close_MapToolTip()
    {
        m_CurrMapinfo_UI.Trans_MapToolTip.gameObject.SetActive(false);
    }

    /// <summary>
    /// UIButtonEx.current is the row button being clicked. Its data is the table index stored in
    /// Set_Control_MapList.
    /// </summary>
    void OnClickSelectList()
    {
        int Index = (int)UIButtonEx.current.data;

        Select_List(Index);
    }

    /// <summary>
    /// Does nothing when the index has no table row. Otherwise it updates the header, closes the
    /// tooltip and advances the tutorial, even when the same row is selected again.
    /// </summary>
    void Select_List(int index)
    {
        NrPvpMapInfo ndt = NrTSingleton<TablePvpMapInfo>.Instance.GetFromIndex(index);

        if (ndt != null)
        {
            // 맵 이름 , 맵 크기 셋팅
            m_CurrMapinfo_UI.Label_MapName.text = ValtaNix.NTextManager.Instance.GetText(ndt.title_type, ndt.title_idx);
            m_CurrMapinfo_UI.Label_MapSizeNum.text = ValtaNix.NTextManager.Instance.GetText(ndt.size_type, ndt.size_idx);

            // 선택된 MapKind 값 부여
            m_CurrMapinfo_UI.Curr_Select_MapKind = ndt.mapkind;
            // The minimap sprite name is the table's image value turned into a string, the same
            // value the row's own sprite uses.
            m_CurrMapinfo_UI.Sprite_Minimap.spriteName = string.Format("{0}", ndt.image);

            // 혹시 이미 열려있다면 닫아둠
            m_CurrMapinfo_UI.Trans_MapToolTip.gameObject.SetActive(false);
			
			 // 튜토리얼 On_Next 넣어주기
                NrTSingleton<PVP_UITutorial_Manager>.Instance.Do_Next_Step();
        }
    }

    /// <summary>
    /// A true toggle means NORMAL is already the active tab, so the click returns without
    /// redrawing. Only this tab advances the tutorial step.
    /// </summary>
    void OnClick_Normal()
    {
        if (dic_MapCategory[E_PVP_MAPTYPE.E_PVP_MAPTYPE_NORMAL].Toggle_GuildBattle.value)
        {
            NDebug.Log("중복클릭");
            return;
        }

        Active_Category(E_PVP_MAPTYPE.E_PVP_MAPTYPE_NORMAL);


        // 튜토리얼 On_Next 넣어주기
        NrTSingleton<PVP_UITutorial_Manager>.Instance.Do_Next_Step();
    }

    void OnClick_Raid()
    {

        // Same repeat-click guard as OnClick_Normal, for the USEMAP tab, but with no tutorial step
        // afterwards.
        if (dic_MapCategory[E_PVP_MAPTYPE.E_PVP_MAPTYPE_USEMAP].Toggle_GuildBattle.value)
        {
            NDebug.Log("중복클릭");
            return;
        }

        Active_Category(E_PVP_MAPTYPE.E_PVP_MAPTYPE_USEMAP);

    }

    /// <summary>
    /// Creates the list on the first row of a type and appends to it afterwards, keeping grid
    /// order.
    /// </summary>
    void Set_DicMapList(E_PVP_MAPTYPE a_eMaptype, MapSelectList l_MapSelectList)
    {
        if (dic_MapSelectList.ContainsKey(a_eMaptype))
        {
            dic_MapSelectList[a_eMaptype].Add(l_MapSelectList);
        }
        else
        {
            List<MapSelectList> _List = new List<MapSelectList>();
            _List.Add(l_MapSelectList);
            dic_MapSelectList.Add(a_eMaptype, _List);
        }
    }

    // 진입 카테고리 창 재배치
    void Active_Category(E_PVP_MAPTYPE type)
    {
        // 최초 참조 값 설정
        bool First = false;

        // Visits every row of every type, not only the chosen one. A row stays visible only if its
        // type matches and neither Limit_Open_UI check gates it. New markers and stars are
        // refreshed for hidden rows too.
        foreach (var MapLists in dic_MapSelectList)
        {
            foreach (var Maps in MapLists.Value)
            {
                // Check starts as the type match and is only ever lowered by the tutorial checks
                // below.
                bool Check = (MapLists.Key == type) ? true : false;
                Maps.Trans_Root.gameObject.SetActive(Check);

                // 튜토리얼 구간
                if (NrTSingleton<PVP_UITutorial_Manager>.Instance.Limit_Open_UI(Maps.OpenTutorialKind, false))
                {
                    Check = false;
                    Maps.Trans_Root.gameObject.SetActive(Check);
                }
                else if (NrTSingleton<PVP_UITutorial_Manager>.Instance.Limit_Open_UI(Maps.CloseTutorialKind, true))
                {
                    Check = false;
                    Maps.Trans_Root.gameObject.SetActive(Check);
                }
                // ~ 튜토리얼 구간

                bool _Raid = (MapLists.Key == E_PVP_MAPTYPE.E_PVP_MAPTYPE_USEMAP) ? true : false;

                #region 신규 달성 부분

                // USEMAP rows query the usemap achievement manager with MapKind % 1000000. Other
                // rows pass the full MapKind, plus 2, to the normal-map manager.
                if (_Raid)
                {
                    // 신규
                    int UsemapKind = Maps.MapKind % 1000000;
                    bool _Complete = NrTSingleton<UsemapAchieveManager>.Instance.Is_Complete_View(UsemapKind);
                    Maps.Trans_NewMap.gameObject.SetActive(!_Complete);

                    // 별
                    int AchieveCount_Abandon = NrTSingleton<UsemapAchieveManager>.Instance.Get_AchieveCount(UsemapKind);
                    Active_AchieveStar(AchieveCount_Abandon, Maps);
                }
                else
                {
                    int MapKind = Maps.MapKind;
                    bool _Complete = NrTSingleton<PVP_NormalMapAchieveManager>.Instance.Is_Complete_View(MapKind);
                    Maps.Trans_NewMap.gameObject.SetActive(!_Complete);

                    int AchieveCount = NrTSingleton<PVP_NormalMapAchieveManager>.Instance.Get_AchieveCount(MapKind, 2);
                    Active_AchieveStar(AchieveCount, Maps);
                }

                #endregion

                // 이 함수는 꼭 밑으로두어 버튼의 값이 1인 상태에서 Check이 다시 0번 셋팅되는 경우를 막는다
                Maps.Init_Toggle();

                // 해당 카테고리에 활성화된 가장 위의 맵을 턴온시켜 완료맵 영역과 통합한다.
                if (Check && !First)
                {
                    // First limits auto-selection to the topmost visible row of the chosen type.
                    // When every row of the type is hidden, Active_First never runs, so
                    // Curr_Select_MapKind and the header keep their previous values.
                    First = true;
                    Active_First(Maps);
                }
            }
        }

        // 재배치 처리
        Grid_MapList.Reposition();

        // ResetPosition is skipped only on the call made from Open, which is the one call that
        // finds IsFirstOpen set.
        if (!IsFirstOpen)
        {
            ScrollView_MapList.ResetPosition();
        }
        else
        {
            // 최초 실행시 넘어간다.
            IsFirstOpen = false;
        }

        // 카테고리 Toggle설정
        dic_MapCategory[type].Toggle_GuildBattle.value = true;

        // 툴팁 초기화
        m_CurrMapinfo_UI.Curr_State = type;
        // Curr_State is set after the rows are processed. The tooltip closes because its text
        // belongs to the previous category or map.
        m_CurrMapinfo_UI.Trans_MapToolTip.gameObject.SetActive(false);
    }

    // 별 개수 활성화
    void Active_AchieveStar( int a_nAchieveCount, MapSelectList a_MapSelectList )
    {
        // Shows the first a_nAchieveCount stars. For example, a count of 2 turns stars 1 and 2 on
        // and star 3 off. A count of 3 or more shows all three, and 0 or less shows none.
        for (int i = 0; i < 3; ++i)
        {
            bool Check = ( i < a_nAchieveCount ) ? true : false;
            a_MapSelectList.Trans_Achieve_Star[i].gameObject.SetActive(Check);
        }
    }

    /// <summary>
    /// Counts completed usemap achievements among slots 0 to 2, so the result is between 0 and 3.
    /// </summary>
    int Get_AchieveCount(int UsemapKind)
    {
        int Curr_Count = 0;

        for (int i = 0; i < 3; ++i)
        {
            if (NrTSingleton<UsemapAchieveManager>.Instance.Is_Complete_Achieve(UsemapKind, i))
            {
                ++Curr_Count;
            }
        }

        return Curr_Count;
    }

    /// <summary> 최초 로딩시 자동으로 첫번째 맵 셋팅 </summary>
    void Active_First( MapSelectList a_MapSelectList )
    {
        // Reads the row's table entry through the index stored in its button data, the same route
        // Select_List takes.
        NrPvpMapInfo ndt = NrTSingleton<TablePvpMapInfo>.Instance.GetFromIndex((int)a_MapSelectList.Btn_MapSelectList.data);

        if (ndt == null)
        {
            NDebug.LogError("ndt is null");
            return;
        }

        // This runs after Init_Toggle cleared every row, so this toggle ends up as the only one
        // on.
        a_MapSelectList.Toggle_MapSelectList.value = true;
        m_CurrMapinfo_UI.Sprite_Minimap.spriteName = string.Format("{0}", ndt.image);
        m_CurrMapinfo_UI.Curr_Select_MapKind = ndt.mapkind;
        // The map name is copied from the row's label, which was filled from the same table text
        // in Set_Control_MapList.
        m_CurrMapinfo_UI.Label_MapName.text = a_MapSelectList.Label_Name.text;
        m_CurrMapinfo_UI.Label_MapSizeNum.text = ValtaNix.NTextManager.Instance.GetText(ndt.size_type, ndt.size_idx);
    }

	#endregion

    #endregion

    // 방 만들기
    void OnClickMakeRoom()
    {

		// The request reads Input_PW, so the password has to be sent before the field is cleared
		// below. The sound and the clearing happen even when the send returns early because no map
		// is selected.
		_Send_GS_PVP_CREATEROOM_REQ();

        // 초기화 처리
        m_CurrMapinfo_UI.Input_PW.value = string.Empty;
        m_CurrMapinfo_UI.Label_RoomPassword.text = string.Empty;
        
        // UI SoundPlay
        AudioManager.Instance.PlayUI(UIObject.gameObject, "ETC/UI_SFX_LONGBATTLE_ROOM_MAKE", AudioManager.ePlayType.OVERLAP);
    }

	/// <summary>
	/// Btn_Limit_Open is only shown when Active_TabButton hides the NORMAL tab. It shows one fixed
	/// system message.
	/// </summary>
	void OnClickLimit()
	{
		string Text = ValtaNix.NTextManager.Instance.GetText("PvP", 259);
		GlobalFunc.SetSystemMessage(Text, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0);
	}

    void _Send_GS_PVP_CREATEROOM_REQ()
    {
        // Any kind of 0 or less is replaced with 1021.
        int iGeneralKind = GlobalFunc.Get_PVP_SelectGeneralKind();
        // 아르젠 디폴트 출전
        if (iGeneralKind <= 0)
            iGeneralKind = 1021;

        NDebug.Log("Label_RoomPassword.text set = " + !string.IsNullOrEmpty(m_CurrMapinfo_UI.Input_PW.value));
        // This lookup always uses FORCE_3VS3, whichever category is active. Its nation field is
        // written to the request below.
        NrPvPMakeUnitInfo PvPMakeUnitInfo = NrTSingleton<TablePvPMakeUnitInfo>.Instance.Get(iGeneralKind, eBattleType.FORCE_3VS3);
        // This is null if no map kind is selected; no request is sent in that case.
        NrPvpMapInfo PvpMapInfo = NrTSingleton<TablePvpMapInfo>.Instance.Get(m_CurrMapinfo_UI.Curr_Select_MapKind);
        if (PvpMapInfo == null)
        {
            NDebug.LogError("PvpMapInfo is null");
            return;
        }

        GS_PVP_CREATEROOM_REQ CreateRoom = new GS_PVP_CREATEROOM_REQ();
        CreateRoom.i64ChiefUID = NrTSingleton<CUser>.Instance.UID;
        // Observer mode sends UT_OBSERVE, and any other state sends UT_NORMAL.
        CreateRoom.byUserType = ((NrTSingleton<CUser>.Instance.IsObserveMode) == false) ? (byte)E_UserType.UT_NORMAL : (byte)E_UserType.UT_OBSERVE;
        // The USEMAP category asks for 2vs2, and every other category asks for 3vs3.
        CreateRoom.byBattleType = (m_CurrMapinfo_UI.Curr_State == E_PVP_MAPTYPE.E_PVP_MAPTYPE_USEMAP) ? (byte)BATTLE_TYPE.FORCE_2VS2 : (byte)BATTLE_TYPE.FORCE_3VS3;
        CreateRoom.byPlayerCountType = 0;

        CreateRoom.byRoomType = (byte)ROOM_TYPE.CUSTOM;
        // The ground kind is the full map kind, with no modulo applied.
        CreateRoom.i32SelectGroundKind = m_CurrMapinfo_UI.Curr_Select_MapKind;
        CreateRoom.i32MaxRoomUser = PvpMapInfo.maxroomuser;
        CreateRoom.i32SelectGeneral = iGeneralKind;

        CreateRoom.bySelectGeneral_Nation = (byte)PvPMakeUnitInfo.nation;
        CreateRoom.byIsTutorial = (byte)PvpMapInfo.is_tutorial;

        // Copies the typed password into the packet's Password field. An empty input still goes
        // through this call.
        TKString.StringChar(m_CurrMapinfo_UI.Input_PW.value, ref CreateRoom.Password);

        PROTOCOL.SendPacket.GetInstance().SendObject(ePACKET_ID.GS_PVP_CREATEROOM_REQ, CreateRoom);
    }

    /// <summary>
    /// Only logs whether the password label has text. Its button is hidden in BindUIControls.
    /// </summary>
    void OnClickChangeRoomPW()
    {
        Debug.Log("OnClickChangeRoomPW");
        NDebug.Log("Label_RoomPassword.text set = " + !string.IsNullOrEmpty(m_CurrMapinfo_UI.Label_RoomPassword.text));
    }

    /// <summary>
    /// Only logs. Its button is hidden in BindUIControls.
    /// </summary>
    void OnClickChangeRoomName()
    {
        Debug.Log("OnClickChangeRoomName");
    }

    /// <summary>
    /// The achievement view data is compared before Active_Category, so the new markers and stars
    /// drawn there use fresh results. The dialog always opens on the USEMAP category, and the tab
    /// buttons are then adjusted for the tutorial.
    /// </summary>
    public override void Open()
    {
        base.Open();

        // 진입시마스터 초기화
        NrTSingleton<UsemapAchieveManager>.Instance.Compare_View_Complete();
        NrTSingleton<PVP_NormalMapAchieveManager>.Instance.Compare_View_Complete();

        // 최초 로드시 가장 위의 맵 선택
        IsFirstOpen = true;
        Active_Category(E_PVP_MAPTYPE.E_PVP_MAPTYPE_USEMAP);

        // 튜토리얼 UI On/Off 해주기
        Active_TabButton();
    }

    /// <summary>
    /// Loads the view data for both achievement managers, which Open later compares against.
    /// </summary>
    public override void Init()
    {
        NrTSingleton<UsemapAchieveManager>.Instance.Set_UsemapView_Data();
        NrTSingleton<PVP_NormalMapAchieveManager>.Instance.Set_MapView_Data();
    }

    /// <summary> Btn_Tab 버튼 튜토리얼 끄기/키기 </summary>
    void Active_TabButton()
    {
        // Counts, per type, the rows that neither tutorial check gates. Only the NORMAL count is
        // used. At least one open row shows the NORMAL tab, while none swaps in Btn_Limit_Open.
        // With no NORMAL rows at all, neither button changes.
        foreach (var MapLists in dic_MapSelectList)
        {
            int Count = 0;

            foreach (var Maps in MapLists.Value)
            {
                
                // 튜토리얼 구간
                if (NrTSingleton<PVP_UITutorial_Manager>.Instance.Limit_Open_UI(Maps.OpenTutorialKind, false))
                {
                    continue;
                }
                else if (NrTSingleton<PVP_UITutorial_Manager>.Instance.Limit_Open_UI(Maps.CloseTutorialKind, true))
                {
                    continue;
                }
                
                ++Count;
                // ~ 튜토리얼 구간
            }
            
            bool Check = (0 < Count) ? true : false;

            if (MapLists.Key == E_PVP_MAPTYPE.E_PVP_MAPTYPE_NORMAL)
            {
                dic_MapCategory[MapLists.Key].Btn_GuildBattle.gameObject.SetActive(Check);
                Btn_Limit_Open.gameObject.SetActive(!Check);
            }
        }
    }

    /// <summary>
    /// The close button is bound to this override. After base.Close, it requests page 1 of the room
    /// list and opens the room list dialog. Observer mode is cleared only when MasterLevel equals
    /// 97.
    /// </summary>
    public override void Close()
    {
        base.Close();

        // 방 목록 다시 요청 후 목록 창 열기
        GS_PVP_ROOMLIST_REQ RoomList = new GS_PVP_ROOMLIST_REQ();
        RoomList.i32CurPage = 1;
        PROTOCOL.SendPacket.GetInstance().SendObject(ePACKET_ID.GS_PVP_ROOMLIST_REQ, RoomList);

        UIFormManager.Instance.OpenUIForm<PVP_FreeRoomListDlg>("PVP_FreeRoomList2", TsLoadRequest.LoadType.None, "UI Root (2D)");

        // 진입시 옵저버 정보 초기화
        if (NrTSingleton<CUser>.Instance.MasterLevel == 97)
        {
            NrTSingleton<CUser>.Instance.IsObserveMode = false;
        }
    }

}
