/*
 * Drives a PvP panel that shows the player's exploit and cash totals and three tabbed grids
 * (General, Soldier, Building) of units that can be levelled up. BindUIControls must run first,
 * because it finds the controls by child name and builds GridList and the per-type cache
 * dictionaries that every later call reads. Init loads the grid prefabs, refreshes every grid and
 * selects the General tab. Open refreshes all grids again. UpdateInfo reads each unit's state from
 * MyInfoManager and the unit and level tables, fills the row, and caches its cash cost and level.
 * Row buttons then send a reinforcement request for that unit, paying with either exploit or cash.
 */
using Simulator;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PVP_MyInfoDlg : UIForm
{
    //.........................................................................................
    UILabel             Label_ExploitNumber;
    UILabel             Label_CashNumber;
    GameObject          Gameobj_GeneralAvailable;
    GameObject          Gameobj_SoldierAvailable;
    GameObject          Gameobj_BuildingAvailable;
    UILabel             Label_GeneralCount;
    UILabel             Label_SoldierCount;
    UILabel             Label_BuildingCount;
    UIButtonEx          Checkbox_General;
    UIButtonEx          Checkbox_Unit;
    UIButtonEx          Checkbox_Building;
    UIScrollView        Scroll_View;
    /// <summary>
    /// One dictionary per eInfoType, each keyed by unit kind: IT_CASH holds the cash shown on the
    /// cash button and IT_LEVEL holds the last level drawn. The array length comes from IT_MAX, and
    /// the dictionaries are created at the end of BindUIControls.
    /// </summary>
    Dictionary<int, int>[] m_ShowInfoList = new Dictionary<int, int>[(int)eInfoType.IT_MAX];
    /// <summary>
    /// Maps each tab's grid enum to its grid object under the scroll panel; UpdateInfo and
    /// OnClick_Tab index it directly, so all three entries must be added before either runs.
    /// </summary>
    Dictionary<MyInfoManager.eLevelUpGrid, GameObject> GridList = new Dictionary<MyInfoManager.eLevelUpGrid, GameObject>();

    //.........................................................................................
    public override void BindUIControls() {
        var winTransform = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
        UIButton Close_Btn = null;
        BindControl(winTransform, ref Close_Btn, "Button_Close");
        BindEvent(Close_Btn, Close);

        var infoTransfrom = NkUtil.GetChildNoRecursive(UIObject.transform, "MyInfo");
        var myExploitTransform = NkUtil.GetChildNoRecursive(infoTransfrom, "MyExploit");
        var myCashTransform = NkUtil.GetChildNoRecursive(infoTransfrom, "MyCash");
        BindControl(myExploitTransform, ref Label_ExploitNumber, "Label_ExploitNumber");
        BindControl(myCashTransform, ref Label_CashNumber, "Label_CashNumber");

        var tabTransform = NkUtil.GetChildNoRecursive(UIObject.transform, "Tab");
        BindControl(tabTransform, ref Checkbox_General, "Checkbox_General");
        BindEvent(Checkbox_General, OnClick_GeneralTab);
        // Each tab has an "Available" child that starts hidden; nothing in this class turns it
        // back on.
        Gameobj_GeneralAvailable = NkUtil.GetChildNoRecursive(Checkbox_General.transform, "Available").gameObject;
        Gameobj_GeneralAvailable.SetActive(false);

        BindControl(tabTransform, ref Checkbox_Unit, "Checkbox_Unit");
        BindEvent(Checkbox_Unit, OnClick_UnitTab);
        Gameobj_SoldierAvailable = NkUtil.GetChildNoRecursive(Checkbox_Unit.transform, "Available").gameObject;
        Gameobj_SoldierAvailable.SetActive(false);

        BindControl(tabTransform, ref Checkbox_Building, "Checkbox_Building");
        BindEvent(Checkbox_Building, OnClick_BuildingTab);
        Gameobj_BuildingAvailable = NkUtil.GetChildNoRecursive(Checkbox_Building.transform, "Available").gameObject;
        Gameobj_BuildingAvailable.SetActive(false);

        // The three grids are children of the drag panel, so a single scroll view serves all three
        // tabs.
        var ScrollViewTransform = NkUtil.GetChildNoRecursive(UIObject.transform, "LvUpDragPanel");
        Scroll_View = ScrollViewTransform.gameObject.GetComponent<UIScrollView>();
        var GeneralGrid = NkUtil.GetChildNoRecursive(ScrollViewTransform, "GeneralGrid");
        GridList.Add(MyInfoManager.eLevelUpGrid.General, GeneralGrid.gameObject);
        var UnitGrid = NkUtil.GetChildNoRecursive(ScrollViewTransform, "UnitGrid");
        GridList.Add(MyInfoManager.eLevelUpGrid.Soldier, UnitGrid.gameObject);
        var BuildingGrid = NkUtil.GetChildNoRecursive(ScrollViewTransform, "BuildingGrid");
        GridList.Add(MyInfoManager.eLevelUpGrid.Building, BuildingGrid.gameObject);

        for (int i = 0; i < (int)eInfoType.IT_MAX; ++i)
            m_ShowInfoList[i] = new Dictionary<int, int>();
    }
    public override void BindUIEvents() {
    }

    /// <summary>
    /// Fills the grids before choosing a tab, so OnClick_Tab repositions grids that already hold
    /// their rows.
    /// </summary>
    public override void Init() {
        AddInfo();
        OnClick_Tab(MyInfoManager.eLevelUpGrid.General);
    }

    public override void SetControl() {
    }

    public override void Update() {
        if (!UIObject.activeInHierarchy)
            return;
    }

    /// <summary>
    /// Refreshes every grid on each open so costs and levels reflect the current exploit, cash and
    /// unit data.
    /// </summary>
    public override void Open() {
        base.Open();

        UpdateInfo(true);
    }

    public override void Close() {
        base.Close();

        // After closing, the main PvP UI's notice is switched on only while the player has more
        // than zero exploit to spend.
        PVP_MainUIDlg mainUIDlg = UIFormManager.Instance.FindUIForm<PVP_MainUIDlg>("PVP_MainUI6");
        if (mainUIDlg)
            mainUIDlg.SetActiveMyInfoNotice(0 < NrTSingleton<CUser>.Instance.Exploit);
    }

    public override void Hide() {
        base.Hide();
    }

    public override void Show() {
        base.Show();
    }

    #region [ 병종 UI ]

    public void AddInfo()
    {
        // Each grid is populated from the "PVP_MyInfo" prefab settings before the first refresh;
        // UpdateInfo then reads each row's unit kind from its button data.
        NrTSingleton<PrefabControlSettings>.Instance.Load("PVP_MyInfo", "GeneralGrid", string.Empty, true);
        NrTSingleton<PrefabControlSettings>.Instance.Load("PVP_MyInfo", "UnitGrid", string.Empty, true);
        NrTSingleton<PrefabControlSettings>.Instance.Load("PVP_MyInfo", "BuildingGrid", string.Empty, true);

        UpdateInfo(true);
    }

    public void UpdateInfo(bool reposition) {
        // Refreshes every grid whose enum value lies between General and Building, stepping
        // through the integer values in order.
        for (int loop = (int)MyInfoManager.eLevelUpGrid.General; loop <= (int)MyInfoManager.eLevelUpGrid.Building; ++loop)
            UpdateInfo((MyInfoManager.eLevelUpGrid)loop, reposition);
    }

    /// <summary>
    /// Rows are the grid's existing children. A row is hidden when its button has no data, or when
    /// it is in the General grid and MyInfoManager has no general info for that kind. A row is also
    /// left unfilled when the unit table has no entry for its kind and level.
    /// </summary>
    public void UpdateInfo(MyInfoManager.eLevelUpGrid _type, bool reposition) {
        Transform gridTransform = GridList[_type].transform;

        for (int ii = 0; ii < gridTransform.childCount; ++ii)
        {
            Transform child = gridTransform.GetChild(ii);
            UIButtonEx btnEx = child.GetComponent<UIButtonEx>();

            // A row without data has no unit kind attached, so there is nothing to show in it.
            if(null == btnEx.data)
            {
                child.gameObject.SetActive(false);
                continue;
            }

            int iKind = (int)btnEx.data;
            if (_type == MyInfoManager.eLevelUpGrid.General)
            {
                Simulator.PVP_REINFORCEMENT_INFO general_inforamtion = NrTSingleton<MyInfoManager>.Instance.GetGeneralInfo(iKind);
                if (null == general_inforamtion)
                {
                    child.gameObject.SetActive(false);
                    continue;
                }
            }

            child.gameObject.SetActive(true);

            // Kind and level together select the RTS unit table entry, which supplies the sprite
            // code and the localized name used below.
            Simulator.PVP_REINFORCEMENT_INFO info = NrTSingleton<MyInfoManager>.Instance.GetInfo(iKind);
            int iLevel = info.Level;
            BaseTable.NrUnitInfo nrInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(iKind, iLevel, BaseTable.NrUnitInfoType.RTS);
            if (null == nrInfo)
                continue;

            int iMaxLevel = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetMaxLevel(iKind, BaseTable.NrUnitInfoType.RTS);
            // A unit counts as maxed once its level reaches or passes the table's max level; the
            // max-level block at the end of the loop overrides the costs and the bar.
            bool bMaxLevel = iLevel >= iMaxLevel ? true : false;

            NrPvPLevelUp nPvPLevelUp = NrTSingleton<TablePvPLevelUp>.Instance.Get(iLevel);
            NrPvPLevelUp nNextPvPLevelUp = NrTSingleton<TablePvPLevelUp>.Instance.Get(iLevel + 1);
            // Experience still needed is the next level's cumulative total minus the unit's
            // experience; for example, a next total of 160 with 130 earned gives 30.
            int iNextLevelUpExp = nNextPvPLevelUp.Total_Exp - info.Exp;

            // The exploit button shows the smaller of the needed experience and the player's
            // exploit, so with 30 needed and 12 exploit it reads 12.
            int iExpLvUpNumber = (iNextLevelUpExp > NrTSingleton<CUser>.Instance.Exploit) ? NrTSingleton<CUser>.Instance.Exploit : iNextLevelUpExp;


            // The table constant is the cash-per-experience multiplier used to turn the remaining
            // experience into a cash price.
            BaseTable.NrBattleConstant ncConstant = NrTSingleton<BaseTable.TableBattleConstant>.Instance.Get("PVP_MYINFO_EXPLOIT_RATE");
            // The price is rounded up whenever the product has a fractional part. For example, 25
            // experience at a rate of 0.3 gives 7.5, which is truncated to 7 and then raised to 8,
            // while an exact 9.0 stays 9.
            float fCashRate = (iNextLevelUpExp * ncConstant.Value);
            int iCashLvUpNumber = (int)(iNextLevelUpExp * ncConstant.Value);
            float fFloatingPoint = fCashRate - iCashLvUpNumber;
            iCashLvUpNumber = ((0 == fFloatingPoint) ? iCashLvUpNumber : (iCashLvUpNumber + 1));

            // The price never drops below 1, so a unit needing zero or very little experience
            // still costs one cash.
            if (iCashLvUpNumber < 1)
                iCashLvUpNumber = 1;

            // The cached value is capped by the player's cash. It can be 0 only when the player
            // has no cash, and OnClick_Cash checks for that 0 to open the shop prompt instead of
            // sending a request.
            int iLvUpCash = (iCashLvUpNumber > NrTSingleton<CUser>.Instance.Cash) ? NrTSingleton<CUser>.Instance.Cash : iCashLvUpNumber;
            AddInfoList(eInfoType.IT_CASH, iKind, iLvUpCash);
            

            // Events are rebound on every refresh, and each button's data is set to the kind so
            // the click handlers know which unit was clicked.
            Transform tfBtn_ExploitLvUp = NkUtil.GetChildNoRecursive(child, "Btn_ExploitLvUp");
            UIButtonEx btn_LvUp_Exploit = null;
            BindControl(tfBtn_ExploitLvUp, ref btn_LvUp_Exploit, "Btn_ExploitLvUp");
            btn_LvUp_Exploit.data = iKind;
            BindEvent(btn_LvUp_Exploit, OnClick_Exploit);
            UILabel label_LvUp_Exploit = null;
            BindControl(tfBtn_ExploitLvUp, ref label_LvUp_Exploit, "Label_LvupXpNumber");
            label_LvUp_Exploit.text = string.Format("{0}", iExpLvUpNumber);

            Transform tfBtn_CashLvUp = NkUtil.GetChildNoRecursive(child, "Btn_CashLvUp");
            UIButtonEx btn_LvUp_Cash = null;
            BindControl(tfBtn_CashLvUp, ref btn_LvUp_Cash, "Btn_CashLvUp");
            btn_LvUp_Cash.data = iKind;
            BindEvent(btn_LvUp_Cash, OnClick_Cash);
            UILabel label_LvUp_Cash = null;
            BindControl(tfBtn_CashLvUp, ref label_LvUp_Cash, "Label_LvupXpNumber");
            // The cash label reads back the value just cached, so it always matches what
            // OnClick_Cash checks.
            label_LvUp_Cash.text = string.Format("{0}", GetInfoList(eInfoType.IT_CASH, iKind));

            UISprite sprite_img = null;
            BindControl(child, ref sprite_img, "Sprite_face");
            // Buildings use their body sprite; generals and soldiers use their attack portrait,
            // both built from the unit table code.
            if (_type == MyInfoManager.eLevelUpGrid.Building)
                sprite_img.spriteName = string.Format("Body_{0}_01", nrInfo.Code);
            else
                sprite_img.spriteName = string.Format("Pot_{0}_attackMain", nrInfo.Code);

            UIButtonEx buttonEx = null;
            BindControl(sprite_img.transform, ref buttonEx, "Sprite_Btn");
            buttonEx.data = iKind;
            BindEvent(buttonEx, OnClickInfo);

            Transform tfLvBar_LvUpXp = NkUtil.GetChildNoRecursive(child, "BarUnder");
            UILabel label_textbar_LevelUpXP = null;
            BindControl(tfLvBar_LvUpXp, ref label_textbar_LevelUpXP, "Label_MoreXpText2");
            label_textbar_LevelUpXP.text = string.Format("{0}", iNextLevelUpExp);

            Transform tfLvText = NkUtil.GetChildNoRecursive(child, "BarUp");
            UILabel label_LvText_Name = null;
            BindControl(tfLvText, ref label_LvText_Name, "Label_Name");
            label_LvText_Name.text = ValtaNix.NTextManager.Instance.GetText(nrInfo.NameLangType, nrInfo.NameLangIDX);
            UILabel label_LvText_Level = null;
            BindControl(tfLvText, ref label_LvText_Level, "Label_Lv");
            label_LvText_Level.text = string.Format("Lv.{0}", iLevel);

            // 레벨업 여부 체크
            LevelUpCheck(iKind, iLevel);
            // LevelUpCheck runs just before this line, so it compares the level from the previous
            // refresh with the new one. The level is stored even when the panel is not visible, so
            // a level gained while hidden opens no popup later.
            AddInfoList(eInfoType.IT_LEVEL, iKind, iLevel);

            Transform tfLvBar_XpBar = NkUtil.GetChildNoRecursive(child, "XpBar");
            UISprite sprite_Lv_Bar = null;
            BindControl(tfLvBar_XpBar, ref sprite_Lv_Bar, "Sprite_Bar");
            // The bar fills by progress within the current level band; with band totals of 100 and
            // 160 and 130 experience, it shows (130-100)/(160-100) = 0.5.
            sprite_Lv_Bar.fillAmount = (float)(info.Exp - nPvPLevelUp.Total_Exp) / (nNextPvPLevelUp.Total_Exp - nPvPLevelUp.Total_Exp);

            // 레벨이 최대 레벨 이라면
            if (bMaxLevel)
            {
                // At max level both cost labels read 0, both level-up buttons are disabled, and
                // the bar is forced full, replacing the ratio set above.
                label_textbar_LevelUpXP.gameObject.SetActive(false);

                UILabel label_LvBar_MaxLevel = null;
                BindControl(tfLvBar_LvUpXp, ref label_LvBar_MaxLevel, "Label_MoreXpText1");
                label_LvBar_MaxLevel.text = ValtaNix.NTextManager.Instance.GetText("System", 224);

                UILabel label_LvBar_MaxLevel2 = null;
                BindControl(tfLvBar_LvUpXp, ref label_LvBar_MaxLevel2, "Label_MoreXpNum");
                label_LvBar_MaxLevel2.gameObject.SetActive(false);

                label_LvUp_Exploit.text = "0";
                label_LvUp_Cash.text = "0";

                Transform tfLevelMax = NkUtil.GetChildNoRecursive(child, "FullLv");
                if (null != tfLevelMax)
                    tfLevelMax.gameObject.SetActive(true);

                btn_LvUp_Exploit.isEnabled = false;
                btn_LvUp_Cash.isEnabled = false;
                sprite_Lv_Bar.fillAmount = 1.0f;
            }
        }

        // The totals are refreshed once per grid, after its rows, so they match the values used
        // for the cost labels.
        UpdateResource();

        // When reposition is true, the scroll view is re-enabled and reset, then the grid is laid
        // out and the panel redrawn so rows shown or hidden above are placed correctly.
        if (reposition)
        {
            Scroll_View.enabled = true;
            Scroll_View.ResetPosition();
            GridList[_type].GetComponent<UIGrid>().Reposition();
            UIObject.GetComponent<UIPanel>().Refresh();
        }
    }
    /// <summary>
    /// Exploit is shown as a plain number, and cash as N0 with group separators and no decimals.
    /// </summary>
    public void UpdateResource()
    {
        Label_ExploitNumber.text = string.Format("{0}", NrTSingleton<CUser>.Instance.Exploit);
        Label_CashNumber.text = string.Format("{0:N0}", NrTSingleton<CUser>.Instance.Cash);
    }
    private void LevelUpCheck(int iKind, int iLevel)
    {
        // The popup is shown only while the panel is visible.
        if (false == Visible) return;

        int iLastLevel = GetInfoList(eInfoType.IT_LEVEL, iKind);
        // A cached level of -1 means this kind has not been drawn before, so the first refresh
        // never opens the popup; only a strictly higher level than last time does.
        if (-1 != iLastLevel && iLastLevel < iLevel)
        {
            PVP_SelectedMyinfo dlg = UIFormManager.Instance.GetUIForm<PVP_SelectedMyinfo>("PVP_SelectedMyinfo", "UI Root (2D)");    
            if( dlg )
            {
                dlg.Initailize( iKind, true );
                dlg.Open();
            }		
        }
    }

    /// <summary>
    /// Opens the selected-unit detail form for the clicked kind, with the same form and flag
    /// pattern that LevelUpCheck uses on level-up but with false.
    /// </summary>
    private void OnClickInfo()
    {
        int iKind = (int)UIButtonEx.current.data;
        PVP_SelectedMyinfo dlg = UIFormManager.Instance.GetUIForm<PVP_SelectedMyinfo>("PVP_SelectedMyinfo", "UI Root (2D)");
        if(dlg)
        {
            dlg.Initailize(iKind, false);
            dlg.Open();
        }
    }

    /// <summary>
    /// Request type 0 pays with exploit; the level check happens inside the send method.
    /// </summary>
    private void OnClick_Exploit()
    {
        int iKind = (int)UIButtonEx.current.data;

        Send_GS_PVP_REINFORCEMENT_SET_REQ(iKind, 0);
    }

    private void OnClick_Cash()
    {
        int iKind = (int)UIButtonEx.current.data; 

       // The clicked button is delayed for 0.2 seconds to limit repeated cash requests.
       ButtonDelayManager.Instance.StartDelay(0.2f, UIButtonEx.current);

        string strAddMessageText = string.Empty;
        string strContext = string.Empty;

        // A cached cash of 0 means the player has no cash. A kind missing from the cache returns
        // -1 and still reaches the request.
        int iCash = GetInfoList(eInfoType.IT_CASH, iKind);
        if (iCash == 0)
        {
            // Only players at master level 100 or higher get the message box that leads to the
            // shop; others get no feedback and no request.
            if (NrTSingleton<CUser>.Instance.MasterLevel >= 100)
            {
                strAddMessageText = ValtaNix.NTextManager.Instance.GetText("System", "357", string.Empty); ;
                strContext = ValtaNix.NTextManager.Instance.GetText("System", "18", string.Empty); ;

                NrTSingleton<MessageBox>.Instance.SetMessage(
                    MessageBox.Type.MESSAGEBOX_TYPE1, OnClickMoveCashShap, null,
                    strAddMessageText, strContext, null);               
            }
            return;
        }

        Send_GS_PVP_REINFORCEMENT_SET_REQ(iKind, 1);
    }

    private void OnClick_Cash_OK(string strKind)
    {
        Send_GS_PVP_REINFORCEMENT_SET_REQ(int.Parse(strKind), 1);
    }

    /// <summary>
    /// Message box callback; it closes this panel before opening the build-select form on its
    /// treasure tab.
    /// </summary>
    private void OnClickMoveCashShap(string strData)
    {
        Close();

        PVP_BuildSelectDlg kDlg = UIFormManager.Instance.OpenUIForm<PVP_BuildSelectDlg>("PVP_BuildSelect_New2", TsLoadRequest.LoadType.None, "UI Root (2D)");

        kDlg.SetDefaultTab(PVP_BuildSelectDlg.eTabType.TT_TREASURE);
    }

    /// <summary>
    /// 유닛 강화 요청
    /// </summary>
    /// <param name="_kind"></param>
    /// <param name="_type"></param>
    private void Send_GS_PVP_REINFORCEMENT_SET_REQ(int _kind, byte _type)
    {
        // Maxed units show a PvP system message and send nothing, which also covers clicks on rows
        // drawn before the unit maxed.
        PVP_REINFORCEMENT_INFO info = NrTSingleton<MyInfoManager>.Instance.GetInfo(_kind);
        int iMaxLevel = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetMaxLevel(_kind, BaseTable.NrUnitInfoType.RTS);
        if( info.Level >= iMaxLevel )
        {
            GlobalFunc.SetSystemMessage( ValtaNix.NTextManager.Instance.GetText( "PvP", 609 ), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0 );
            return;
        }

        // Kind selects the unit, Type is 0 for exploit or 1 for cash, and MasterOrder is always
        // false from this panel.
        PROTOCOL.GAME.GS_PVP_REINFORCEMENT_SET_REQ packet = new PROTOCOL.GAME.GS_PVP_REINFORCEMENT_SET_REQ();
        packet.Kind = _kind;
        packet.Type = _type;
        packet.MasterOrder = false;

        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_REINFORCEMENT_SET_REQ, packet);
    }

    /// <summary>
    /// Inserts or overwrites, so each kind holds only its latest value per info type.
    /// </summary>
    private void AddInfoList(eInfoType eType, int iKey, int iData)
    {
        if (m_ShowInfoList[(int)eType].ContainsKey(iKey))
            m_ShowInfoList[(int)eType][iKey] = iData;
        else
            m_ShowInfoList[(int)eType].Add(iKey, iData);
    }
    /// <summary>
    /// Returns -1 for unknown kinds; LevelUpCheck treats -1 as "never drawn", and OnClick_Cash
    /// treats it as not-zero, so it still sends.
    /// </summary>
    private int GetInfoList(eInfoType eType, int iKey)
    {
        if (m_ShowInfoList[(int)eType].ContainsKey(iKey))            
            return m_ShowInfoList[(int)eType][iKey];
        return -1;
    }

    private enum eInfoType
    {
        IT_CASH,
        IT_LEVEL,
        /// <summary>
        /// Count marker that sizes m_ShowInfoList, not a real info type.
        /// </summary>
        IT_MAX,
    };
#endregion [ 병종 UI ]

    /// <summary>
    /// Shows only the selected grid, hides the other two, then lays out the selected grid and
    /// resets the shared scroll view to its start.
    /// </summary>
    private void OnClick_Tab(MyInfoManager.eLevelUpGrid _type)
    {
        foreach (var list in GridList)
        {
            var key = list.Key;
            var grid = list.Value;
            bool enabled = key == _type ? true : false;

            grid.SetActive(enabled);
        }

        GridList[_type].GetComponent<UIGrid>().Reposition();

        Scroll_View.enabled = true;
        Scroll_View.ResetPosition();
    }

    private void OnClick_GeneralTab()
    {
        OnClick_Tab(MyInfoManager.eLevelUpGrid.General);
	}
	
	private void OnClick_UnitTab()
	{
        OnClick_Tab(MyInfoManager.eLevelUpGrid.Soldier);
    }

	private void OnClick_BuildingTab()
	{
        OnClick_Tab(MyInfoManager.eLevelUpGrid.Building);
    }
}
