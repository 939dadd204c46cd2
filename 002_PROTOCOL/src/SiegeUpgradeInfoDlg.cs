/*
 * Shows a siege upgrade panel with a grid that has one row per kind in the siege upgrade table,
 * plus a detail area for the selected kind. Init adds row instances so the grid has enough
 * children. Open then takes the initial selection from the current work of building kind 15, and
 * update_siege fills every row before calling onclick_select to fill the detail area. Row clicks,
 * the cost button and the cash button all share the select_kind and palace fields. Update
 * refreshes the timer and cash labels every 100 ms while the selected kind is the one the building
 * is working on.
 */
using PROTOCOL.GAME;
using System;
using System.Linq;
using UnityEngine;

public class SiegeUpgradeInfoDlg : UIForm
{
    public static string UI_NAME = "siegeupgradeinfo_new";

    UIGrid grid_siegelist;

    /// <summary>
    /// Kind shown in the detail area; set by Open and by row clicks, read by the cost and cash
    /// handlers, and replaced by the first table kind when zero or below.
    /// </summary>
    int select_kind;

    /// <summary>
    /// Building of kind 15 fetched in Open; its work kind marks which siege kind is upgrading, and
    /// its completion time drives the cash cost.
    /// </summary>
    CTerritoryBuilding palace;

    UILabel label_select_cost;
    UILabel label_select_cash;

    UIButtonEx btn_cost;
    UIButtonEx btn_cash;  

    UILabel label_make_time;
    UILabel label_time;
    UILabel label_time_next;
    UILabel label_text;
    UILabel label_text_1;

    UISprite sprite_face;

    /// <summary>
    /// Time of the last throttled refresh; SetControl resets it, so the first refresh comes at
    /// least 100 ms after setup.
    /// </summary>
    DateTime lastUpdated;

    public override void Init()
    {
        InitSiege();
    }
    public override void SetControl()
    {
        lastUpdated = DateTime.Now;
    }
    public override void Update()
    {
        // Compared in whole milliseconds: with last at 1000 and now at 1099 the method returns
        // early; at 1100 the labels refresh and lastUpdated moves to now.
        long now = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
        long last = lastUpdated.Ticks / TimeSpan.TicksPerMillisecond;
        const long elapsed = 100;
        if (now < last + elapsed)
            return;
        lastUpdated = DateTime.Now;
        UpdateUpgradeTime();
    }
    public override void BindUIControls()
    {
        // Controls are found by child name under fixed roots; the two Label_UpgradeCost labels
        // share a name but are looked up under different button transforms, so they are distinct.
        var win = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");

        UIButton btnClose = null;
        BindControl(win, ref btnClose, "Button_Close");
        BindEvent(btnClose, Close);

        var dragPanel = NkUtil.GetChildNoRecursive(UIObject.transform, "DragPanel");
        BindControl(dragPanel, ref grid_siegelist, "Grid_SiegeList");

        var enchantMode = NkUtil.GetChildNoRecursive(UIObject.transform, "EnchantMode");
        var button_cost = NkUtil.GetChildNoRecursive(enchantMode, "Button_Cost");
        BindControl(enchantMode, ref btn_cost, "Button_Cost");
        BindControl(button_cost, ref label_select_cost, "Label_UpgradeCost");
        BindEvent(btn_cost, onclick_cost);

        var button_cash = NkUtil.GetChildNoRecursive(enchantMode, "Button_Cash");
        BindControl(enchantMode, ref btn_cash, "Button_Cash");
        BindControl(button_cash, ref label_select_cash, "Label_UpgradeCost");
        BindEvent(btn_cash, onclick_cash);       

        var stat = NkUtil.GetChildNoRecursive(enchantMode, "Stat");
        BindControl(stat, ref label_time, "Label_HPNum");
        BindControl(stat, ref label_time_next, "Label_HPNum2");
        BindControl(stat, ref label_text_1, "Label_HPText");

        var time = NkUtil.GetChildNoRecursive(enchantMode, "Time");
        BindControl(time, ref label_make_time, "Label_MakeTime");

        BindControl(enchantMode, ref sprite_face, "Sprite_Port");

        var selectedItem = NkUtil.GetChildNoRecursive(UIObject.transform, "Selectedsiege");
        BindControl(selectedItem, ref label_text, "Label_Name");
    }
    public override void Open()
    {
        base.Open();

        palace = NrTSingleton<CTerritory>.Instance.GetBuildingFromKind(15);

        // The kind the building is currently working on becomes the initial selection.
        select_kind = palace.GetWorkKind();   

        int currentSiegeLevel = NrTSingleton<CTerritory>.Instance.GetSiegeLevel(select_kind);
        NrSiegeUpgradeInfo siegeinfo = NrTSingleton<TableSiegeUpgradeInfo>.Instance.Get(select_kind, currentSiegeLevel);

        // If the table has no entry for that kind at its current level, the first table kind is
        // selected instead.
        if (siegeinfo == null)
        {
            select_kind = NrTSingleton<TableSiegeUpgradeInfo>.Instance.KindList[0];
        }

        // Must run after select_kind is set, because it ends by calling onclick_select, which
        // reads it.
        update_siege();
    }
    public void InitSiege()
    {     
        var siegeList = NrTSingleton<TableSiegeUpgradeInfo>.Instance.KindList;
        var unitListItem = Load_Non_Instantiate("Interface/SiegeList", "UI Root (2D)", TsLoadRequest.LoadType.None);
        var res = unitListItem as GameObject;
        // Only adds rows. With 5 kinds and 3 prefab children, the loop runs for i = 5 and i = 4
        // and adds 2; with 5 or more children it adds nothing and removes nothing.
        var defLength = grid_siegelist.gameObject.transform.childCount;

        for (var i = siegeList.Count; i > defLength; i--)
        {
            NGUITools.AddChild(grid_siegelist.gameObject, res);
        }
    }

    void UpdateUpgradeTime()
    {
        if (palace == null)
            return;
        
        if (palace.GetWorkUnitKind() == select_kind)
        {
            // 업그레이드 시간 출력
            label_make_time.text = PublicMethod.ConvertTimeShortString((int)palace.GetWorkRemainTime());
            long cash = GlobalFunc.GetCostZemFromBuild(palace.GetCompleteTime() - PublicMethod.time());          
            label_select_cash.text = string.Format("{0:N0}[-]", cash);
        }
    }
    public void update_siege()
    {
        var siegeList = NrTSingleton<TableSiegeUpgradeInfo>.Instance.KindList;

        // Grid child list_id shows table kind list_id, so the grid must have at least
        // KindList.Count children in the same order.
        for (int list_id = 0; list_id < siegeList.Count; ++list_id)
        {
            int kind = siegeList[list_id];

            int level = NrTSingleton<CTerritory>.Instance.GetSiegeLevel(kind);

            Transform list = grid_siegelist.gameObject.transform.GetChild(list_id);

            NrSiegeUpgradeInfo siege_info = NrTSingleton<TableSiegeUpgradeInfo>.Instance.Get(kind, level);
            // A null next-level entry means the kind is at its last table level; this chooses
            // between the required-level text and the max-level label below.
            NrSiegeUpgradeInfo siege_info_next = NrTSingleton<TableSiegeUpgradeInfo>.Instance.Get(kind, level + 1);
            // Kinds with no entry at their current level are logged and skipped, so their row
            // keeps whatever it showed before.
            if(siege_info == null)
            {
                Debug.LogError("Wrong Info kind: " + kind + " _level: " + level);
                continue;
            }
             
            //name
            UILabel labelname = null;
            BindControl(list, ref labelname, "Label_Name");
            labelname.text = siege_info.name;

            //face
            UISprite spriteface = null;
            BindControl(list, ref spriteface, "Sprite_Face");
            spriteface.spriteName = string.Format("Pot_{0}", siege_info.upgrade_img);

            //level
            UILabel labellevel = null;
            BindControl(list, ref labellevel, "Label_Lv");
            labellevel.text = string.Format("Lv.{0}", level);

            //upgradeing siege kind
            var upgradingKind = get_upgrading_siege();           

            //upgradeing text
            var con = upgradingKind == kind ? true : false;
            UILabel labelupgradeing = null;
            BindControl(list, ref labelupgradeing, "Label_UpgradingText");          
            labelupgradeing.gameObject.SetActive(con); 

            //select siege kind
            UIButtonEx btn = list.GetComponent<UIButtonEx>();
            // The row button carries its kind in data, and onclick_select reads it when the row is
            // clicked.
            BindEvent(btn, onclick_select);
            btn.data = kind;

            int errorcode ;
            bool check_limit_contentlimit;
            bool check_limit_req_building_level;
            bool check_limit_upgrade_cash;
            bool check_limit_upgrade_money;

            // Called with both trailing flags true here; onclick_select passes false, false and
            // onclick_cost passes true, false. The black back dims the row when upgrading is not
            // possible, and the required-level label shows only when the building level is the
            // blocking limit.
            bool enable = CTerritory.Instance.CanSiegeUpgrade(palace, kind, out errorcode,   out check_limit_contentlimit,  out check_limit_req_building_level, out check_limit_upgrade_cash, out check_limit_upgrade_money, true, true);
          
            //black back
            Transform blackback = NkUtil.GetChildNoRecursive(list, "Sprite (BlackBack)");
            blackback.gameObject.SetActive(!enable);

            UILabel labelRequireLevel = null;
            BindControl(list, ref labelRequireLevel, "Label_RequireLevel");
            labelRequireLevel.gameObject.SetActive(check_limit_req_building_level);

            UILabel labelmaxlevel = null;
            BindControl(list, ref labelmaxlevel, "Label_MaxLevel");
       
            if(siege_info_next != null)
            {
                string str_txt = ValtaNix.NTextManager.Instance.GetText("System", "65");
                string str = string.Empty;
                // Puts the building level required by the next level into the text's param
                // placeholder.
                CTextParser.Instance.ReplaceParam(ref str, str_txt, "param", siege_info_next.require_building_level);

                labelRequireLevel.text = str;
                labelmaxlevel.gameObject.SetActive(false);
            }
            else
            {
                labelRequireLevel.gameObject.SetActive(false);
                labelmaxlevel.gameObject.SetActive(true);
            }

            // 임시 수정. 제한
            {
                // When a PALACE_LEVEL content limit exists and its PARAM_1 equals this row's
                // level, the max-level label is shown even if the table has a higher level.
                var db = NrTSingleton<TableContentlimit>.Instance.Get("PALACE_LEVEL");
                if (db != null && level == db.PARAM_1)
                {
                    labelRequireLevel.gameObject.SetActive(false);
                    labelmaxlevel.gameObject.SetActive(true);
                }            
            }           
        }

        // Refreshes the detail area once every row has been rebuilt; with no current button, it
        // keeps the existing select_kind.
        onclick_select();
    }

    int get_upgrading_siege()
    {
        if (palace == null)
            return 0;
        // Returns 0 when there is no palace, which matches no row kind, so no upgrading text is
        // shown.
        return palace.GetWorkKind();
    }
    void onclick_select()
    {       
        GameObject inst = null;
        // A row click makes UIButtonEx.current that row, and its data holds the kind; a direct
        // call leaves select_kind as it is.
        if (UIButtonEx.current != null)
        {
            inst = UIButtonEx.current.gameObject;
            UIButtonEx btn = inst.GetComponent<UIButtonEx>();
            if (btn.data != null)            
                select_kind = (int)btn.data;          
        }
        if (select_kind <= 0)         
            select_kind = (int)NrTSingleton<TableSiegeUpgradeInfo>.Instance.KindList[0];      

        int currentSiegeLevel = NrTSingleton<CTerritory>.Instance.GetSiegeLevel(select_kind);

        NrSiegeUpgradeInfo siege_info = NrTSingleton<TableSiegeUpgradeInfo>.Instance.Get(select_kind, currentSiegeLevel);
        NrSiegeUpgradeInfo siege_info_next = NrTSingleton<TableSiegeUpgradeInfo>.Instance.Get(select_kind, currentSiegeLevel + 1);

        // siege_info is dereferenced here, so the selected kind needs a table entry at its current
        // level.
        label_text.text = siege_info.name;
        label_text_1.text = siege_info.name;

        // With a next level, the stat labels show the current and next param as durations, and the
        // make-time label shows the next level's upgrade time. At the last level, both stat labels
        // show the current value.
        if (siege_info_next != null)
        {
            label_time.text = PublicMethod.ConvertTimeShortString((int)siege_info.param);
            label_time_next.text = PublicMethod.ConvertTimeShortString((int)siege_info_next.param);
            label_make_time.text = PublicMethod.ConvertTimeShortString(siege_info_next.upgrade_time);
        }
        else
		{
            label_time.text = PublicMethod.ConvertTimeShortString((int)siege_info.param);
            label_time_next.text = PublicMethod.ConvertTimeShortString((int)siege_info.param);
        }        

        int errorcode;
        bool check_limit_contentlimit;
        bool check_limit_req_building_level;
        bool check_limit_upgrade_cash;
        bool check_limit_upgrade_money;

        // The result here only picks the cost color: light when upgrading is possible, red when it
        // is not.
        bool enable = CTerritory.Instance.CanSiegeUpgrade(palace, select_kind, out errorcode, out check_limit_contentlimit, out check_limit_req_building_level, out check_limit_upgrade_cash, out check_limit_upgrade_money, false, false);

       
        bool end = siege_info_next == null ? true : false;

        // At the last level the shown cost is 0, and the cost button is hidden and disabled.
        long upgradeCost = siege_info_next == null ? 0 : siege_info_next.upgrade_cost;

        string str = string.Empty;

        if (enable)       
            str = string.Format("[FFEFDA]{0:N0}[-]", upgradeCost);      
        else 
            str = string.Format("[FF4545]{0:N0}[-]", upgradeCost);

        label_select_cost.text = str;
    
        btn_cash.gameObject.SetActive(false);
        btn_cost.gameObject.SetActive(! end);
        btn_cost.isEnabled = !end;

        label_make_time.gameObject.SetActive(!end);

        // When the selected kind is the one being upgraded, the cash button replaces the cost
        // button, and Update keeps its label current.
        if (select_kind == get_upgrading_siege())
        {
            btn_cash.gameObject.SetActive(true);
            btn_cost.gameObject.SetActive(false);
        }

        // Sprite_Port
        string file_name = string.Concat("ArtResources/UI/Atlas/Img_", siege_info.upgrade_img);
        GameObject inst2 = TsLoaderManager.Instance.Load_Object(file_name.ToString(), TsLoadRequest.LoadType.None);
        if (null != inst2)
        {
            UIAtlas atlas = inst2.GetComponent<UIAtlas>();
            if (null != atlas)
            {
                sprite_face.atlas = atlas;
                sprite_face.spriteName = string.Concat("Img_", siege_info.upgrade_img);
            }
        }
    }

    void onclick_cost()
    {
        if (palace == null)
            return;

        int errorcode;
        bool check_limit_contentlimit;
        bool check_limit_req_building_level;
        bool check_limit_upgrade_cash;
        bool check_limit_upgrade_money;

        // If upgrading is blocked, the first matching case picks the response: a positive
        // errorcode, then the building-level limit, then a building that is already busy.
        bool enable = CTerritory.Instance.CanSiegeUpgrade(palace, select_kind, out errorcode, out check_limit_contentlimit, out check_limit_req_building_level, out check_limit_upgrade_cash, out check_limit_upgrade_money, true, false);

        if (enable)
        {
            // 자원소비
            var form = UIFormManager.Instance.GetUIForm<UpgradeNoticeDlg>("UpgradeNotice_New", "UI Root (2D)");
            if (null != form)
            {
                // The string siege,kind travels with the notice dialog so that its confirmation
                // knows which kind to upgrade.
                string userdata = string.Format("siege,{0}", select_kind);
              
                string str = ValtaNix.NTextManager.Instance.GetText("System", "458");

                form.SetMessageSiege(palace, select_kind ,userdata, str);
                form.Open();
            }
        }
        else if (errorcode > 0)
        {                
            // A positive errorcode leads to an offer to finish the building's current work with
            // cash. The building index and the cost are packed into userdata for
            // on_siege_upgrade_complete_yes.
            int cashToFinish = GlobalFunc.GetCostZemFromBuild(palace.GetCompleteTime() - PublicMethod.time());

            string userdata = (palace.IDX).ToString() + "," + cashToFinish.ToString();
            string str1 = ValtaNix.NTextManager.Instance.GetText("Interface", "1529");
            string str2 = ValtaNix.NTextManager.Instance.GetText("System", "457");            
            NrTSingleton<MessageBox>.Instance.SetCashMessage(on_siege_upgrade_complete_yes, null, str1, str2, cashToFinish, userdata);
        }
        else if (check_limit_req_building_level)
        {
            string str1 = ValtaNix.NTextManager.Instance.GetText("System", "221");
            string msg = string.Empty;
            CTextParser.Instance.ReplaceParam(ref msg, str1, "param", palace.buildinginfo.Name);
            GlobalFunc.SetSystemMessage(msg, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0);
        }  
        else if (palace.GetWorkCommand() == GameDef.eCOMMAND_TYPE.eCOMMAND_TYPE_CONSTRUCT || palace.GetWorkCommand() == GameDef.eCOMMAND_TYPE.eCOMMAND_TYPE_UPGRADE || palace.GetWorkCommand() == GameDef.eCOMMAND_TYPE.eCOMMAND_TYPE_PLUNDER_VALUE)
        {
            // Shown when the building is already constructing, upgrading or running the
            // plunder-value command.
            GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("Interface", "1303"), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0);//MaxUpGradeCount
        }
    }

    void on_siege_upgrade_complete_yes(string userdata)
    {       
        // Expects index,cost; for example 42,300 gives building 42 and a cost of 300. Both parts
        // are parsed with int.Parse, which throws on non-numeric text.
        string[] param = userdata.Split(',');

        long buildingIdx = int.Parse(param[0]);
        int cashToFinish = int.Parse(param[1]);
                
        // dele_goto_cashshop is passed as the callback, and it closes this form.
        NrTSingleton<TerritoryWorker>.Instance.tryToFinshSiegeUpgrade(             
            NrTSingleton<CTerritory>.Instance.GetBuilding(buildingIdx),
            cashToFinish,
            dele_goto_cashshop
        );
    }

    void dele_goto_cashshop()
    {
        Close();
    }

    void onclick_cash()
    {
        // Recomputes the finish cost from the remaining time and goes straight to the finish
        // request, without the message box used in onclick_cost.
        int cashToFinish = GlobalFunc.GetCostZemFromBuild(palace.GetCompleteTime() - PublicMethod.time());

        string msg1 = string.Empty;
        msg1 = ValtaNix.NTextManager.Instance.GetText("System", "457");
        string str = ValtaNix.NTextManager.Instance.GetText("System", "160");

        string userdata = (palace.IDX).ToString() + "," + cashToFinish.ToString();
        on_siege_upgrade_complete_yes(userdata);
    }
}
