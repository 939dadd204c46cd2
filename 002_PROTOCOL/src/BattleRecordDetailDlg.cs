/*
 * Shows the detail view of one plunder battle record: the opponent header, the units and supply
 * items that were used, and the booty taken. BindUIControls finds the controls, builds one
 * UsedUnitInfo per numbered unit slot and clones the booty slot template. set_plunderid sends the
 * detail request, shows the loading spinner and stores the viewer's user ID. set_data must come
 * after it, because it compares the attacker ID against that stored ID to choose the attacker or
 * defender view of every field. set_data also stores the record on the replay and revenge buttons
 * and the opponent ID on the visit button, and the click handlers later read them back.
 */
using static GameDef;
using Teldetec.Framework.Stage;
using ValtaNix;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using RPU;
using Simulator;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleRecordDetailDlg : UIForm
{
    const int BOOTY_HORSE = 1;//말
    const int BOOTY_PRISONER = 1;//포로 

    private UIButtonEx btn_close;
    private UIButtonEx btn_replay;
    private UILabel lb_replay;
    private UIButtonEx btn_revenge;
    private UIButtonEx btn_visit;
    /// <summary>
    /// Share button; it stays clickable only when Open finds the player in a guild while the battle
    /// record list form is visible.
    /// </summary>
    private UIButtonEx m_BtnShader;		// 공유하기 버튼!

    private UILabel lb_name;
    private UILabel lb_time;
    private Transform trans_attack;
    private Transform trans_defense;
    private UISprite spr_rankinggroup;
    private UILabel lb_resource;
    private UILabel lb_score;
    private UILabel lb_destroy;
    private UILabel lb_replay_filename;
    private UILabel lb_guildName;
    private UIScrollView sv_usedunit;
    private UIGrid grid_usedunit;
    private UIGrid grid_Booty;//획득 전리품 그리드!

    private UIToggle toggle_UsedUnit;
    private UIButtonEx btn_UsedUnit;

    private Transform Trans_BootyTitle;
    private UIToggle toggle_Booty;
    private UIButtonEx btn_Booty;

    /// <summary>
    /// One entry per UsedUnitSprite slot found in the prefab; set_data fills units first, then
    /// supply items, from this same list.
    /// </summary>
    private List<UsedUnitInfo> usedunit_infos = new List<UsedUnitInfo>();

    /// <summary>
    /// Holds the controls of one used-unit slot, which shows either a unit (portrait, level, count,
    /// space per unit) or a supply item (icon, item level, count).
    /// </summary>
    public class UsedUnitInfo
    {
        public Transform trans;
        public UISprite spr_portrait;
        public UILabel lb_num;
        public UILabel lb_level;
        public UILabel Label_UsePopulationNum; // 사용인구 수!
    }

    /// <summary>
    /// Holds the controls of one booty slot; GameObj_Root is toggled to show or hide the whole
    /// slot.
    /// </summary>
    public class BootyInfo_UI
    {
        public GameObject GameObj_Root;  // 하위에 있는 객체 관리는 여기서!
        public UISprite Sprite_Pot;
        public UILabel Label_Num;
    }

    private UILabel lb_population;
    private UISprite spr_face;
    private UITexture tex_face;
    /// <summary>
    /// Record ID saved by set_plunderid; OnClick_Shader_Yes sends it as the replay chat message.
    /// </summary>
    private long m_i64PlundleID;
    /// <summary>
    /// Viewer's own user ID, saved by set_plunderid; set_data uses it to decide whether the viewer
    /// was the attacker.
    /// </summary>
    private long m_i64UserID;
    private List<BootyInfo_UI> list_BootyInfos = new List<BootyInfo_UI>();

    public override void BindUIControls()
    {
        NrTSingleton<PrefabControlSettings>.Instance.UnLoad("BattleRecord_Detail", "Grid_UsedUnit");
        // The used-unit grid prefab is unloaded and then loaded again before any control is looked
        // up under UIObject.
        NrTSingleton<PrefabControlSettings>.Instance.Load("BattleRecord_Detail", "Grid_UsedUnit", null, true);

        BindControl(UIObject.transform, ref this.lb_replay_filename, "Label_ReplayCode");

        BindControl(UIObject.transform, ref this.lb_population, "Label_Population");// 인구수 UI!!

        Transform tWin = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
        BindControl(tWin, ref this.btn_close, "CloseButton");
        BindControl(tWin, ref this.btn_replay, "Btn_Replay");
        BindControl(tWin, ref this.btn_revenge, "Btn_Revenge");
        BindControl(tWin, ref this.btn_visit, "Btn_Visit");
        BindControl(tWin, ref this.btn_visit, "Btn_Visit");
        BindControl(tWin, ref this.m_BtnShader, "Btn_Share");		// 공유하기 버튼!
        BindControl(this.btn_replay.transform, ref this.lb_replay, "Label");

        Transform tTitle = NkUtil.GetChildNoRecursive(UIObject.transform, "Title");
        BindControl(tTitle, ref this.lb_name, "Label_Target");
        BindControl(tTitle, ref this.lb_time, "Label_receiveTime");
        BindControl(tTitle, ref this.spr_face, "Sprite_TargetFace");
        // A UITexture is placed on the face sprite's own GameObject, reusing it if one exists,
        // with the same pivot, depth and size. A downloaded portrait texture can then cover
        // exactly the sprite's area, and UpdateUserPortrait switches between the two.
        if (null != this.spr_face)
        {
            this.tex_face = this.spr_face.gameObject.GetComponent<UITexture>();
            if (null == this.tex_face)
            {
                this.tex_face = this.spr_face.gameObject.AddComponent<UITexture>();
            }

            this.tex_face.pivot = this.spr_face.pivot;
            this.tex_face.depth = this.spr_face.depth;
            this.tex_face.SetDimensions(this.spr_face.width, this.spr_face.height);
        }

        this.trans_attack = NkUtil.GetChildNoRecursive(tTitle, "TextBox_Attack");
        this.trans_defense = NkUtil.GetChildNoRecursive(tTitle, "TextBox_Defence");
        BindControl(tTitle, ref this.spr_rankinggroup, "Sprite_TargetGrade");
        Transform tResource = NkUtil.GetChildNoRecursive(tTitle, "Resource1");
        BindControl(tResource, ref this.lb_resource, "Label_Resource1Qty");
        Transform tEnemyScore = NkUtil.GetChildNoRecursive(tTitle, "EnemyScore");
        BindControl(tEnemyScore, ref this.lb_score, "Label_Score");
        BindControl(tTitle, ref this.lb_destroy, "Label_DstroyRate");
        BindControl(tTitle, ref this.lb_guildName, "Label_GuildName");

        // toggle : back_with_line* 겹침 -> collider 있는거에
        Transform tUsedUnitTitle = NkUtil.GetChildNoRecursive(tTitle, "Label_UsedUnitTitle");
        // The toggle and the button are both bound to the same "Sprite_bg" object, so one click
        // reaches both the toggle state and OnClick_UsedUnit.
        BindControl(tUsedUnitTitle, ref this.toggle_UsedUnit, "Sprite_bg");
        BindControl(tUsedUnitTitle, ref this.btn_UsedUnit, "Sprite_bg");

        // 전리품 토글 버튼 설정!
        Trans_BootyTitle = NkUtil.GetChildNoRecursive(tTitle, "Label_BootyTitle");
        BindControl(Trans_BootyTitle, ref this.toggle_Booty, "Sprite_bg");
        BindControl(Trans_BootyTitle, ref this.btn_Booty, "Sprite_bg");
        
        Transform tUsedUnitPanel = NkUtil.GetChildNoRecursive(UIObject.transform, "UsedUnitPanel");
        this.sv_usedunit = tUsedUnitPanel.GetComponent<UIScrollView>();

        Transform tGridUsedUnit = NkUtil.GetChildNoRecursive(tUsedUnitPanel, "Grid_UsedUnit");
        this.grid_usedunit = tGridUsedUnit.GetComponent<UIGrid>();

        // Collects slots named UsedUnitSprite01, UsedUnitSprite02, … until a name is not found, so
        // the slot count comes from the prefab. The D2 format pads to two digits: i=1 gives
        // "UsedUnitSprite01" and i=10 gives "UsedUnitSprite10".
        for (int i = 1; ; i++)
        {
            string spriteName = string.Format("UsedUnitSprite{0:D2}", i);
            Transform tUsedUnitSprite = NkUtil.GetChild(tGridUsedUnit, spriteName);
            if (null == tUsedUnitSprite)
            {
                break;
            }

            UsedUnitInfo info = new UsedUnitInfo();
            info.trans = tUsedUnitSprite;

            BindControl(tUsedUnitSprite, ref info.spr_portrait, "Sprite_face");
            BindControl(tUsedUnitSprite, ref info.lb_num, "Label_commonCount");
            BindControl(tUsedUnitSprite, ref info.lb_level, "Label_UnitLevel");
            BindControl(tUsedUnitSprite, ref info.Label_UsePopulationNum, "Label_UsePopulationNum");// 사용 인구 수!!
            this.usedunit_infos.Add(info);
        }

        BindControl(tUsedUnitPanel, ref this.grid_Booty, "Grid_BootySprite");// 전리품 그리드

        //!----------------------------------------
        // 보급품 / 포로 / 말은 고정 개수!
        //!----------------------------------------
        grid_Booty.gameObject.SetActive(true);
        SetControlBootyList();
    }

    /// <summary>
    /// Turns the first child of the booty grid into five slots. The template is hidden, five clones
    /// are added under the same parent, and the first five children are renamed Booty_01 to
    /// Booty_05 and bound. If the template was the only child, the grid holds six children, the
    /// template at index 0 is one of the five bound slots, and the sixth keeps the copied name.
    /// </summary>
    void SetControlBootyList()
    {
        Transform transTemp = grid_Booty.transform.GetChild(0);

        if (transTemp == null)
        {
            NDebug.LogError("Transform is null");
            return;
        }

        // The template is hidden before cloning, so every clone starts hidden as well;
        // Set_UI_Booty activates only the slots it fills.
        transTemp.gameObject.SetActive(false);

        //!----------------------------------
        // 말 / 포로 / 보급품 슬롯 복사!!
        //!----------------------------------
        int CopyNum = 5;// 전리품 표시할 최대 개수!
        Copy_Grid_GameObject(transTemp, CopyNum);

        //!----------------------------------
        for (int i = 0; i < CopyNum; i++)
        {
            GameObject NewObj = grid_Booty.transform.GetChild(i).gameObject;
            if (null == NewObj)
                continue;

            NewObj.name = string.Format("{0}_{1:D2}", "Booty", (i + 1));
            BootyInfo_UI BInfo = new BootyInfo_UI();
            BInfo.GameObj_Root = NewObj;
            BindControl(NewObj.transform, ref BInfo.Label_Num, "Label_commonCount");
            BindControl(NewObj.transform, ref BInfo.Sprite_Pot, "Sprite_face");

            list_BootyInfos.Add(BInfo);     // insert list!
        }

        // Looks for the child that still has the name "BootySprite" after renaming and destroys
        // it, so it is not left in the grid beside the bound slots.
        Transform trans_target = NkUtil.GetChildNoRecursive(grid_Booty.transform, "BootySprite");
        UnityEngine.Object.Destroy(trans_target.gameObject); //<<-- 찾은 객체 제거!
    }

    public override void BindUIEvents()
    {
        this.BindEvent(this.btn_close, new EventDelegate.Callback(this.OnClick_Close));
        this.BindEvent(this.btn_replay, new EventDelegate.Callback(this.OnClick_Replay));
        this.BindEvent(this.btn_revenge, new EventDelegate.Callback(this.OnClick_Revenge));
        this.BindEvent(this.btn_visit, new EventDelegate.Callback(this.OnClick_Visit));
        this.BindEvent(this.m_BtnShader, new EventDelegate.Callback(this.OnClick_Shader));		// 공유하기 버튼!
        this.BindEvent(this.btn_UsedUnit, new EventDelegate.Callback(this.OnClick_UsedUnit));
        this.BindEvent(this.btn_Booty, new EventDelegate.Callback(this.OnClick_Booty)); // Booty 버튼!
    }

    /// <summary>
    /// Resets the dialog to a blank state: all unit slots hidden, grids and scroll view
    /// repositioned, header labels cleared and both attack and defense boxes hidden, until set_data
    /// fills them.
    /// </summary>
    public override void SetControl()
    {
        base.SetControl();

        foreach (var box in this.usedunit_infos)
        {
            box.trans.gameObject.SetActive(false);
        }
        this.sv_usedunit.ResetPosition();
        this.grid_usedunit.Reposition();
        this.grid_Booty.Reposition();

        // window
        this.lb_name.text = string.Empty;
        this.lb_time.text = string.Empty;
        this.trans_attack.gameObject.SetActive(false);
        this.trans_defense.gameObject.SetActive(false);
        this.lb_resource.text = string.Empty;
        this.lb_score.text = string.Empty;
        this.lb_destroy.text = string.Empty;
        this.lb_guildName.text = string.Empty;
    }

    /// <summary>
    /// Each clone is parented to the template's parent, and localScale is copied after reparenting
    /// so the clone keeps the template's scale. The clone is renamed to the template's name, which
    /// drops the "(Clone)" suffix.
    /// </summary>
    void Copy_Grid_GameObject(Transform TransChild, int a_nCopyCount)
    {
        for (int i = 0; i < a_nCopyCount; i++)
        {
            GameObject NewObj = UnityEngine.Object.Instantiate(TransChild.gameObject) as GameObject;
            NewObj.transform.parent = TransChild.parent;
            NewObj.transform.localScale = TransChild.localScale;
            NewObj.name = TransChild.name;
        }
    }

    /// <summary>
    /// Starts loading a record. It sends the detail request for plunderid and shows the centered
    /// loading spinner, which set_data hides at its end. It also stores both IDs, and set_data
    /// depends on m_i64UserID.
    /// </summary>
    public void set_plunderid(long iUserID, long plunderid)
    {
        GS_PLUNDER_RESULT_DETAIL_REQ p = new GS_PLUNDER_RESULT_DETAIL_REQ();
        p.plunderid = plunderid;

        PROTOCOL.SendPacket.GetInstance().SendObject(ePACKET_ID.GS_PLUNDER_RESULT_DETAIL_REQ, p);
        GlobalFunc.ShowLoadingSpin(true, LoadingAniDlg.eMode.CENTER, false);

        this.m_i64PlundleID = plunderid;		// 리플레이 ID를 백업해 둔다! ( 이건 서버에 공유하기 보낼때가 필요함 )
        m_i64UserID = iUserID;					// 유저 아이디 백업! = 나!!
    }

    // plunderresult attackunitkind order
    int _sort_unit_kind(PLUNDER_RESULT_UNIT_INFO unit1, PLUNDER_RESULT_UNIT_INFO unit2)
    {
        BaseTable.NrUnitInfoType unitInfoType;
        switch (BattleRoomViewer.BattleType)
        {
            case Simulator.SimBattleRoom.eBattleType.BT_1x1:
                unitInfoType = BaseTable.NrUnitInfoType.PVP;
                break;
            case Simulator.SimBattleRoom.eBattleType.BT_100x100:
                unitInfoType = BaseTable.NrUnitInfoType.NORMAL;
                break;
            default:
                unitInfoType = BaseTable.NrUnitInfoType.PVP;
                break;
        }

        BaseTable.NrUnitInfo ui1 =  NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unit1.UnitKind, unitInfoType);
        BaseTable.NrUnitInfo ui2 = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unit2.UnitKind, unitInfoType);

        return ui1.sortnum - ui2.sortnum;
    }

    /// <summary>
    /// Fills the dialog from the server's detail data. Every paired field is chosen by viewer role.
    /// When the viewer attacked, the name, ranking icon, guild and portrait belong to the defender,
    /// while gold and score are the attacker's own winnings. When the viewer defended, it is the
    /// other way round.
    /// </summary>
    public void set_data(PLUNDER_RESULT_INFO2 info, List<PLUNDER_RESULT_UNIT_INFO> usedUnits, List<PLUNDER_RESULT_ITEM_INFO> usedItems, List<ITEM_INFO> list_StealItem, int RewardPrisoner, int RewardHorse)
    {
        bool isAttack = info.UserID_Attack == m_i64UserID;
        //! head
        this.trans_attack.gameObject.SetActive(isAttack);
        this.trans_defense.gameObject.SetActive(!isAttack);

        // The elapsed time is converted to a short string and followed by the suffix "전", as in
        // "3h전".
        this.lb_time.text = string.Format("{0}전", PublicMethod.ConvertTimeShortString((int)info.AttackTime, false));

        this.lb_resource.text = string.Format("{0:N0}", isAttack ? info.winGold_Attack : info.winGold_Defense);
        this.lb_destroy.text = string.Format("{0}%", info.DestroyPercent);
        this.spr_rankinggroup.spriteName = NrTSingleton<TableRankingGroupInfo>.Instance.get_rankingIcon(isAttack ? info.rankinggroup_defense : info.rankinggroup_attack);
        this.lb_name.text = isAttack ? TKString.NEWString(info.szID_Defense) : TKString.NEWString(info.szID_Attack);
        this.lb_score.text = string.Format("{0:N0}", isAttack ? info.winScore_Attack : info.winScore_Defense);
        this.btn_visit.data = isAttack ? info.UserID_Defense : info.UserID_Attack;

        //!--------------------------------------------
        if (false == TsPlatform.IsEditor)
        {
            long userID = isAttack ? info.UserID_Defense : info.UserID_Attack;

            NrTSingleton<PortraitManager>.Instance.SetUserPortrait(userID, new WWWDownloadCallback(this.DownloadUserPortrait), new PortraitManager.PortraitCallback(this.UpdateUserPortrait));
        }

        //!-------------------------------------------
        string strDate = TKString.NEWString(info.AttackDate);

        // The replay code label joins the attack date text and the plunder ID with "_".
        this.lb_replay_filename.text = string.Format("{0}_{1}", strDate, info.PlunderID);

        {
            // The guild label is shown only when the opponent's guild name is not empty.
            string strGuildName = TKString.NEWString(isAttack ? info.szGuildName_defense : info.szGuildName_attack);
            bool bHasGuildName = !string.IsNullOrEmpty(strGuildName);

            this.lb_guildName.gameObject.SetActive(bHasGuildName);
            if( bHasGuildName )
                this.lb_guildName.text = strGuildName;
        }

        // foot
        bool isReply = !isAttack && info.IsRevenge == 0;
        BattleRecordDlg main = UIFormManager.Instance.GetUIForm<BattleRecordDlg>("BattleRecord_New");
        if (main.Visible)
        {
            this.btn_revenge.isEnabled = isReply;
            this.btn_revenge.data = isReply ? info : null;
        }

        bool isReplay = info.IsReplay > 0;
        this.btn_replay.isEnabled = isReplay;
        this.btn_replay.data = info;
        this.lb_replay.text = NTextManager.Instance.GetText("Interface", isReplay ? "71" : "75", string.Empty);

        int i = 0;
        int iUsePopulation = 0; // 총 사용 인구수!

        //!-----------------------------------
        // 공격 or 방어 사용 유닛 순으루 정렬!!
        usedUnits.Sort(_sort_unit_kind);
        //!-----------------------------------
        
        //! 사용 유닛리스트에 표시!!!
        for (; i < this.usedunit_infos.Count; i++)
        {
            if (i >= usedUnits.Count)
                break;

            this.usedunit_infos[i].trans.gameObject.SetActive(true);
            UsedUnitInfo ui = this.usedunit_infos[i];
            PLUNDER_RESULT_UNIT_INFO info_unit = usedUnits[i];

            BaseTable.NrUnitInfoType unitInfoType;
            switch (BattleRoomViewer.BattleType)
            {
                case Simulator.SimBattleRoom.eBattleType.BT_1x1:
                    unitInfoType = BaseTable.NrUnitInfoType.PVP;
                    break;
                case Simulator.SimBattleRoom.eBattleType.BT_100x100:
                    unitInfoType = BaseTable.NrUnitInfoType.NORMAL;
                    break;
                default:
                    unitInfoType = BaseTable.NrUnitInfoType.PVP;
                    break;
            }

            BaseTable.NrUnitInfo unit = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(info_unit.UnitKind, info_unit.UnitLevel, unitInfoType);

            // Population is the sum of unit Space times UnitCount. Example: 10 units of Space 2
            // and 3 units of Space 5 give 20 + 15 = 35. Each slot's own label shows only the Space
            // of one unit.
            iUsePopulation += (unit.Space * info_unit.UnitCount); // 사용 인구 증가!!!

            GameObject pre_portraits = TsLoaderManager.Instance.Load_Object("ArtResources/UI/Atlas/NewImageAtlas_Attack", TsLoadRequest.LoadType.None);
            ui.spr_portrait.atlas = pre_portraits.GetComponent<UIAtlas>();
            ui.spr_portrait.spriteName = string.Format("Pot_{0}_attackMain", unit.Code);
            ui.lb_level.text = string.Format("Lv.{0}", info_unit.UnitLevel);
            ui.lb_num.text = string.Format("{0}", info_unit.UnitCount);

            // 사용 인구 수!!
            ui.Label_UsePopulationNum.text = unit.Space.ToString();
        }

        //!--------------------------------------
        // 총 사용 인구수!
        lb_population.text = string.Format("사용 인구수:{0}", iUsePopulation);
        //!--------------------------------------

        //! 공격에 사용된 아이템-보급품 정보 표시!
        int idex = 0;
        // Places supply items in the slots left after the units, with a separate item index.
        // Example: 8 slots, 5 units and 4 items put units in slots 0–4 and items in slots 5–7, and
        // the fourth item is not shown.
        while (i < this.usedunit_infos.Count)
        {
            if (idex >= usedItems.Count)
                break;

            this.usedunit_infos[i].trans.gameObject.SetActive(true);
            UsedUnitInfo ui = this.usedunit_infos[i];
            PLUNDER_RESULT_ITEM_INFO info_Item = usedItems[idex];

            BaseTable.NrItemInfo item = NrTSingleton<BaseTable.TableItem>.Instance.Get(info_Item.itemkind, info_Item.itemlevel);

            GameObject pre_portraits = TsLoaderManager.Instance.Load_Object("ArtResources/UI/Atlas/IconItemAtlas", TsLoadRequest.LoadType.None);
            ui.spr_portrait.atlas = pre_portraits.GetComponent<UIAtlas>();
            ui.spr_portrait.spriteName = item.ITEM_IMAGE;
            ui.lb_level.text = string.Format("Lv.{0}", item.ITEM_LV);
            ui.lb_num.text = string.Format("{0}", info_Item.itemcount);

            i++;    idex++;
        }

        //!---------------------------------------------------
        //! 나머지 객체들은 보이지 않게 처리!!! 
        for (; i < this.usedunit_infos.Count; i++)
        {
            this.usedunit_infos[i].trans.gameObject.SetActive(false);
        }

        //!-------------------------------------
        //! 전리품 
        Set_UI_Booty(list_StealItem, RewardPrisoner, RewardHorse, isAttack);

        //!-------------------------------------

        this.sv_usedunit.ResetPosition();
        this.grid_usedunit.Reposition();
        this.grid_Booty.Reposition();

        // Ends on the used-units tab, which matches Open setting toggle_UsedUnit to true.
        this.grid_usedunit.gameObject.SetActive(true);
        this.grid_Booty.gameObject.SetActive(false);

        GlobalFunc.ShowLoadingSpin(false, LoadingAniDlg.eMode.CENTER, false);
    }

    /// <summary>
    /// Fills the booty slots in order: prisoners, then horses (attacker only), then each stolen
    /// item. Example: an attacker with 3 prisoners, no horses and 2 items uses slots 0–2 and leaves
    /// slots 3–4 hidden. The booty title is hidden when all three sources are empty.
    /// </summary>
    public void Set_UI_Booty(List<ITEM_INFO> list_StealItem, int RewardPrisoner, int RewardHorse, bool isAttackUser)
    {
        //! Init 먼저!!!        
        for (int i = 0; i < this.list_BootyInfos.Count; i++)
        {
            list_BootyInfos[i].GameObj_Root.SetActive(false);
        }

        if (RewardPrisoner <= 0 && RewardHorse <= 0 && list_StealItem.Count <= 0)
        {
            //! 털린게 하나도 없으면.. Booty 항목 보여줄 필요 없음!
            Trans_BootyTitle.gameObject.SetActive(false);
            return;
        }

        int index = 0;
        //! 공격유저에게만 포로, 말을 보열주기!
        if (isAttackUser)
        {
            if (RewardPrisoner > 0)
            {
                list_BootyInfos[index].GameObj_Root.SetActive(true);
                list_BootyInfos[index].Label_Num.text = string.Format("{0}", RewardPrisoner);
                list_BootyInfos[index].Sprite_Pot.spriteName = "Icon_prisoner";
                index++;
            }

            if (RewardHorse > 0)
            {
                list_BootyInfos[index].GameObj_Root.SetActive(true);
                list_BootyInfos[index].Label_Num.text = string.Format("{0}", RewardHorse);

                // The horse icon is the image of item kind 56 in the item table; if that row is
                // missing, the slot keeps its previous sprite.
                BaseTable.NrItemInfo ItemInfo = NrTSingleton<BaseTable.TableItem>.Instance.Get(56);
                if (null != ItemInfo)
                {
                    //! 문서에는 
                    //!아이콘 없음, 말, Icon_horse, Icon_Item_56 <--이렇게 적혀 있어서 일단
                    //! 테이블 데이터에 있는 아이콘 사용하기로..
                    list_BootyInfos[index].Sprite_Pot.spriteName = ItemInfo.ITEM_IMAGE;
                }
                index++;
            }
        }

        //!---------------------------------
        // 보급품!!
        //!---------------------------------
        if (list_StealItem.Count > 0)       // 훔친 아이템이 있는 경우!
        {
            for (int t = 0; t < list_StealItem.Count; t++)
            {
                ITEM_INFO Data = list_StealItem[t];

                list_BootyInfos[index].GameObj_Root.SetActive(true);
                list_BootyInfos[index].Label_Num.text = string.Format("{0}", Data.ItemNum);

                BaseTable.NrItemInfo item = NrTSingleton<BaseTable.TableItem>.Instance.Get(Data.ItemKind);
                if (null != item)
                {
                    list_BootyInfos[index].Sprite_Pot.spriteName = item.ITEM_IMAGE;
                }
                index++;
            }
        }
    }

    /// <summary>
    /// Despite the name, bActive == true enables the button. The collider is switched so clicks
    /// stop, and the state is set so the look matches. The overload below does the same for a plain
    /// UIButton.
    /// </summary>
    void SetButtonDisable(UIButtonEx Button, bool bActive)
    {
        BoxCollider oCol = Button.GetComponent<BoxCollider>();
        oCol.enabled = bActive;
        if (bActive)
            Button.SetState(UIButtonColor.State.Normal, true);
        else
            Button.SetState(UIButtonColor.State.Disabled, true);
    }
    public override void Open()
    {
        base.Open();

        // Each opening starts on the used-units tab, switched without a tween.
        this.toggle_UsedUnit.value = true;
        this.toggle_UsedUnit.instantTween = true;

        BattleRecordDlg main = UIFormManager.Instance.GetUIForm<BattleRecordDlg>("BattleRecord_New");

        bool bFriendlyGuildBattle = (ChatManager.Instance.IsGuild == true && main.Visible == true);
        // The share button is enabled only when the player is in a guild and the battle record
        // list form is visible.
        this.SetButtonDisable(this.m_BtnShader, bFriendlyGuildBattle);		// 공유하기 버튼이 비 활성화여부 체크!

        // 복수 하기 비활성화도..
        this.SetButtonDisable(this.btn_revenge, main.Visible);
    }
    void SetButtonDisable(UIButton Button, bool bActive)
    {
        BoxCollider oCol = Button.GetComponent<BoxCollider>();
        oCol.enabled = bActive;
        if (bActive)
            Button.SetState(UIButtonColor.State.Normal, true);
        else
            Button.SetState(UIButtonColor.State.Disabled, true);
    }

    #region Button Callbacks

    private void OnClick_Close()
    {
        UIFormManager.Instance.CloseUIForm<BattleRecordDetailDlg>(string.Empty);
    }

    private void OnClick_UsedUnit()
    {
        // The grids are switched only while the toggle reads false at the time of this callback;
        // otherwise the click leaves the current tab as it is.
        if (this.toggle_UsedUnit.value)
            return;

        this.grid_Booty.gameObject.SetActive(false);
        this.grid_usedunit.gameObject.SetActive(true);
        this.grid_usedunit.Reposition();
    }

    private void OnClick_Booty()
    {
        if (this.toggle_Booty.value)
            return;

        this.grid_Booty.gameObject.SetActive(true);
        this.grid_usedunit.gameObject.SetActive(false);
        this.grid_Booty.Reposition();
    }

    /// <summary>
    /// Starts a replay of the record stored on the button, unless the MainFramework simulator date
    /// blocks it. The attack date and the first part of simulatordata are compared as integers. An
    /// earlier record is refused with system message 294. A record from the same day is refused
    /// while the current local time, built as hour followed by two-digit minutes (9:05 becomes
    /// 905), is not later than the second part.
    /// </summary>
    private void OnClick_Replay()
    {
        //! 리플레이..
        PLUNDER_RESULT_INFO2 info = this.btn_replay.data as PLUNDER_RESULT_INFO2;

        string strDate = TKString.NEWString(info.AttackDate);

        //! 리플레이 기능 막을 시간 설정 기능..
        GameObject MainFrameWork = GameObject.Find("@MainFrameWork");
        MainFramework mf = MainFrameWork.GetComponent<MainFramework>();
        if (null != mf)
        {
            string[] SimDateArray = mf.simulatordata.Split('_');	// 시뮬레이터 날짜_분!
            if (System.Convert.ToInt32(strDate) <= System.Convert.ToInt32(SimDateArray[0]))
            {
                if (System.Convert.ToInt32(strDate) == System.Convert.ToInt32(SimDateArray[0]))
                {
                    // 서버 현재 시간 날짜(분), SimDateArray[1] 과 비교..
                    string strCurTime = string.Format("{0}{1:D2}", System.DateTime.Now.Hour, System.DateTime.Now.Minute);

                    if (System.Convert.ToInt32(strCurTime) <= System.Convert.ToInt32(SimDateArray[1]))
                    {
                        GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", 294));
                        return;
                    }
                }
                else
                {
                    //! 리플레이 서버 사용 불가 메세지 보여주자!
                    GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", 294));
                    return;
                }
            }
        }

        NDebug.LogWarning("OnClick_Replay date = " + strDate);

        // The replay stage is built from the replay URL for the date and plunder ID, given the
        // full record, and reserved as the next stage.
        SimReplayStage replayStage = new SimReplayStage(GlobalFunc.GetReplayURL(true, strDate, info.PlunderID));
        replayStage.set_plunder_result_info(info);
        StageSystem.ReserveMoveStage(replayStage);
    }

    /// <summary>
    /// Requests a revenge battle against the attacker of the stored record. It is refused with a
    /// message when the player's unit capacity is below 20 and the main UNIT_GET quest is already
    /// complete.
    /// </summary>
    private void OnClick_Revenge()
    {
        PLUNDER_RESULT_INFO2 info = this.btn_revenge.data as PLUNDER_RESULT_INFO2;

        int nMyTotalUnitCount = NrTSingleton<CTerritory>.Instance.GetTotalUnitCapacity(GameDef.eSOLIDER_TYPE.NORMAL);
        if (20 > nMyTotalUnitCount &&
            NrTSingleton<QuestManager>.Instance.IsComplete((byte)eQUEST_TYPE.MAIN, (byte)eQUEST_CATEGORY.MAIN, (short)eSERVER_QUEST_INFO.UNIT_GET))
        {
            // 유닛 보유수가 20이 다될 때까지 퀘스트를 진행하고 있으면 가드 시간이 무한대로 늘어남을 방지하는 로직~
            string strNeedUnitMinCount = NTextManager.Instance.GetText("Interface", "1524", string.Empty);
            string strSystemMessage = string.Empty;
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strSystemMessage, strNeedUnitMinCount, "param", 20);
            GlobalFunc.SetSystemMessage(strSystemMessage, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0);
            return;
        }

        // IsSimulatorBattle is set before the guard-time check, so it is set on both the direct
        // request and the confirmation path.
        NrTSingleton<CTerritory>.Instance.IsSimulatorBattle = true;

        //! 시간내 복수가 가능한 경우!
        if (0 == NrTSingleton<CTerritory>.Instance.GuardTime)
        {
            // Request
            GS_PLUNDER_TARGET_SEARCH_REQ p = new GS_PLUNDER_TARGET_SEARCH_REQ();
            p.UID = NrTSingleton<CUser>.Instance.UID;
            p.DefenseUIDX = info.UserID_Attack;
            p.PlunderID = info.PlunderID;
            p.Type = 2;	//<<-- Type 값 복수면 2!  1:Search, 2:Revenge
            PROTOCOL.SendPacket.GetInstance().SendObject(ePACKET_ID.GS_PLUNDER_TARGET_SEARCH_REQ, p);
        }
        else
        {
            //! 조회시간을 기다려야함을 경고 메세지로 보여줌
            string strSystemMassage = NTextManager.Instance.GetText("Interface", "1525", string.Empty);
            string strReVengeMessage = string.Format("{0},{1},{2}", info.UserID_Defense, info.UserID_Attack, info.PlunderID);
            NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1
                , DeleGetRevengeInfo
                , null
                , NTextManager.Instance.GetText("Interface", "1526", string.Empty)
                , strSystemMassage, strReVengeMessage);
        }
    }

    /// <summary>
    /// Parses the "defender,attacker,plunderid" string built by OnClick_Revenge and sends the same
    /// revenge search. Example: "11,22,333" targets user 22 with plunder 333.
    /// </summary>
    void DeleGetRevengeInfo(string userdata)
    {
        string[] strNiddle = userdata.Split(',');
        long OwnerID = long.Parse(strNiddle[0]);			// 주의~!! 패킷 보낼때는 state 가 변경되지 않기 때문에 백업해둠!
        long DefenseUIDX = long.Parse(strNiddle[1]);
        long plunderid = long.Parse(strNiddle[2]);

        // Request
        GS_PLUNDER_TARGET_SEARCH_REQ p = new GS_PLUNDER_TARGET_SEARCH_REQ();
        p.UID = NrTSingleton<CUser>.Instance.UID;
        p.DefenseUIDX = DefenseUIDX;
        p.PlunderID = plunderid;
        p.Type = 2;	//<<-- Type 값 복수면 2!  1:Search, 2:Revenge
        PROTOCOL.SendPacket.GetInstance().SendObject(ePACKET_ID.GS_PLUNDER_TARGET_SEARCH_REQ, p);
    }

    private void OnClick_Visit()
    {
        // The opponent's user ID was boxed into the button's data by set_data and is unboxed here
        // as a long.
        long UserID = (long)this.btn_visit.data;

        // request
        GS_TERRITORY_VISIT_REQ packet = new GS_TERRITORY_VISIT_REQ();
        packet.visitUserID = UserID;
        PROTOCOL.SendPacket.GetInstance().SendObject(ePACKET_ID.GS_TERRITORY_VISIT_REQ, packet);
    }

    /// <summary>
    /// Asks for confirmation with a message box; only the yes callback shares the record.
    /// </summary>
    private void OnClick_Shader()
    {
        string strSystemMessage = NTextManager.Instance.GetText("Interface", "169", string.Empty);	// 프롬프트
        string strSystemMonologue = NTextManager.Instance.GetText("Interface", "1527", string.Empty);		// 1527 공유하기를 이용해서 전투기록을 길드원과 공유합니다.
        NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, OnClick_Shader_Yes, null
            , strSystemMonologue, strSystemMessage, null);
    }

    /// <summary>
    /// Sends the stored plunder ID as a replay chat message, closes both the list form and this
    /// form, and sets StartResultReplay on ChatManager.
    /// </summary>
    private void OnClick_Shader_Yes(string UserData)
    {
        ChatManager.Instance.SendChatMassage(m_i64PlundleID.ToString(), ChatManager.eChatType.CT_REPLAY);

        UIFormManager.Instance.CloseUIForm<BattleRecordDlg>("BattleRecord_New");
        UIFormManager.Instance.CloseUIForm<BattleRecordDetailDlg>("BattleRecord_Detail");
        ChatManager.Instance.StartResultReplay = true;
    }

    #endregion

    #region Portrait methods

    /// <summary>
    /// Download callback: recovers the user ID from the request URL and passes the texture (null on
    /// error) on for display. Only a successful download is added to the PortraitManager cache.
    /// </summary>
    private IEnumerator DownloadUserPortrait(WWW www, bool error)
    {
        long userID = GlobalFunc.GetUserIDFromURL(www.url);
        Texture texture = error ? null : www.texture;
        this.UpdateUserPortrait(userID, texture, error);
        if (!error)
        {
            NrTSingleton<PortraitManager>.Instance.AddUserPortrait(userID, texture);
        }

        yield break;
    }

    /// <summary>
    /// Shows the downloaded portrait, or the default face sprite. It does nothing once the dialog
    /// is destroyed or hidden. On error the texture is disabled and the sprite enabled; on success
    /// the reverse. The texture is assigned only for a positive user ID and a non-null texture.
    /// </summary>
    private void UpdateUserPortrait(long userID, Texture texture, bool error)
    {
        bool bActive = true;
        if (null == this)
        {
            return;
        }
        if (false == this.UIObject.activeInHierarchy)
        {
            return;
        }

        this.tex_face.enabled = !error;
        // bActive is true, so the sprite is enabled exactly when error is true.
        this.spr_face.enabled = bActive == error;

        if (error)
        {
            return;
        }

        if (0 >= userID)
        {
            return;
        }

        if (null == texture)
        {
            return;
        }

        this.tex_face.mainTexture = texture;
    }
    #endregion
}
