/*
 * Lets the player pick the general for a PvP ranking, free or guild battle, then sends the choice
 * to the server. Open reads the stored general kind and shows its details. It then rebuilds the
 * three nation grids, where only generals the player has info for stay visible, and counts them
 * per nation in dic_GeneralCount. Those counts decide which nations show a limit label and whether
 * Start is enabled. The mode in e_DlgType, set through Set_DlgType, chooses the limit, the packet
 * sent on Start and whether Close sends too. Before each request, Start saves the user UID and
 * chosen kind to PlayerPrefs.
 */
using UnityEngine;
using PROTOCOL.GAME;
using PROTOCOL;
using System.Collections.Generic;
using static GameDef;
using System.Text;
using System.IO;
using ValtaNix;
using BaseTable;

public class PVP_RankingStartDlg : UIForm
{
    /// <summary>
    /// Battle modes. A field of this type starts at E_NONE, and in that mode Start, Close and the
    /// limit checks do nothing mode-specific.
    /// </summary>
    public enum E_DlgType
    {
        E_NONE = 0,
        E_RANKING_BATTLE = 1,
        E_FREE_BATTLE = 2,
        E_GUILD_BATTLE = 3,
    }
    E_DlgType e_DlgType = new E_DlgType();

    UISprite Sprite_Skill;
    UILabel Label_UnitName;
    UILabel Label_Skill;
    UILabel Label_Explain;
    UISprite Sprite_Face;
    Transform trans_GeneralSkillInfo;

    UILabel Label_NationName;
    Transform Trans_JoinNPC_CheckMark;


    /// <summary>
    /// Unit kind currently shown and sent on Start; 1021 is the fallback used when nothing is
    /// stored or the chosen general's nation falls short of the limit.
    /// </summary>
    private int SelectGeneral = 1021;

    /// <summary>
    /// Slot index sent only in the free battle packet; it stays -1 until EnableFromUserIndex stores
    /// a value.
    /// </summary>
    private int UserSlotPos = -1;

    private UIToggle Toggle_JoinNPC = null;
    private UIButton Btn_JoinNPC = null;
    /// <summary>
    /// Reset to true on every Open and sent as bySearchType 1 or 0 in the ranking request.
    /// </summary>
    private bool m_bIsJoinNPC = true;

    private UIButtonEx Btn_Close = null;
    private UIButtonEx Btn_Start = null;

    /// <summary>
    /// Minimum number of visible generals needed: the free limit is used in free mode, the rank
    /// limit in ranking and guild modes, both for the total that enables Start and for each
    /// nation's label.
    /// </summary>
    private const int m_nlimit_Free_Count = 3;
    private const int m_nlimit_Rank_Count = 6;

    /// <summary>
    /// Visible general buttons per nation, written by UpdateGeneralList; a nation with no entry
    /// reads as 0.
    /// </summary>
    private Dictionary<E_NationType, int> dic_GeneralCount = new Dictionary<E_NationType, int>();
    /// <summary>
    /// Controls under one nation's Sprite_BgN/IfAskCount node; only the label for the current mode
    /// is shown.
    /// </summary>
    public class Limit_General_Count_UI
    {
        public Transform Trans_Root;
        public UILabel Label_Limit_Free;
        public UILabel Label_Limit_Rank;
    }

    private Dictionary<E_NationType, Limit_General_Count_UI> dic_GeneralCount_UI = new Dictionary<E_NationType, Limit_General_Count_UI>();

    private StringBuilder _sbTemp = new StringBuilder();
    /// <summary>
    /// Full prefab path of the last portrait loaded, so the next selection can unload it; empty
    /// until a load succeeds.
    /// </summary>
    private string recent_pot_image = string.Empty;

    public override void Init()
    {
        // Passes the same click handler name for each of the three grid rows of the
        // pvp_rankingstart prefab.
        NrTSingleton<PrefabControlSettings>.Instance.Load("pvp_rankingstart", "Grid_Row1", "OnClick_SelBtn");
        NrTSingleton<PrefabControlSettings>.Instance.Load("pvp_rankingstart", "Grid_Row2", "OnClick_SelBtn");
        NrTSingleton<PrefabControlSettings>.Instance.Load("pvp_rankingstart", "Grid_Row3", "OnClick_SelBtn");

        UpdateGeneralList();
    }

    public void Set_DlgType(E_DlgType a_eType)
    {
        e_DlgType = a_eType;
    }
    public override void Open()
    {
        base.Open();

        // The join-NPC choice does not carry over between openings; optionCanBeNone lets the NGUI
        // toggle be switched off.
        m_bIsJoinNPC = true;

        Toggle_JoinNPC.optionCanBeNone = true;
        Toggle_JoinNPC.value = m_bIsJoinNPC;

        SelectGeneral = GlobalFunc.Get_PVP_SelectGeneralKind();
        // 0 means no stored kind.
        if (SelectGeneral == 0)
            SelectGeneral = 1021;

        // The selection is shown before the grids are rebuilt, because UpdateGeneralList may
        // replace it with 1021 when its nation has too few generals; Refresh_BtnActive then reads
        // the fresh counts.
        select_general(SelectGeneral);

        UpdateGeneralList();
        Refresh_BtnActive();
    }
    public void Refresh_BtnActive()
    {
        // Total over all nations, e.g. counts 2, 2 and 1 give 5: enough for free mode (3) but not
        // for ranking or guild (6).
        int remain_count = Get_All_GeneralCount();

        if (e_DlgType == E_DlgType.E_FREE_BATTLE)
        {
            // Only ranking mode shows the join-NPC toggle.
            Toggle_JoinNPC.gameObject.SetActive(false);
            bool blcheck = remain_count < m_nlimit_Free_Count ? false : true;
            Btn_Start.isEnabled = blcheck;
        }
        else if (e_DlgType == E_DlgType.E_RANKING_BATTLE)
        {
            Toggle_JoinNPC.gameObject.SetActive(true);
            bool blcheck = remain_count < m_nlimit_Rank_Count ? false : true;
            Btn_Start.isEnabled = blcheck;
        }

        else if (e_DlgType == E_DlgType.E_GUILD_BATTLE)
        {
            Toggle_JoinNPC.gameObject.SetActive(false);
            bool blcheck = remain_count < m_nlimit_Rank_Count ? false : true;
            Btn_Start.isEnabled = blcheck;
        }
    }

    /// <summary>
    /// In free mode, closing also sends the current selection as a ready change. OnClickStart calls
    /// base.Close instead, so that path sends only once.
    /// </summary>
    public override void Close()
    {
        base.Close();
        Release_ButtonCheck();

        if (e_DlgType == E_DlgType.E_FREE_BATTLE)
            Send_FreeBattle_GeneralSelect();
    }

    public override void BindUIControls()
    {
        Transform GeneralSelectRoot = NkUtil.GetChildNoRecursive(UIObject.transform, "PVP_FreeRoom_GeneralSelect");
        BindControl<UIButtonEx>(UIObject.transform, ref Btn_Close, "Button_Close");
        BindControl<UIButtonEx>(UIObject.transform, ref Btn_Start, "Btn_Start");

        Transform SelectedRoot = NkUtil.GetChildNoRecursive(UIObject.transform, "GeneralSelected");
        BindControl<UILabel>(SelectedRoot, ref Label_Explain, "Label_Explain");
        BindControl<UILabel>(SelectedRoot, ref Label_NationName, "Label_NationName");
        BindControl<UISprite>(SelectedRoot, ref Sprite_Face, "Sprite_Port");

        trans_GeneralSkillInfo = NkUtil.GetChildNoRecursive(SelectedRoot, "GeneralSkillInfo");

        BindControl<UISprite>(trans_GeneralSkillInfo, ref Sprite_Skill, "Sprite_Skill");
        BindControl<UILabel>(trans_GeneralSkillInfo, ref Label_Skill, "Label_Text");
        BindControl<UILabel>(trans_GeneralSkillInfo, ref Label_UnitName, "Label_UnitName");


        // The checkbox object is bound as both a toggle and a button; its transform starts hidden
        // here.
        Transform trans_LOC_Face_LABEL_RANK_USEABLE = NkUtil.GetChildNoRecursive(UIObject.transform, "Checkbox_JoinNPC");
        BindControl<UIToggle>(UIObject.transform, ref Toggle_JoinNPC, "Checkbox_JoinNPC");
        BindControl<UIButton>(UIObject.transform, ref Btn_JoinNPC, "Checkbox_JoinNPC");
        Trans_JoinNPC_CheckMark = NkUtil.GetChildNoRecursive(trans_LOC_Face_LABEL_RANK_USEABLE, "JoinNPC_CheckMark");
        trans_LOC_Face_LABEL_RANK_USEABLE.gameObject.SetActive(false);

        SetControl_General_CountUI(GeneralSelectRoot); // GeneralSelectRoot/Sprite_Bg1(2,3)/IfAskCount
    }
    /// <summary>
    /// Builds the count UI for nations 1 to 3; Dictionary.Add throws on a repeated key, so this can
    /// run only once per instance.
    /// </summary>
    public void SetControl_General_CountUI(Transform a_Trans_Root)
    {
        for (int i = 1; i <= 3; ++i)
        {
            // a_Trans_Root/Sprite_Bg1(2,3)/IfAskCount
            string strbg = string.Format("Sprite_Bg{0}", i);
            Transform Sprite_Bg = NkUtil.GetChildNoRecursive(a_Trans_Root, strbg);
            Limit_General_Count_UI general_ui = new Limit_General_Count_UI();
            general_ui.Trans_Root = NkUtil.GetChildNoRecursive(Sprite_Bg, "IfAskCount");

            BindControl<UILabel>(general_ui.Trans_Root, ref general_ui.Label_Limit_Free, "Label_LimitFree");
            BindControl<UILabel>(general_ui.Trans_Root, ref general_ui.Label_Limit_Rank, "Label_LimitRank");
            dic_GeneralCount_UI.Add((E_NationType)i, general_ui);
        }
    }

    public override void BindUIEvents()
    {
        BindEvent(Btn_Close, Close);
        BindEvent(Btn_JoinNPC, OnClickJoinNPC);
        BindEvent(Btn_Start, OnClickStart);
    }
    /// <summary>
    /// Flips the flag and mirrors it on the toggle, then advances the PvP tutorial.
    /// </summary>
    void OnClickJoinNPC()
    {
        m_bIsJoinNPC = !m_bIsJoinNPC;
        Toggle_JoinNPC.value = m_bIsJoinNPC;

        NrTSingleton<PVP_UITutorial_Manager>.Instance.Do_Next_Step();
    }

    public void UpdateGeneralList()
    {
        // Each nation's grid is rebuilt before its label update, because that update reads the
        // count just stored.
        for (int i = (int)E_NationType.E_SAMGUK; i <= (int)E_NationType.E_ONODE; i++)
        {
            string strGrid = "Grid_Row";
            UpdateGeneralList(strGrid, i);

            Active_General_CountUI((E_NationType)i);
        }
    }
    /// <summary>
    /// Always hides the nation's label first and leaves it hidden when the nation meets the limit.
    /// Otherwise, if the shown general belongs to this nation, it switches to kind 1021 and shows
    /// the mode's label. E.g. free mode with 2 generals: 2 &lt; 3, so the free label appears with
    /// its param set to 3.
    /// </summary>
    public void Active_General_CountUI(E_NationType a_NationIndex)
    {
        int remain_count = Get_General_Count(a_NationIndex);

        BaseTable.NrPvPMakeUnitInfo pvp_unit = NrTSingleton<TablePvPMakeUnitInfo>.Instance.Get((int)SelectGeneral, GameDef.eBattleType.BATTLETYPE_PVP);

        dic_GeneralCount_UI[a_NationIndex].Trans_Root.gameObject.SetActive(false);
        if (e_DlgType == E_DlgType.E_FREE_BATTLE)
        {
            if (remain_count >= m_nlimit_Free_Count)
            {
                return;
            }
            if (pvp_unit.nation == (int)a_NationIndex)
            {
                SelectGeneral = 1021;
                select_general(SelectGeneral);
            }
            dic_GeneralCount_UI[a_NationIndex].Trans_Root.gameObject.SetActive(true);
            dic_GeneralCount_UI[a_NationIndex].Label_Limit_Rank.gameObject.SetActive(false);
            dic_GeneralCount_UI[a_NationIndex].Label_Limit_Free.gameObject.SetActive(true);

            // The label's current text is the template, and the result is written back into the
            // same label.
            string str = dic_GeneralCount_UI[a_NationIndex].Label_Limit_Free.text;
            string strParam = string.Empty;
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strParam, str, "param", m_nlimit_Free_Count);
            dic_GeneralCount_UI[a_NationIndex].Label_Limit_Free.text = strParam;
        }

        else if (e_DlgType == E_DlgType.E_RANKING_BATTLE || e_DlgType == E_DlgType.E_GUILD_BATTLE)
        {
            if (remain_count >= m_nlimit_Rank_Count)
            {
                return;
            }

            if (pvp_unit.nation == (int)a_NationIndex)
            {
                SelectGeneral = 1021;
                select_general(SelectGeneral);
            }

            dic_GeneralCount_UI[a_NationIndex].Trans_Root.gameObject.SetActive(true);
            dic_GeneralCount_UI[a_NationIndex].Label_Limit_Rank.gameObject.SetActive(true);
            dic_GeneralCount_UI[a_NationIndex].Label_Limit_Free.gameObject.SetActive(false);

            string str = dic_GeneralCount_UI[a_NationIndex].Label_Limit_Rank.text;
            string strParam = string.Empty;
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strParam, str, "param", m_nlimit_Rank_Count);
            dic_GeneralCount_UI[a_NationIndex].Label_Limit_Rank.text = strParam;
        }
    }

    /// <summary>
    /// Rebuilds one nation's grid, e.g. "Grid_Row2". Each child button is first shown, then hidden
    /// again if it has no data or the player has no info for that kind. Remaining buttons get the
    /// click handler, the unit name and a "Pot_{Code}_attackMain" sprite, and are counted.
    /// </summary>
    public void UpdateGeneralList(string str, int index)
    {
        Transform GeneralSelectRoot = NkUtil.GetChildNoRecursive(UIObject.transform, "PVP_FreeRoom_GeneralSelect");

        string strGrid = string.Format("{0}{1}", str, index);
        Transform root_Grid = NkUtil.GetChildNoRecursive(GeneralSelectRoot, strGrid);

        int count = 0;
        for (int i = 0; i < root_Grid.childCount; ++i)
        {
            Transform Button_Select = root_Grid.GetChild(i);
            Button_Select.gameObject.SetActive(true);
            UIButtonEx bt = Button_Select.GetComponent<UIButtonEx>();

            if (bt.data == null)
            {
                Button_Select.gameObject.SetActive(false);
                continue;
            }

            BindEvent(bt, OnClick_SelBtn);
            // The button's data holds the unit kind.
            int nkind = (int)bt.data;

            Simulator.PVP_REINFORCEMENT_INFO info = NrTSingleton<MyInfoManager>.Instance.GetGeneralInfo(nkind);
            if (info == null)
            {
                Button_Select.gameObject.SetActive(false);
                continue;
            }

            BaseTable.NrUnitInfo pvp_unit = NrTSingleton<TableUnitInfo>.Instance.Get(nkind, BaseTable.NrUnitInfoType.RTS);

            UILabel Label_name = null;
            BindControl<UILabel>(Button_Select, ref Label_name, "Label_name");
            Label_name.text = pvp_unit.Name;

            UISprite Sprite_pot = null;
            BindControl<UISprite>(Button_Select, ref Sprite_pot, "Sprite_pot");
            Sprite_pot.spriteName = string.Format("Pot_{0}_attackMain", pvp_unit.Code);

            ++count;
        }
        // The count covers only buttons left visible; the grid is then re-laid out after the
        // visibility changes.
        Set_General_Count((E_NationType)index, count);
        root_Grid.gameObject.GetComponent<UIGrid>().Reposition();
    }

    /// <summary>
    /// Inserts or overwrites, so rebuilding a nation replaces its old count.
    /// </summary>
    public void Set_General_Count(E_NationType nation, int count)
    {
        if (!dic_GeneralCount.ContainsKey(nation))
        {
            dic_GeneralCount.Add(nation, count);
        }
        else
        {
            dic_GeneralCount[nation] = count;
        }
    }
    public int Get_General_Count(E_NationType nation)
    {
        if (dic_GeneralCount.ContainsKey(nation))
        {
            return dic_GeneralCount[nation];
        }
        else
        {
            return 0;
        }
    }

    public int Get_All_GeneralCount()
    {
        int count = 0;
        for (int i = (int)E_NationType.E_SAMGUK; i <= (int)E_NationType.E_ONODE; i++)
        {
            count += Get_General_Count((E_NationType)i);
        }
        return count;
    }
    /// <summary>
    /// UIButtonEx.current is the button whose click is being handled; its data is the unit kind.
    /// </summary>
    public void OnClick_SelBtn()
    {
        SelectGeneral = (int)UIButtonEx.current.data;

        select_general(SelectGeneral);
        NrTSingleton<PVP_UITutorial_Manager>.Instance.Do_Next_Step();
    }

    /// <summary>
    /// Shows a general's name, first general skill, PvP description, nation and portrait, then
    /// shows the info panel and releases the mission button check.
    /// </summary>
    void select_general(int _kind)
    {
        // Unload takes the lowercased file name, e.g. "ArtResources/UI/QuestPortrait/Abc.prefab"
        // becomes "abc.prefab"; guild mode skips this.
        if (recent_pot_image != string.Empty && e_DlgType != E_DlgType.E_GUILD_BATTLE)
            TsLoaderManager.Instance.Unload(Path.GetFileName(recent_pot_image).ToLower());

        BaseTable.NrUnitInfo pvp_unit = NrTSingleton<TableUnitInfo>.Instance.Get(_kind, BaseTable.NrUnitInfoType.RTS);

        BaseTable.NrMagicInfo tbl_magic = NrTSingleton<TableMagicInfo>.Instance.Get(pvp_unit.GeneralSkill1, eBattleType.BATTLETYPE_PVP);
        BaseTable.NrPvPMakeUnitInfo pvp_make_unit = NrTSingleton<TablePvPMakeUnitInfo>.Instance.Get((int)_kind, eBattleType.BATTLETYPE_PVP);

        Label_UnitName.text = pvp_unit.Name;
        Label_Skill.text = NTextManager.Instance.GetText(tbl_magic.NAME_LANG_TYPE, tbl_magic.NAME_LANG_IDX);
        Sprite_Skill.spriteName = tbl_magic.MAGIC_IMAGE;
        Label_Explain.text = NTextManager.Instance.GetText("PvP", pvp_make_unit.text_explain);

        Label_NationName.text = NTextManager.Instance.GetText("PvP", pvp_make_unit.text_nation);

        _sbTemp.Length = 0;
        _sbTemp.AppendFormat("ArtResources/UI/QuestPortrait/{0}.prefab", pvp_make_unit.pot_image);
        // recent_pot_image changes only when the prefab loads and has a UIAtlas; otherwise the
        // face sprite keeps its previous atlas.
        GameObject atlasObject = TsLoaderManager.Instance.Load_Resouce(_sbTemp.ToString()) as GameObject;
        if (null != atlasObject)
        {
            UIAtlas atlas = atlasObject.GetComponent<UIAtlas>();
            if (null != atlas)
            {
                Sprite_Face.atlas = null;
                Sprite_Face.atlas = atlas;
                Sprite_Face.spriteName = pvp_make_unit.pot_image;
                recent_pot_image = _sbTemp.ToString();
            }
        }




        SetActiveInfo(true);

        Release_ButtonCheck();
    }
    void Release_ButtonCheck()
    {
        NrTSingleton<PVP_ButtonManager>.Instance.Release_ButtonCheck((int)PVP_ButtonManager.PvP_BtnType.MISSION_BUTTON);
    }
    void SetActiveInfo(bool active)
    {
        trans_GeneralSkillInfo.gameObject.SetActive(active);
        Label_Explain.gameObject.SetActive(active);
        Sprite_Face.gameObject.SetActive(active);
    }
    /// <summary>
    /// Indexes 5 and above are ignored; anything lower, including negatives, is stored.
    /// </summary>
    public void EnableFromUserIndex(int Index)
    {
        if (Index >= 5)
            return;
        SetUserSlotPos(Index);
    }
    void SetUserSlotPos(int slotpos)
    {
        UserSlotPos = slotpos;

    }
    /// <summary>
    /// Ranking mode keeps the dialog open and disables Start, which blocks repeat requests. Free
    /// and guild modes send and then close through base.Close, which skips this class's Close.
    /// </summary>
    void OnClickStart()
    {
        if (e_DlgType == E_DlgType.E_RANKING_BATTLE)
        {
            Send_RankingBattle_GeneralSelect();
            Btn_Start.isEnabled = false;
        }

        else if (e_DlgType == E_DlgType.E_FREE_BATTLE)
        {
            Send_FreeBattle_GeneralSelect();
            base.Close();
        }

        else if (e_DlgType == E_DlgType.E_GUILD_BATTLE)
        {
            Send_GuildBattle_GeneralSelect();
            base.Close();
        }
    }
    void Send_RankingBattle_GeneralSelect()
    {
        // The UID is saved as a string with the chosen kind before the request is sent.
        PlayerPrefs.SetString("PVP_FreeRoom_UID", string.Format("{0}", NrTSingleton<CUser>.Instance.UID));
        PlayerPrefs.SetInt("PVP_FreeRoom_Select_GeneralKind", SelectGeneral);
        PlayerPrefs.Save();

        GS_PVP_RANKINGBATTLE_REQ packet = new GS_PVP_RANKINGBATTLE_REQ();
        packet.byCancel = 0;
        packet.byBattleType = 0;
        packet.SelectGeneral = SelectGeneral;
        // 1 when NPCs may join, otherwise 0; tutorial state is sent the same way.
        packet.bySearchType = (byte)(m_bIsJoinNPC ? 1 : 0);

        packet.byIsTutorial = (byte)(NrTSingleton<PVP_UITutorial_Manager>.Instance.IsTutorial() ? 1 : 0);
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_RANKINGBATTLE_REQ, packet);

		RankingBattleAdviceManager.Instance.IsStartRankingBattle = true;
    }
    void Send_FreeBattle_GeneralSelect()
    {
        PlayerPrefs.SetString("PVP_FreeRoom_UID", string.Format("{0}", NrTSingleton<CUser>.Instance.UID));
        PlayerPrefs.SetInt("PVP_FreeRoom_Select_GeneralKind", SelectGeneral);
        PlayerPrefs.Save();

        GS_PVP_TYPE_CHANGE_REQ packet = new GS_PVP_TYPE_CHANGE_REQ();
        packet.i32RoomChangeType = (int)E_RoomChageType.eReady;
        packet.bySlotPos = (byte)UserSlotPos;
        packet.i32SelectIndex = SelectGeneral;

        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_TYPE_CHANGE_REQ, packet);
    }

    void Send_GuildBattle_GeneralSelect()
    {
        // With no guild (id 0 or less) a system message is shown and nothing is saved or sent,
        // though OnClickStart still closes the dialog.
        long lGuildID = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
        if (0 >= lGuildID)
        {
            GlobalFunc.SetSystemMessage("가입되어있는 동맹이 없습니다.", eSYSTEM_MESSAGE_TYPE.DEFAULT);
            return;
        }

        PlayerPrefs.SetString("PVP_FreeRoom_UID", string.Format("{0}", NrTSingleton<CUser>.Instance.UID));
        PlayerPrefs.SetInt("PVP_FreeRoom_Select_GeneralKind", SelectGeneral);
        PlayerPrefs.Save();

        GS_PVP_GUILDBATTLE_USERJOIN_REQ packet = new GS_PVP_GUILDBATTLE_USERJOIN_REQ();

        packet.byCancel = 0;
        packet.i64GuildID = lGuildID;
        packet.i64UID = NrTSingleton<CUser>.Instance.UID;
        packet.i32SelectGeneral = SelectGeneral;

        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_GUILDBATTLE_USERJOIN_REQ, packet);
    }
}
