/*
 * Shows player rankings one page at a time in one of four categories, picked by toggles:
 * battlefield group ranking, overall ranking, friend ranking and a search by name. BindUIControls
 * binds three fixed sets of ten row slots, one set per list panel, and BindUIEvents wires their
 * buttons and the toggles. Choosing a category runs SetCategory, which shows the matching panel
 * and blanks every slot; for every category except search it also asks the ranking manager for
 * data. The response reaches one of four fill methods, which work out cur_page and last_page, fill
 * each visible slot through set_common_userinfo and request portraits. Paging buttons reuse the
 * current category through _setpage, and portrait callbacks later find their slot by the user ID
 * stored on it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ValtaNix;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.COMMON;
using static UIAnimation;

/// <summary>
/// A UIForm that overrides BindUIControls, BindUIEvents, SetControl and Open. Its state lives in
/// the slot arrays and in the catergory, cur_page, last_page and move_myranking fields, which the
/// fill methods and paging methods share.
/// </summary>
public class RankingDlg : UIForm
{
    /// <summary>
    /// The categories the dialog can show. NONE only means that no category has been picked yet,
    /// and Open uses it to choose a default category.
    /// </summary>
    public enum eCATEGORY
    {
        NONE,
        BATTLEFIELD_RANKING,
        ALL_RANKING,
        FRIEND_RANKING,
        SEARCH_USER,
    }

    /// <summary>
    /// The category now shown. SetCategory writes it, Open checks it to decide between choosing a
    /// default and reloading, and _setpage reads it to decide which manager call serves a page
    /// change.
    /// </summary>
    private eCATEGORY catergory = eCATEGORY.NONE;

    /// <summary>
    /// The four category toggles. Each toggle's handler changes the category only when that toggle
    /// turns on, so a toggle being turned off does nothing.
    /// </summary>
    class UICategoryInfo
    {
        public UIToggle cb_allranking;
        public UIToggle cb_friendranking;
        public UIToggle cb_mybattlefield;
        public UIToggle cb_searchuser;
    }
    UICategoryInfo ui_categoryinfo = new UICategoryInfo();
    
    //------------------------------
    public static short RANKING_NUM_PER_PAGE = 10;
    //------------------------------
    class UIMyRankingInfo_SearchUser
    {
        public Transform trans;
        public UIButtonEx btn_search;
        public UIInput input_name;
    }
    UIMyRankingInfo_SearchUser ui_myrankinginfo_searchuser = new UIMyRankingInfo_SearchUser();

    // 공통 유저
    class ui_common_userinfo
    {
        public Transform trans_ranking;
        public UILabel lb_ranking;
        public UISprite spr_ranking_icon;

        public UILabel lb_score;
        public UISprite spr_score_icon;

        public UILabel lb_username;
        public UISprite spr_userface;
        public UILabel lb_guildName;

        public UISprite spr_face;
        public UITexture tex_face;
    }

    /// <summary>
    /// Row layout used when a battlefield row belongs to the local player. Instead of a visit
    /// button it has a button that opens the battlefield info dialog, and it adds resource and cash
    /// reward widgets.
    /// </summary>
    class UIRankingInfo_Common_MyInfo : ui_common_userinfo
    {
        public Transform trans;
        public UIButtonEx btn_battlefieldinfo;

        public Transform trans_resourcebonus;
        public UILabel lb_resourcebonus; // 자원 보상

        public Transform trans_reward;
        public UILabel lb_reward_cash; // 포탈 캐쉬 보상
    }

    /// <summary>
    /// Row layout for any other player. Its visit button carries that row's user ID in its data
    /// field, written while the row is filled.
    /// </summary>
    class UIRankingInfo_Common_OtherInfo : ui_common_userinfo
    {
        public Transform trans;
        public UIButtonEx btn_visit;

        public Transform trans_reward;
        public UILabel lb_reward_cash; // 포탈 캐쉬 보상
    }

    /// <summary>
    /// One slot of the battlefield panel. Both layouts sit under the same row and only one is
    /// active at a time. userID holds the player shown in the slot so a portrait callback can find
    /// it later.
    /// </summary>
    class UIRankingInfo_Common
    {
        public Transform trans;
        public UIRankingInfo_Common_MyInfo myinfo;
        public UIRankingInfo_Common_OtherInfo otherinfo;
        public long userID;
    }

    /// <summary>
    /// Ten battlefield slots, created in BindUIControls. The array length equals
    /// RANKING_NUM_PER_PAGE, so one page fills every slot.
    /// </summary>
    UIRankingInfo_Common[] ui_rankinginfo_common = new UIRankingInfo_Common[RANKING_NUM_PER_PAGE];
    //------------------------------
    
    class UIRankingInfo_TopRank_MyInfo : ui_common_userinfo
    {
        public Transform trans;
        public UIButtonEx btn_battlefieldinfo;
        
        public Transform trans_resourcebonus;
        public UILabel lb_resourcebonus; // 자원 보상
    }

    class UIRankingInfo_TopRank_OtherInfo : ui_common_userinfo
    {
        public Transform trans;
        public UIButtonEx btn_visit;
    }

    /// <summary>
    /// A slot of the panel shared by the overall and friend rankings. It uses the same my/other
    /// pairing and userID as a battlefield slot, but has no reward widgets on the other-player
    /// side.
    /// </summary>
    class UIRankingInfo_TopRank
    {
        public Transform trans;
        public UIRankingInfo_TopRank_MyInfo myinfo;
        public UIRankingInfo_TopRank_OtherInfo otherinfo;
        public long userID;
    }

    UIRankingInfo_TopRank[] ui_rankinginfo_toprank = new UIRankingInfo_TopRank[RANKING_NUM_PER_PAGE];

    //------------------------------
    
    class UIRankingInfo_SearchUser_MyInfo : ui_common_userinfo
    {
        public Transform trans;
        public UIButtonEx btn_battlefieldinfo;

        public Transform trans_resourcebonus;
        public UILabel lb_resourcebonus; // 자원 보상
    }

    class UIRankingInfo_SearchUser_OtherInfo : ui_common_userinfo
    {
        public Transform trans;
        public UIButtonEx btn_visit;
    }

    /// <summary>
    /// A slot of the search result panel. SetControl hides its ranking section, so search rows show
    /// no rank.
    /// </summary>
    class UIRankingInfo_SearchUser
    {
        public Transform trans;
        public UIRankingInfo_SearchUser_MyInfo myinfo;
        public UIRankingInfo_SearchUser_OtherInfo otherinfo;
        public long userID;
    }

    UIRankingInfo_SearchUser[] ui_rankinginfo_searchuser = new UIRankingInfo_SearchUser[RANKING_NUM_PER_PAGE];

    //------------------------------

    private Transform trans_rankinginfo_common;
    /// <summary>
    /// Roots of the three list panels. SetCategory activates exactly one of them for each category.
    /// </summary>
    private Transform trans_rankinginfo_toprank;
    private Transform trans_rankinginfo_searchuser;
    /// <summary>
    /// Grids that lay out the slots. Reposition is called after slots are shown or hidden so that
    /// the active rows close up.
    /// </summary>
    private UIGrid grid_rankinginfo_common;
    private UIGrid grid_rankinginfo_toprank;
    private UIGrid grid_rankinginfo_searchuser;
    /// <summary>
    /// Scroll views that are reset to their start after each page is filled.
    /// </summary>
    private UIScrollView draggablepanel_rankinginfo_common;
    private UIScrollView draggablepanel_rankinginfo_toprank;
    private UIScrollView draggablepanel_rankinginfo_searchuser;

    private UIButton btn_close;
    /// <summary>
    /// The one-based page now shown. Each fill method sets it from the page value it ends with, and
    /// SetCategory resets it to 1.
    /// </summary>
    private int cur_page = 1;
    /// <summary>
    /// Page count from the last response, never below 1 once a response has arrived. It starts at
    /// 0, so LastPage before any response asks for page 0.
    /// </summary>
    private int last_page = 0;
    private UILabel ui_lb_page;
    private UIButton btn_page_firstpage;
    private UIButton btn_page_lastpage;
    private UIButton btn_page_nextpage;
    private UIButton btn_page_prevpage;
    /// <summary>
    /// Label and icon on the battlefield toggle. Open fills them with the local player's group name
    /// and icon.
    /// </summary>
    private UILabel ui_lb_my_battle_field;
    private UISprite spr_my_battle_field;
    /// <summary>
    /// Set by SetCategory so the first response after a category change can jump to the page that
    /// holds the local player. Each fill method clears it, so later paging is not redirected.
    /// </summary>
    private bool move_myranking = false;

    //------------------------------
    private bool battlefield_close_noticed = false;
    //------------------------------
    public override void BindUIControls()
    {
        // The three grid prefabs are unloaded and then loaded again before any lookup below,
        // because the grid lookups further down use these same names.
        NrTSingleton<PrefabControlSettings>.Instance.UnLoad("Ranking_New_New",   "CommonGrid");
        NrTSingleton<PrefabControlSettings>.Instance.UnLoad("Ranking_New_New",   "TopGrid");
        NrTSingleton<PrefabControlSettings>.Instance.UnLoad("Ranking_New_New",   "DragGrid");
        
        NrTSingleton<PrefabControlSettings>.Instance.Load("Ranking_New_New",   "CommonGrid",         null, true);
        NrTSingleton<PrefabControlSettings>.Instance.Load("Ranking_New_New",   "TopGrid",            null, true);
        NrTSingleton<PrefabControlSettings>.Instance.Load("Ranking_New_New",   "DragGrid",           null, true);

        // Top-level parts are found with non-recursive lookups, so each name must be a direct
        // child of the dialog root.
        Transform trans = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
        BindControl(trans, ref btn_close, "Button_Close");

        Transform trans3 = NkUtil.GetChildNoRecursive(UIObject.transform, "CheckBox");
        BindControl(trans3, ref ui_categoryinfo.cb_allranking, "Checkbox_TopRanking");
        BindControl(trans3, ref ui_categoryinfo.cb_friendranking, "Checkbox_FriendRanking");
        BindControl(trans3, ref ui_categoryinfo.cb_mybattlefield, "Checkbox_MyBattleField");
        BindControl(trans3, ref ui_categoryinfo.cb_searchuser, "Checkbox_SearchUser");
        // The battlefield toggle's own label and icon are bound from under that toggle. Open
        // writes to them.
        BindControl(ui_categoryinfo.cb_mybattlefield.transform, ref ui_lb_my_battle_field, "Label");
        BindControl(ui_categoryinfo.cb_mybattlefield.transform, ref spr_my_battle_field, "Sprite_MyBattleField");

        Transform trans4 = NkUtil.GetChildNoRecursive(UIObject.transform, "Page");
        BindControl(trans4, ref ui_lb_page, "Label_Page");
        BindControl(trans4, ref btn_page_firstpage, "Button_FirstPage");
        BindControl(trans4, ref btn_page_lastpage, "Button_LastPage");
        BindControl(trans4, ref btn_page_nextpage, "Button_NextPage");
        BindControl(trans4, ref btn_page_prevpage, "Button_PreviousPage");

        // The search bar: the input holds the name and the button triggers OnClick_Search.
        // SetCategory shows the bar only for SEARCH_USER.
        Transform trans5 = NkUtil.GetChildNoRecursive(UIObject.transform, "MyInformation_SearchUser");
        ui_myrankinginfo_searchuser.trans = trans5;
        BindControl(trans5, ref ui_myrankinginfo_searchuser.btn_search, "Button");
        BindControl(trans5, ref ui_myrankinginfo_searchuser.input_name, "Input");
        


        // The battlefield panel: the scroll view sits on the panel root, and the grid named
        // CommonGrid sits below it.
        trans_rankinginfo_common = NkUtil.GetChildNoRecursive(UIObject.transform, "DragPanel_Common");
        draggablepanel_rankinginfo_common = trans_rankinginfo_common.GetComponent<UIScrollView>();
        grid_rankinginfo_common = UITool.GetControl<UIGrid>(trans_rankinginfo_common.gameObject, "CommonGrid");
        for (int i = 0; i < ui_rankinginfo_common.Length; i++)
        {
            // Slot names are one-based and zero-padded. For example, i = 0 gives
            // "Ranking_List_One_New01" and i = 9 gives "Ranking_List_One_New10".
            string str = string.Format("Ranking_List_One_New{0:D2}", i + 1);
            Transform t = NkUtil.GetChildNoRecursive(grid_rankinginfo_common.transform, str);

            // Each slot gets both layouts. The fill methods later activate one of them and hide
            // the other.
            ui_rankinginfo_common[i] = new UIRankingInfo_Common();
            ui_rankinginfo_common[i].trans = t;

            ui_rankinginfo_common[i].myinfo = new UIRankingInfo_Common_MyInfo();
            ui_rankinginfo_common[i].otherinfo = new UIRankingInfo_Common_OtherInfo();

            ui_rankinginfo_common[i].myinfo.trans = NkUtil.GetChildNoRecursive(t, "MyInfo");
            ui_rankinginfo_common[i].myinfo.btn_battlefieldinfo = UITool.GetControl<UIButtonEx>(ui_rankinginfo_common[i].myinfo.trans, "Button_BattleFieldInfo");
            ui_rankinginfo_common[i].myinfo.trans_ranking = NkUtil.GetChildNoRecursive(ui_rankinginfo_common[i].myinfo.trans, "Ranking");
            // The rank label and the group icon both sit under the Ranking child, and
            // set_common_userinfo writes to both.
            ui_rankinginfo_common[i].myinfo.lb_ranking = UITool.GetControl<UILabel>(ui_rankinginfo_common[i].myinfo.trans_ranking.gameObject, "Label_Ranking");
            ui_rankinginfo_common[i].myinfo.spr_ranking_icon = UITool.GetControl<UISprite>(ui_rankinginfo_common[i].myinfo.trans_ranking.gameObject, "Sprite_MyBattleField");

            Transform trans_scoreinfo = NkUtil.GetChildNoRecursive(ui_rankinginfo_common[i].myinfo.trans, "ScoreInfo");
            ui_rankinginfo_common[i].myinfo.lb_score = UITool.GetControl<UILabel>(trans_scoreinfo.gameObject, "Label_Score");
            ui_rankinginfo_common[i].myinfo.spr_score_icon = UITool.GetControl<UISprite>(trans_scoreinfo.gameObject, "Sprite_Icon_Score");

            Transform trans_userinfo = NkUtil.GetChildNoRecursive(ui_rankinginfo_common[i].myinfo.trans, "UserInfo");
            ui_rankinginfo_common[i].myinfo.lb_username = UITool.GetControl<UILabel>(trans_userinfo.gameObject, "Label_Name");
            ui_rankinginfo_common[i].myinfo.spr_userface = UITool.GetControl<UISprite>(trans_userinfo.gameObject, "Sprite_Face");
            // spr_face is bound by the same name as spr_userface. It is the sprite that the
            // portrait callbacks hide when a texture arrives.
            BindControl(trans_userinfo, ref ui_rankinginfo_common[i].myinfo.lb_guildName, "Label_GuildName");
            BindControl(trans_userinfo, ref ui_rankinginfo_common[i].myinfo.spr_face, "Sprite_Face");
            // A UITexture on the face sprite's object is reused, or added if missing, and given
            // the sprite's pivot, depth and size. This way a downloaded portrait appears in the
            // same place and at the same size as the sprite it replaces.
            if (null != ui_rankinginfo_common[i].myinfo.spr_face)
            {
                ui_rankinginfo_common[i].myinfo.tex_face = ui_rankinginfo_common[i].myinfo.spr_face.gameObject.GetComponent<UITexture>();
                if (null == ui_rankinginfo_common[i].myinfo.tex_face)
                    ui_rankinginfo_common[i].myinfo.tex_face = ui_rankinginfo_common[i].myinfo.spr_face.gameObject.AddComponent<UITexture>();

                ui_rankinginfo_common[i].myinfo.tex_face.pivot = ui_rankinginfo_common[i].myinfo.spr_face.pivot;
                ui_rankinginfo_common[i].myinfo.tex_face.depth = ui_rankinginfo_common[i].myinfo.spr_face.depth;
                ui_rankinginfo_common[i].myinfo.tex_face.SetDimensions(ui_rankinginfo_common[i].myinfo.spr_face.width, ui_rankinginfo_common[i].myinfo.spr_face.height);
            }

            // The other-player layout is bound the same way, except that a visit button takes the
            // place of the battlefield info button.
            ui_rankinginfo_common[i].otherinfo.trans = NkUtil.GetChildNoRecursive(t, "OtherInfo");
            ui_rankinginfo_common[i].otherinfo.btn_visit = UITool.GetControl<UIButtonEx>(ui_rankinginfo_common[i].otherinfo.trans, "Button_Visit");
            ui_rankinginfo_common[i].otherinfo.trans_ranking = NkUtil.GetChildNoRecursive(ui_rankinginfo_common[i].otherinfo.trans, "Ranking");
            ui_rankinginfo_common[i].otherinfo.lb_ranking = UITool.GetControl<UILabel>(ui_rankinginfo_common[i].otherinfo.trans_ranking.gameObject, "Label_Ranking");
            ui_rankinginfo_common[i].otherinfo.spr_ranking_icon = UITool.GetControl<UISprite>(ui_rankinginfo_common[i].otherinfo.trans_ranking.gameObject, "Sprite_MyBattleField");

            Transform trans_scoreinfo2 = NkUtil.GetChildNoRecursive(ui_rankinginfo_common[i].otherinfo.trans, "ScoreInfo");
            ui_rankinginfo_common[i].otherinfo.lb_score = UITool.GetControl<UILabel>(trans_scoreinfo2.gameObject, "Label_Score");
            ui_rankinginfo_common[i].otherinfo.spr_score_icon = UITool.GetControl<UISprite>(trans_scoreinfo2.gameObject, "Sprite_Icon_Score");

            Transform trans_userinfo2 = NkUtil.GetChildNoRecursive(ui_rankinginfo_common[i].otherinfo.trans, "UserInfo");
            ui_rankinginfo_common[i].otherinfo.lb_username = UITool.GetControl<UILabel>(trans_userinfo2.gameObject, "Label_Name");
            ui_rankinginfo_common[i].otherinfo.spr_userface = UITool.GetControl<UISprite>(trans_userinfo2.gameObject, "Sprite_Face");
            BindControl(trans_userinfo2, ref ui_rankinginfo_common[i].otherinfo.lb_guildName, "Label_GuildName");
            BindControl(trans_userinfo2, ref ui_rankinginfo_common[i].otherinfo.spr_face, "Sprite_Face");
            if (null != ui_rankinginfo_common[i].otherinfo.spr_face)
            {
                ui_rankinginfo_common[i].otherinfo.tex_face = ui_rankinginfo_common[i].otherinfo.spr_face.gameObject.GetComponent<UITexture>();
                if (null == ui_rankinginfo_common[i].otherinfo.tex_face)
                    ui_rankinginfo_common[i].otherinfo.tex_face = ui_rankinginfo_common[i].otherinfo.spr_face.gameObject.AddComponent<UITexture>();

                ui_rankinginfo_common[i].otherinfo.tex_face.pivot = ui_rankinginfo_common[i].otherinfo.spr_face.pivot;
                ui_rankinginfo_common[i].otherinfo.tex_face.depth = ui_rankinginfo_common[i].otherinfo.spr_face.depth;
                ui_rankinginfo_common[i].otherinfo.tex_face.SetDimensions(ui_rankinginfo_common[i].otherinfo.spr_face.width, ui_rankinginfo_common[i].otherinfo.spr_face.height);
            }
        }

        // The panel for the overall and friend rankings. Its slots use Ranking_List_All_New names
        // under TopGrid.
        trans_rankinginfo_toprank = NkUtil.GetChildNoRecursive(UIObject.transform, "DragPanel_TopRank");
        draggablepanel_rankinginfo_toprank = trans_rankinginfo_toprank.GetComponent<UIScrollView>();
        grid_rankinginfo_toprank = UITool.GetControl<UIGrid>(trans_rankinginfo_toprank.gameObject, "TopGrid");
        for (int i = 0; i < ui_rankinginfo_toprank.Length; i++)
        {
             // Same naming scheme as the battlefield slots. For example, i = 0 gives
             // "Ranking_List_All_New01".
             string str = string.Format("Ranking_List_All_New{0:D2}", i + 1);
             Transform t = NkUtil.GetChildNoRecursive(grid_rankinginfo_toprank.transform, str);

             ui_rankinginfo_toprank[i] = new UIRankingInfo_TopRank();
             ui_rankinginfo_toprank[i].trans = t;

             ui_rankinginfo_toprank[i].myinfo = new UIRankingInfo_TopRank_MyInfo();
             ui_rankinginfo_toprank[i].otherinfo = new UIRankingInfo_TopRank_OtherInfo();

             ui_rankinginfo_toprank[i].myinfo.trans = NkUtil.GetChildNoRecursive(t, "MyInfo");
             ui_rankinginfo_toprank[i].myinfo.btn_battlefieldinfo = UITool.GetControl<UIButtonEx>(ui_rankinginfo_toprank[i].myinfo.trans, "Button_BattleFieldInfo");
             ui_rankinginfo_toprank[i].myinfo.trans_ranking = NkUtil.GetChildNoRecursive(ui_rankinginfo_toprank[i].myinfo.trans, "Ranking");
             ui_rankinginfo_toprank[i].myinfo.lb_ranking = UITool.GetControl<UILabel>(ui_rankinginfo_toprank[i].myinfo.trans_ranking.gameObject, "Label_Ranking");
             ui_rankinginfo_toprank[i].myinfo.spr_ranking_icon = UITool.GetControl<UISprite>(ui_rankinginfo_toprank[i].myinfo.trans_ranking.gameObject, "Sprite_MyBattleField");

             Transform trans_scoreinfo = NkUtil.GetChildNoRecursive(ui_rankinginfo_toprank[i].myinfo.trans, "ScoreInfo");
             ui_rankinginfo_toprank[i].myinfo.lb_score = UITool.GetControl<UILabel>(trans_scoreinfo.gameObject, "Label_Score");
             ui_rankinginfo_toprank[i].myinfo.spr_score_icon = UITool.GetControl<UISprite>(trans_scoreinfo.gameObject, "Sprite_Icon_Score");

             Transform trans_userinfo = NkUtil.GetChildNoRecursive(ui_rankinginfo_toprank[i].myinfo.trans, "UserInfo");
             ui_rankinginfo_toprank[i].myinfo.lb_username = UITool.GetControl<UILabel>(trans_userinfo.gameObject, "Label_Name");
             ui_rankinginfo_toprank[i].myinfo.spr_userface = UITool.GetControl<UISprite>(trans_userinfo.gameObject, "Sprite_Face");
             BindControl(trans_userinfo, ref ui_rankinginfo_toprank[i].myinfo.lb_guildName, "Label_GuildName");
             BindControl(trans_userinfo, ref ui_rankinginfo_toprank[i].myinfo.spr_face, "Sprite_Face");
             if (null != ui_rankinginfo_toprank[i].myinfo.spr_face)
             {
                 ui_rankinginfo_toprank[i].myinfo.tex_face = ui_rankinginfo_toprank[i].myinfo.spr_face.gameObject.GetComponent<UITexture>();
                 if (null == ui_rankinginfo_toprank[i].myinfo.tex_face)
                     ui_rankinginfo_toprank[i].myinfo.tex_face = ui_rankinginfo_toprank[i].myinfo.spr_face.gameObject.AddComponent<UITexture>();

                 ui_rankinginfo_toprank[i].myinfo.tex_face.pivot = ui_rankinginfo_toprank[i].myinfo.spr_face.pivot;
                 ui_rankinginfo_toprank[i].myinfo.tex_face.depth = ui_rankinginfo_toprank[i].myinfo.spr_face.depth;
                 ui_rankinginfo_toprank[i].myinfo.tex_face.SetDimensions(ui_rankinginfo_toprank[i].myinfo.spr_face.width, ui_rankinginfo_toprank[i].myinfo.spr_face.height);
             }

             ui_rankinginfo_toprank[i].otherinfo.trans = NkUtil.GetChildNoRecursive(t, "OtherInfo");
             ui_rankinginfo_toprank[i].otherinfo.btn_visit = UITool.GetControl<UIButtonEx>(ui_rankinginfo_toprank[i].otherinfo.trans, "Button_Visit");
             ui_rankinginfo_toprank[i].otherinfo.trans_ranking = NkUtil.GetChildNoRecursive(ui_rankinginfo_toprank[i].otherinfo.trans, "Ranking");
             ui_rankinginfo_toprank[i].otherinfo.lb_ranking = UITool.GetControl<UILabel>(ui_rankinginfo_toprank[i].otherinfo.trans_ranking.gameObject, "Label_Ranking");
             ui_rankinginfo_toprank[i].otherinfo.spr_ranking_icon = UITool.GetControl<UISprite>(ui_rankinginfo_toprank[i].otherinfo.trans_ranking.gameObject, "Sprite_MyBattleField");

             Transform trans_scoreinfo2 = NkUtil.GetChildNoRecursive(ui_rankinginfo_toprank[i].otherinfo.trans, "ScoreInfo");
             ui_rankinginfo_toprank[i].otherinfo.lb_score = UITool.GetControl<UILabel>(trans_scoreinfo2.gameObject, "Label_Score");
             ui_rankinginfo_toprank[i].otherinfo.spr_score_icon = UITool.GetControl<UISprite>(trans_scoreinfo2.gameObject, "Sprite_Icon_Score");

             Transform trans_userinfo2 = NkUtil.GetChildNoRecursive(ui_rankinginfo_toprank[i].otherinfo.trans, "UserInfo");
             ui_rankinginfo_toprank[i].otherinfo.lb_username = UITool.GetControl<UILabel>(trans_userinfo2.gameObject, "Label_Name");
             ui_rankinginfo_toprank[i].otherinfo.spr_userface = UITool.GetControl<UISprite>(trans_userinfo2.gameObject, "Sprite_Face");
             BindControl(trans_userinfo2, ref ui_rankinginfo_toprank[i].otherinfo.lb_guildName, "Label_GuildName");
             BindControl(trans_userinfo2, ref ui_rankinginfo_toprank[i].otherinfo.spr_face, "Sprite_Face");
             if (null != ui_rankinginfo_toprank[i].otherinfo.spr_face)
             {
                 ui_rankinginfo_toprank[i].otherinfo.tex_face = ui_rankinginfo_toprank[i].otherinfo.spr_face.gameObject.GetComponent<UITexture>();
                 if (null == ui_rankinginfo_toprank[i].otherinfo.tex_face)
                     ui_rankinginfo_toprank[i].otherinfo.tex_face = ui_rankinginfo_toprank[i].otherinfo.spr_face.gameObject.AddComponent<UITexture>();

                 ui_rankinginfo_toprank[i].otherinfo.tex_face.pivot = ui_rankinginfo_toprank[i].otherinfo.spr_face.pivot;
                 ui_rankinginfo_toprank[i].otherinfo.tex_face.depth = ui_rankinginfo_toprank[i].otherinfo.spr_face.depth;
                 ui_rankinginfo_toprank[i].otherinfo.tex_face.SetDimensions(ui_rankinginfo_toprank[i].otherinfo.spr_face.width, ui_rankinginfo_toprank[i].otherinfo.spr_face.height);
             }
        }

        // Search slots use the same names as the top-rank slots, but they sit under DragGrid in
        // their own panel, so the two lookups find different objects.
        trans_rankinginfo_searchuser = NkUtil.GetChildNoRecursive(UIObject.transform, "DragPanel_SearchUser");
        draggablepanel_rankinginfo_searchuser = trans_rankinginfo_searchuser.GetComponent<UIScrollView>();
        grid_rankinginfo_searchuser = UITool.GetControl<UIGrid>(trans_rankinginfo_searchuser.gameObject, "DragGrid");
        for (int i = 0; i < ui_rankinginfo_searchuser.Length; i++)
        {
            string str = string.Format("Ranking_List_All_New{0:D2}", i + 1);
            Transform t = NkUtil.GetChildNoRecursive(grid_rankinginfo_searchuser.transform, str);

            ui_rankinginfo_searchuser[i] = new UIRankingInfo_SearchUser();
            ui_rankinginfo_searchuser[i].trans = t;

            ui_rankinginfo_searchuser[i].myinfo = new UIRankingInfo_SearchUser_MyInfo();
            ui_rankinginfo_searchuser[i].otherinfo = new UIRankingInfo_SearchUser_OtherInfo();

            ui_rankinginfo_searchuser[i].myinfo.trans = NkUtil.GetChildNoRecursive(t, "MyInfo");
            ui_rankinginfo_searchuser[i].myinfo.btn_battlefieldinfo = UITool.GetControl<UIButtonEx>(ui_rankinginfo_searchuser[i].myinfo.trans, "Button_BattleFieldInfo");
            ui_rankinginfo_searchuser[i].myinfo.trans_ranking = NkUtil.GetChildNoRecursive(ui_rankinginfo_searchuser[i].myinfo.trans, "Ranking");
            ui_rankinginfo_searchuser[i].myinfo.lb_ranking = UITool.GetControl<UILabel>(ui_rankinginfo_searchuser[i].myinfo.trans_ranking.gameObject, "Label_Ranking");
            ui_rankinginfo_searchuser[i].myinfo.spr_ranking_icon = UITool.GetControl<UISprite>(ui_rankinginfo_searchuser[i].myinfo.trans_ranking.gameObject, "Sprite_MyBattleField");

            Transform trans_scoreinfo = NkUtil.GetChildNoRecursive(ui_rankinginfo_searchuser[i].myinfo.trans, "ScoreInfo");
            ui_rankinginfo_searchuser[i].myinfo.lb_score = UITool.GetControl<UILabel>(trans_scoreinfo.gameObject, "Label_Score");
            ui_rankinginfo_searchuser[i].myinfo.spr_score_icon = UITool.GetControl<UISprite>(trans_scoreinfo.gameObject, "Sprite_Icon_Score");

            Transform trans_userinfo = NkUtil.GetChildNoRecursive(ui_rankinginfo_searchuser[i].myinfo.trans, "UserInfo");
            ui_rankinginfo_searchuser[i].myinfo.lb_username = UITool.GetControl<UILabel>(trans_userinfo.gameObject, "Label_Name");
            ui_rankinginfo_searchuser[i].myinfo.spr_userface = UITool.GetControl<UISprite>(trans_userinfo.gameObject, "Sprite_Face");
            BindControl(trans_userinfo, ref ui_rankinginfo_searchuser[i].myinfo.lb_guildName, "Label_GuildName");
            BindControl(trans_userinfo, ref ui_rankinginfo_searchuser[i].myinfo.spr_face, "Sprite_Face");
            if (null != ui_rankinginfo_searchuser[i].myinfo.spr_face)
            {
                ui_rankinginfo_searchuser[i].myinfo.tex_face = ui_rankinginfo_searchuser[i].myinfo.spr_face.gameObject.GetComponent<UITexture>();
                if (null == ui_rankinginfo_searchuser[i].myinfo.tex_face)
                    ui_rankinginfo_searchuser[i].myinfo.tex_face = ui_rankinginfo_searchuser[i].myinfo.spr_face.gameObject.AddComponent<UITexture>();

                ui_rankinginfo_searchuser[i].myinfo.tex_face.pivot = ui_rankinginfo_searchuser[i].myinfo.spr_face.pivot;
                ui_rankinginfo_searchuser[i].myinfo.tex_face.depth = ui_rankinginfo_searchuser[i].myinfo.spr_face.depth;
                ui_rankinginfo_searchuser[i].myinfo.tex_face.SetDimensions(ui_rankinginfo_searchuser[i].myinfo.spr_face.width, ui_rankinginfo_searchuser[i].myinfo.spr_face.height);
            }

            ui_rankinginfo_searchuser[i].otherinfo.trans = NkUtil.GetChildNoRecursive(t, "OtherInfo");
            ui_rankinginfo_searchuser[i].otherinfo.btn_visit = UITool.GetControl<UIButtonEx>(ui_rankinginfo_searchuser[i].otherinfo.trans, "Button_Visit");
            ui_rankinginfo_searchuser[i].otherinfo.trans_ranking = NkUtil.GetChildNoRecursive(ui_rankinginfo_searchuser[i].otherinfo.trans, "Ranking");
            ui_rankinginfo_searchuser[i].otherinfo.lb_ranking = UITool.GetControl<UILabel>(ui_rankinginfo_searchuser[i].otherinfo.trans_ranking.gameObject, "Label_Ranking");
            ui_rankinginfo_searchuser[i].otherinfo.spr_ranking_icon = UITool.GetControl<UISprite>(ui_rankinginfo_searchuser[i].otherinfo.trans_ranking.gameObject, "Sprite_MyBattleField");

            Transform trans_scoreinfo2 = NkUtil.GetChildNoRecursive(ui_rankinginfo_searchuser[i].otherinfo.trans, "ScoreInfo");
            ui_rankinginfo_searchuser[i].otherinfo.lb_score = UITool.GetControl<UILabel>(trans_scoreinfo2.gameObject, "Label_Score");
            ui_rankinginfo_searchuser[i].otherinfo.spr_score_icon = UITool.GetControl<UISprite>(trans_scoreinfo2.gameObject, "Sprite_Icon_Score");

            Transform trans_userinfo2 = NkUtil.GetChildNoRecursive(ui_rankinginfo_searchuser[i].otherinfo.trans, "UserInfo");
            ui_rankinginfo_searchuser[i].otherinfo.lb_username = UITool.GetControl<UILabel>(trans_userinfo2.gameObject, "Label_Name");
            ui_rankinginfo_searchuser[i].otherinfo.spr_userface = UITool.GetControl<UISprite>(trans_userinfo2.gameObject, "Sprite_Face");
            BindControl(trans_userinfo2, ref ui_rankinginfo_searchuser[i].otherinfo.lb_guildName, "Label_GuildName");
            BindControl(trans_userinfo2, ref ui_rankinginfo_searchuser[i].otherinfo.spr_face, "Sprite_Face");
            if (null != ui_rankinginfo_searchuser[i].otherinfo.spr_face)
            {
                ui_rankinginfo_searchuser[i].otherinfo.tex_face = ui_rankinginfo_searchuser[i].otherinfo.spr_face.gameObject.GetComponent<UITexture>();
                if (null == ui_rankinginfo_searchuser[i].otherinfo.tex_face)
                    ui_rankinginfo_searchuser[i].otherinfo.tex_face = ui_rankinginfo_searchuser[i].otherinfo.spr_face.gameObject.AddComponent<UITexture>();

                ui_rankinginfo_searchuser[i].otherinfo.tex_face.pivot = ui_rankinginfo_searchuser[i].otherinfo.spr_face.pivot;
                ui_rankinginfo_searchuser[i].otherinfo.tex_face.depth = ui_rankinginfo_searchuser[i].otherinfo.spr_face.depth;
                ui_rankinginfo_searchuser[i].otherinfo.tex_face.SetDimensions(ui_rankinginfo_searchuser[i].otherinfo.spr_face.width, ui_rankinginfo_searchuser[i].otherinfo.spr_face.height);
            }
        }
    }

    //----------------------------------------------------------
    // BindUIEvents
    //----------------------------------------------------------
    public override void BindUIEvents()
    {
        // Every row's battlefield info and visit buttons, across all three panels, share the same
        // two handlers. The visit handler tells rows apart only by the button's data, which is why
        // the fill methods write a user ID into it.
        BindEvent(btn_close, OnClick_Close);
        foreach (UIRankingInfo_Common info in ui_rankinginfo_common)
        {
            BindEvent(info.myinfo.btn_battlefieldinfo, OnClick_BattleFieldInfo);
            BindEvent(info.otherinfo.btn_visit, OnClick_Visit);
        }
        foreach (UIRankingInfo_TopRank info in ui_rankinginfo_toprank)
        {
            BindEvent(info.myinfo.btn_battlefieldinfo, OnClick_BattleFieldInfo);
            BindEvent(info.otherinfo.btn_visit, OnClick_Visit);
        }
        foreach (UIRankingInfo_SearchUser info in ui_rankinginfo_searchuser)
        {
            BindEvent(info.myinfo.btn_battlefieldinfo, OnClick_BattleFieldInfo);
            BindEvent(info.otherinfo.btn_visit, OnClick_Visit);
        }

        BindEvent(ui_myrankinginfo_searchuser.btn_search, OnClick_Search);

        // The toggles and paging buttons. The four category handlers ignore the event sent when a
        // toggle is turned off.
        BindEvent(ui_categoryinfo.cb_allranking, OnClick_AllRanking);
        BindEvent(ui_categoryinfo.cb_friendranking, OnClick_FriendRanking);
        BindEvent(ui_categoryinfo.cb_mybattlefield, OnClick_MyBattleField);
        BindEvent(ui_categoryinfo.cb_searchuser, OnClick_SearchUser);
        BindEvent(btn_page_firstpage, OnClick_FirstPage);
        BindEvent(btn_page_lastpage, OnClick_LastPage);
        BindEvent(btn_page_nextpage, OnClick_NextPage);
        BindEvent(btn_page_prevpage, OnClick_PrevPage);
    }

    //----------------------------------------------------------
    // SetControl
    //----------------------------------------------------------
    public override void SetControl()
    {
        // Search slots never show a rank. Their ranking sections are hidden once here, and nothing
        // in this class turns them back on.
        foreach (UIRankingInfo_SearchUser info in ui_rankinginfo_searchuser)
        {
            info.myinfo.trans_ranking.gameObject.SetActive(false);
            info.otherinfo.trans_ranking.gameObject.SetActive(false);
        }
    }

    //----------------------------------------------------------
    // Open
    //----------------------------------------------------------
    public override void Open()
    {
        // The base class opens first. After that, the notice flag is reset each time the dialog
        // opens.
        base.Open();

        battlefield_close_noticed = false;

        // On the first open no category is set yet. A player with a battlefield grade of zero or
        // more starts on the battlefield toggle, and a player with a negative grade starts on the
        // overall ranking. The choice is made by setting a toggle, so catergory itself stays NONE
        // inside this block.
        if (catergory == eCATEGORY.NONE) {
            if (NrTSingleton<CUser>.Instance.Plunder_Grade >= 0) {
                ui_categoryinfo.cb_mybattlefield.value = true;
            }
            else {
                ui_categoryinfo.cb_allranking.value = true;
            }
        }

        // When a category is remembered from an earlier open, that category is reloaded from page
        // 1 and redirected to the player's own page. SEARCH_USER is left as it was, so an earlier
        // search stays on screen, and NONE is skipped.
        if (catergory == eCATEGORY.BATTLEFIELD_RANKING ||
            catergory == eCATEGORY.FRIEND_RANKING ||
            catergory == eCATEGORY.ALL_RANKING)
        {
            SetCategory(catergory);
        }

        string title = string.Empty;
        // The battlefield toggle's label and icon follow the player's current grade on every open,
        // whichever category is shown.
        title = NrTSingleton<RankingManager>.Instance.GetRankingName(NrTSingleton<CUser>.Instance.Plunder_Grade);
        ui_lb_my_battle_field.text = title;
        spr_my_battle_field.spriteName = NrTSingleton<TableRankingGroupInfo>.Instance.get_rankingIcon(NrTSingleton<CUser>.Instance.Plunder_Grade);
    }

    //----------------------------------------------------------
    // ALLRANKING - 유저 전체 랭킹 정보 처리 함수
    //----------------------------------------------------------
    void on_update_allranking_userranking(int total_userranking_num, int page, AllRanking_UserRankingInfo[] user_ranking_info)
    {
        // The page count is the total divided by the page size, rounded up, with a floor of 1. For
        // example, 25 users gives 25 / 10 = 2, plus 1 for the remainder of 5, so 3 pages. Zero
        // users gives 0, which is raised to 1.
        last_page = total_userranking_num / RANKING_NUM_PER_PAGE;
        if ((total_userranking_num % RANKING_NUM_PER_PAGE) > 0)
            last_page++;
        last_page = System.Math.Max(last_page, 1);

        // The overall ranking never jumps to the local player's page here. The flag is only
        // cleared, so the page asked for is the page shown.
        if (move_myranking)
        {
            //	이동을 한번만 하기 위해서.
            move_myranking = false;
        }

        // The page number is taken from the response as given.
        cur_page = page;
        ui_lb_page.text = string.Format("{0}/{1}", cur_page, last_page);

        // The array holds only the requested page, so slot i shows entry i directly. For example,
        // with 7 entries, slots 0 to 6 are shown and slots 7 to 9 are hidden.
        for (int i = 0; i < RANKING_NUM_PER_PAGE; i++)
        {
            if (i >= user_ranking_info.Length)
            {
                ui_rankinginfo_toprank[i].trans.gameObject.SetActive(false);
                continue;
            }
            ui_rankinginfo_toprank[i].trans.gameObject.SetActive(true);

            // my battlefieldinfo 에 체크를 한다.
            bool myranking_checked = user_ranking_info[i].name == NrTSingleton<CUser>.Instance.CharName;
            ui_common_userinfo common_userinfo = null;
            if (myranking_checked)
            {
                ui_rankinginfo_toprank[i].myinfo.trans.gameObject.SetActive(true);
                ui_rankinginfo_toprank[i].otherinfo.trans.gameObject.SetActive(false);

                common_userinfo = ui_rankinginfo_toprank[i].myinfo;
            }
            else
            {
                ui_rankinginfo_toprank[i].myinfo.trans.gameObject.SetActive(false);
                ui_rankinginfo_toprank[i].otherinfo.trans.gameObject.SetActive(true);

                common_userinfo = ui_rankinginfo_toprank[i].otherinfo;
            }

            // The user ID is stored before the portrait is requested, so the portrait callback can
            // find this slot.
            ui_rankinginfo_toprank[i].userID = user_ranking_info[i].uid;

            set_common_userinfo(common_userinfo,
                                user_ranking_info[i].name,
                                user_ranking_info[i].rank,
                                user_ranking_info[i].score,
                                user_ranking_info[i].ranking_group,
                                user_ranking_info[i].guildName);
                                

            // portrait
            if (false == TsPlatform.IsEditor)
            {
                // Portraits are requested only outside the editor. The manager is given both a
                // download callback and an update callback for the overall ranking slots.
                NrTSingleton<PortraitManager>.Instance.SetUserPortrait(user_ranking_info[i].uid, DownloadAllRankingPortrait, UpdateAllRankingPortrait);
            }

            // The user ID is written only to the other-player layout, because the my-info layout
            // has no visit button.
            ui_rankinginfo_toprank[i].otherinfo.btn_visit.data = user_ranking_info[i].uid;
        }

        // The grid relayout closes the gaps left by hidden slots, and the scroll view returns to
        // its start for the new page.
        grid_rankinginfo_toprank.Reposition();
        draggablepanel_rankinginfo_toprank.ResetPosition();
    }

    //----------------------------------------------------------
    // PLUNDER - 유저의 그룹이 없을 경우, YesNo 창에서 호출됨
    //----------------------------------------------------------
    public void on_battlefieldranking_nogroup_yes(string userdata)
    {
        // Answering yes selects the overall ranking toggle instead of calling SetCategory
        // directly, so the toggle handler decides what gets loaded.
        ui_categoryinfo.cb_allranking.value = true;
    }

    //----------------------------------------------------------
    // SEARCHUSER - 유저 검색 랭킹 정보 처리 함수
    //----------------------------------------------------------
    void on_update_searchuser_userranking(int page, List<SearchUserRanking_RankingInfo> searchuserranking_rankinginfo)
    {
        // An empty result shows a system message but does not return. The code below still hides
        // every slot and shows the page label as 1/1.
        if (searchuserranking_rankinginfo.Count == 0)
        {
            GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("PvP", 288), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0L);
        }

        // Search results arrive as one full list. The page count comes from the list length, using
        // the same rounding as the overall ranking.
        last_page = searchuserranking_rankinginfo.Count / RANKING_NUM_PER_PAGE;
        if ((searchuserranking_rankinginfo.Count % RANKING_NUM_PER_PAGE) > 0)
            last_page++;
        last_page = System.Math.Max(last_page, 1);

        if (move_myranking)
        {
            //	이동을 한번만 하기 위해서.
            move_myranking = false;

            // On the first response after a category change, the page becomes the one that
            // contains the player's rank. For example, rank 23 gives (23 - 1) / 10 + 1 = 3. If the
            // player's name is not in the list, the page that was passed in is kept.
            foreach (SearchUserRanking_RankingInfo info in searchuserranking_rankinginfo)
            {
                if (info.name != NrTSingleton<CUser>.Instance.CharName)
                    continue;

                page = (info.rank - 1) / RANKING_NUM_PER_PAGE + 1;
                break;
            }
        }

        cur_page = page;
        ui_lb_page.text = string.Format("{0}/{1}", cur_page, last_page);

        // rank_i indexes the full list. Page 3 starts at (3 - 1) * 10 = 20, so slots 0 to 9 show
        // entries 20 to 29, and any slot past the end of the list is hidden.
        for (int i = 0, rank_i = (cur_page - 1) * RANKING_NUM_PER_PAGE; i < RANKING_NUM_PER_PAGE; i++, rank_i++)
        {
            if (rank_i >= searchuserranking_rankinginfo.Count)
            {
                ui_rankinginfo_searchuser[i].trans.gameObject.SetActive(false);
                continue;
            }
            ui_rankinginfo_searchuser[i].trans.gameObject.SetActive(true);

            // my battlefieldinfo 에 체크를 한다.
            bool myranking_checked = searchuserranking_rankinginfo[rank_i].name == NrTSingleton<CUser>.Instance.CharName;
            ui_common_userinfo common_userinfo = null;
            if (myranking_checked)
            {
                ui_rankinginfo_searchuser[i].myinfo.trans.gameObject.SetActive(true);
                ui_rankinginfo_searchuser[i].otherinfo.trans.gameObject.SetActive(false);

                common_userinfo = ui_rankinginfo_searchuser[i].myinfo;
            }
            else
            {
                ui_rankinginfo_searchuser[i].myinfo.trans.gameObject.SetActive(false);
                ui_rankinginfo_searchuser[i].otherinfo.trans.gameObject.SetActive(true);

                common_userinfo = ui_rankinginfo_searchuser[i].otherinfo;
            }

            // The user ID is stored on the search slot so that the search portrait callback can
            // find the slot.
            ui_rankinginfo_searchuser[i].userID = searchuserranking_rankinginfo[rank_i].uid;

            set_common_userinfo(common_userinfo,
                                searchuserranking_rankinginfo[rank_i].name,
                                searchuserranking_rankinginfo[rank_i].rank,
                                searchuserranking_rankinginfo[rank_i].score, 
                                searchuserranking_rankinginfo[rank_i].ranking_group,
                                searchuserranking_rankinginfo[rank_i].guildName);

            // portrait
            if (false == TsPlatform.IsEditor)
            {
                // The search panel has its own portrait callbacks, which look only through the
                // search slots.
                NrTSingleton<PortraitManager>.Instance.SetUserPortrait(searchuserranking_rankinginfo[rank_i].uid, DownloadSearchListPortrait, UpdateSearchListPortrait);
            }

            ui_rankinginfo_searchuser[i].otherinfo.btn_visit.data = searchuserranking_rankinginfo[rank_i].uid;
        }

        grid_rankinginfo_searchuser.Reposition();
        draggablepanel_rankinginfo_searchuser.ResetPosition();
    }

    //----------------------------------------------------------
    // FRINEDRANKING - 친구 랭킹 처리 함수
    //----------------------------------------------------------
    void on_update_friendranking(int page, List<FriendRanking_RankingInfo> friend_ranking_info)
    {
        // Friends arrive as one full list, with the same page rounding and floor as the other
        // categories.
        last_page = friend_ranking_info.Count / RANKING_NUM_PER_PAGE;
        if ((friend_ranking_info.Count % RANKING_NUM_PER_PAGE) > 0)
            last_page++;
        last_page = System.Math.Max(last_page, 1);

        if (move_myranking)
        {
            //	이동을 한번만 하기 위해서.
            move_myranking = false;

            // Jumps to the page holding the player's own rank, but only once after a category
            // change. It matches by name in the same way as the search list.
            foreach (FriendRanking_RankingInfo info in friend_ranking_info)
            {
                if (info.name != NrTSingleton<CUser>.Instance.CharName)
                    continue;

                page = (info.rank - 1) / RANKING_NUM_PER_PAGE + 1;
                break;
            }
        }

        cur_page = page;
        ui_lb_page.text = string.Format("{0}/{1}", cur_page, last_page);

        // Friend rows reuse the overall ranking panel's slots, indexed into the full list page by
        // page.
        for (int i = 0, rank_i = (cur_page - 1) * RANKING_NUM_PER_PAGE; i < RANKING_NUM_PER_PAGE; i++, rank_i++)
        {
            if (rank_i >= friend_ranking_info.Count)
            {
                ui_rankinginfo_toprank[i].trans.gameObject.SetActive(false);
                continue;
            }
            ui_rankinginfo_toprank[i].trans.gameObject.SetActive(true);

            if (rank_i >= friend_ranking_info.Count)
            {
                NDebug.LogError("out of range ... :start_index:{0}, page:{1}, friend count:{2}", rank_i, cur_page, friend_ranking_info.Count);
            }
            
            // my battlefieldinfo 에 체크를 한다.
            bool myranking_checked = friend_ranking_info[rank_i].name == NrTSingleton<CUser>.Instance.CharName;
            ui_common_userinfo common_userinfo = null;
            if (myranking_checked)
            {
                ui_rankinginfo_toprank[i].myinfo.trans.gameObject.SetActive(true);
                ui_rankinginfo_toprank[i].otherinfo.trans.gameObject.SetActive(false);

                common_userinfo = ui_rankinginfo_toprank[i].myinfo;
            }
            else
            {
                ui_rankinginfo_toprank[i].myinfo.trans.gameObject.SetActive(false);
                ui_rankinginfo_toprank[i].otherinfo.trans.gameObject.SetActive(true);

                common_userinfo = ui_rankinginfo_toprank[i].otherinfo;
            }

            // Friend entries carry no guild name. Passing an empty string hides the guild label on
            // every friend row.
            set_common_userinfo(common_userinfo, 
                                friend_ranking_info[rank_i].name,
                                friend_ranking_info[rank_i].rank,
                                friend_ranking_info[rank_i].score,
                                friend_ranking_info[rank_i].ranking_group,
                                string.Empty);

            ui_rankinginfo_toprank[i].userID = friend_ranking_info[rank_i].uid;

            // portrait
            if (false == TsPlatform.IsEditor)
            {
                // Friend rows share the top-rank slots, so they use the overall ranking portrait
                // callbacks.
                NrTSingleton<PortraitManager>.Instance.SetUserPortrait(friend_ranking_info[rank_i].uid, DownloadAllRankingPortrait, UpdateAllRankingPortrait);
            }

            ui_rankinginfo_toprank[i].otherinfo.btn_visit.data = friend_ranking_info[rank_i].uid;
        }

        grid_rankinginfo_toprank.Reposition();
        draggablepanel_rankinginfo_toprank.ResetPosition();
    }

    //----------------------------------------------------------
    // PLUNDER Ranking 정보 처리 함수
    //----------------------------------------------------------
    public void Plunder_Ranking_Update(int i32Page, int i32TotalGroupCnt, List<PROTOCOL.COMMON.PLUNDER_RANGKING_INFO> PlunderRankingInfoList)
    {
        // The total group count comes from the caller. PlunderRankingUpdate passes Count() from
        // the manager's cached data.
        last_page = i32TotalGroupCnt / RANKING_NUM_PER_PAGE;
        if ((i32TotalGroupCnt % RANKING_NUM_PER_PAGE) > 0)
            last_page++;
        last_page = System.Math.Max(last_page, 1);

        if (move_myranking)
        {
            //	이동을 한번만 하기 위해서.
            move_myranking = false;

            // Here the rank is derived from the list index and cur_page, and the player is matched
            // by user ID. After SetCategory, cur_page is 1, so index 14 gives 14 + 1 + 0 = 15 and
            // page (15 - 1) / 10 + 1 = 2.
            for(int i=0; i < PlunderRankingInfoList.Count; i++)
            {
                if (PlunderRankingInfoList[i].i64UserID != NrTSingleton<CUser>.Instance.UID)
                    continue;

                int iRank = i + (1 + (cur_page - 1) * RANKING_NUM_PER_PAGE);
                
                i32Page = ( iRank - 1 ) / RANKING_NUM_PER_PAGE + 1;
                break;
            }
        }

        cur_page = i32Page;
        ui_lb_page.text = string.Format("{0}/{1}", cur_page, last_page);

        // The list is indexed page by page from the start of the whole list, as in the friend and
        // search rankings.
        for (int i = 0, rank_i = (cur_page - 1) * RANKING_NUM_PER_PAGE; i < RANKING_NUM_PER_PAGE; i++, rank_i++)
        {
            if (rank_i >= PlunderRankingInfoList.Count )
            {
                ui_rankinginfo_common[i].trans.gameObject.SetActive(false);
                continue;
            }
            ui_rankinginfo_common[i].trans.gameObject.SetActive(true);

            // my battlefieldinfo 에 체크를 한다.
            bool myranking_checked = TKString.NEWString(PlunderRankingInfoList[rank_i].szNickName) == NrTSingleton<CUser>.Instance.CharName;
            ui_common_userinfo common_userinfo = null;
            if (myranking_checked)
            {
                ui_rankinginfo_common[i].myinfo.trans.gameObject.SetActive(true);
                ui_rankinginfo_common[i].otherinfo.trans.gameObject.SetActive(false);

                common_userinfo = ui_rankinginfo_common[i].myinfo;
             }
            else
            {
                ui_rankinginfo_common[i].myinfo.trans.gameObject.SetActive(false);
                ui_rankinginfo_common[i].otherinfo.trans.gameObject.SetActive(true);

                common_userinfo = ui_rankinginfo_common[i].otherinfo;
            }

            ui_rankinginfo_common[i].userID = PlunderRankingInfoList[rank_i].i64UserID;
            
            // The rank shown is the row's position, not a stored value. For example, page 2, slot
            // 4 gives 4 + 1 + 10 = 15. So the order of the list decides the ranks, and the grade
            // selects the icon.
            set_common_userinfo(common_userinfo, 
                                TKString.NEWString(PlunderRankingInfoList[rank_i].szNickName),
                                 i + 1 + ((cur_page - 1) * RANKING_NUM_PER_PAGE),
                                PlunderRankingInfoList[rank_i].i32Score, 
                                PlunderRankingInfoList[rank_i].i32Grade,
                                TKString.NEWString(PlunderRankingInfoList[rank_i].szGuildName));
                                

            // portrait
            if (false == TsPlatform.IsEditor)
            {
                // Battlefield rows use their own portrait callbacks, which look only through
                // ui_rankinginfo_common.
                NrTSingleton<PortraitManager>.Instance.SetUserPortrait(PlunderRankingInfoList[rank_i].i64UserID, DownloadBattleFieldPortrait, UpdateBattleFieldPortrait);
            }

            ui_rankinginfo_common[i].otherinfo.btn_visit.data = PlunderRankingInfoList[rank_i].i64UserID;
        }

        grid_rankinginfo_common.Reposition();
        draggablepanel_rankinginfo_common.ResetPosition();
    }

    //----------------------------------------------------------
    // 페이지 이동 함수
    //----------------------------------------------------------
    void _setpage(int page)
    {
        // A page is requested or redrawn according to the current category, and NONE does nothing.
        // Battlefield pages are redrawn from data the manager already holds, without a new
        // request. Search pages pass null as the name.
        switch (catergory)
        {
            case eCATEGORY.ALL_RANKING:
                NrTSingleton<RankingManager>.Instance.AllRanking_UserRanking_Get(page, on_update_allranking_userranking);
                break;

            case eCATEGORY.BATTLEFIELD_RANKING:
                PlunderRankingUpdate(page);
                break;

            case eCATEGORY.SEARCH_USER:
                NrTSingleton<RankingManager>.Instance.SearchUserRanking_Get(null, page, on_update_searchuser_userranking);
                break;

            case eCATEGORY.FRIEND_RANKING:
                NrTSingleton<RankingManager>.Instance.FriendRanking_Get(page, on_update_friendranking);
                break;
        }
    }

    //----------------------------------------------------------
    // NextPage
    //----------------------------------------------------------
    public void NextPage()
    {
        // Clamped to the last page. On page 3 of 3 this asks for page 3 again, so the request is
        // still sent.
        _setpage(System.Math.Min(cur_page + 1, last_page));
    }

    //----------------------------------------------------------
    // PrevPage
    //----------------------------------------------------------
    public void PrevPage()
    {
        // Clamped to page 1. On page 1, page 1 is requested again.
        _setpage(System.Math.Max(cur_page - 1, 1));
    }

    //----------------------------------------------------------
    // FirstPage
    //----------------------------------------------------------
    public void FirstPage()
    {
        _setpage(1);
    }

    //----------------------------------------------------------
    // LastPage
    //----------------------------------------------------------
    public void LastPage()
    {
        // Uses last_page from the latest response. Before any response, last_page is still 0.
        _setpage(last_page);
    }

    //----------------------------------------------------------
    public void PlunderRankingUpdate(int i32Page)
    {
        // Redraws the battlefield panel from the manager's stored data. The total count and the
        // list are both read from the same data object.
        Plunder_Ranking_Update(i32Page, NrTSingleton<RankingManager>.Instance.GetPlunderRankingData().Count(), NrTSingleton<RankingManager>.Instance.GetPlunderRankingData().GetPlunderRankingInfoList());
    }

    //----------------------------------------------------------
    // Category 변경에 따른 UI 리셋 함수
    //----------------------------------------------------------
    public void SetCategory(eCATEGORY _category)
    {
        // The redirect flag is set before anything else, so the first fill after this call may
        // jump to the player's page. cur_page is reset to 1, and the battlefield fill uses that
        // value to derive ranks.
        move_myranking = true;

        catergory = _category;
        cur_page = 1;
        
        switch (catergory)
        {
            case eCATEGORY.BATTLEFIELD_RANKING:
                // Battlefield data is requested with a packet for page 0. This method does not
                // fill the panel itself.
                NrTSingleton<RankingManager>.Instance.Send_GS_PLUNDER_RANKING_GET_REQ(0);
                ui_myrankinginfo_searchuser.trans.gameObject.SetActive(false);
                trans_rankinginfo_common.gameObject.SetActive(true);
                trans_rankinginfo_toprank.gameObject.SetActive(false);
                trans_rankinginfo_searchuser.gameObject.SetActive(false);
                break;

            case eCATEGORY.ALL_RANKING:
                // The overall ranking is requested from page 0, and
                // on_update_allranking_userranking handles the response.
                NrTSingleton<RankingManager>.Instance.AllRanking_UserRanking_Get(0, on_update_allranking_userranking);
                ui_myrankinginfo_searchuser.trans.gameObject.SetActive(false);
                trans_rankinginfo_common.gameObject.SetActive(false);
                trans_rankinginfo_toprank.gameObject.SetActive(true);
                trans_rankinginfo_searchuser.gameObject.SetActive(false);
                break;

            case eCATEGORY.FRIEND_RANKING:
                // Cached friend ranking data is cleared before page 1 is requested.
                NrTSingleton<RankingManager>.Instance.ClearFriendRankingData();
                NrTSingleton<RankingManager>.Instance.FriendRanking_Get(1, on_update_friendranking);
                ui_myrankinginfo_searchuser.trans.gameObject.SetActive(false);
                trans_rankinginfo_common.gameObject.SetActive(false);
                trans_rankinginfo_toprank.gameObject.SetActive(true);
                trans_rankinginfo_searchuser.gameObject.SetActive(false);
                break;

            // Search sends no request. It shows the input bar and an empty panel until
            // OnClick_Search runs.
            case eCATEGORY.SEARCH_USER:
                ui_myrankinginfo_searchuser.trans.gameObject.SetActive(true);
                trans_rankinginfo_common.gameObject.SetActive(false);
                trans_rankinginfo_toprank.gameObject.SetActive(false);
                trans_rankinginfo_searchuser.gameObject.SetActive(true);
                break;
        }

        // Every slot in all three panels is hidden, so rows from the previous category never show
        // under the new one. The page label reads 1/1 until a response fills the panel.
        for (int i = 0; i < ui_rankinginfo_common.Length; i++)
        {
            ui_rankinginfo_common[i].trans.gameObject.SetActive(false);
        }

        for (int i = 0; i < ui_rankinginfo_toprank.Length; i++)
        {
            ui_rankinginfo_toprank[i].trans.gameObject.SetActive(false);
        }

        for (int i = 0; i < ui_rankinginfo_searchuser.Length; i++)
        {
            ui_rankinginfo_searchuser[i].trans.gameObject.SetActive(false);
        }

        grid_rankinginfo_toprank.Reposition();
        grid_rankinginfo_common.Reposition();
        grid_rankinginfo_searchuser.Reposition();

        ui_lb_page.text = string.Format("{0}/{1}", 1, 1);
    }

    //----------------------------------------------------------
    // OnClick_AllRanking
    //----------------------------------------------------------
    public void OnClick_AllRanking()
    {
        // Toggle handlers also run for the toggle being turned off. Returning when its value is
        // false means only the newly selected toggle changes the category.
        if (false == UIToggle.current.value)
            return;

        SetCategory(eCATEGORY.ALL_RANKING);
    }

    //----------------------------------------------------------
    // OnClick_FriendRanking
    //----------------------------------------------------------
    public void OnClick_FriendRanking()
    {
        if (false == UIToggle.current.value)
            return;

        SetCategory(eCATEGORY.FRIEND_RANKING);
    }

    //----------------------------------------------------------
    // OnClick_MyBattleField
    //----------------------------------------------------------
    public void OnClick_MyBattleField()
    {
        if (false == UIToggle.current.value)
            return;

        SetCategory(eCATEGORY.BATTLEFIELD_RANKING);
    }

    //----------------------------------------------------------
    // OnClick_SearchUser
    //----------------------------------------------------------
    public void OnClick_SearchUser()
    {
        if (false == UIToggle.current.value)
            return;
        SetCategory(eCATEGORY.SEARCH_USER);
    }

    //----------------------------------------------------------
    // OnClick_Visit - userData로 온 방문할 유저 정보를 저장한다.
    //----------------------------------------------------------
    public void OnClick_Visit()
    {
        // The button's data holds the user ID written while the row was filled. Convert.ToInt64
        // turns it into the long ID the packet needs.
        UIButtonEx visit_btn = UIButtonEx.current;

        GS_TERRITORY_VISIT_REQ req = new GS_TERRITORY_VISIT_REQ();
        req.visitUserID = System.Convert.ToInt64(visit_btn.data);
        // The visit request is sent directly, and the dialog stays open.
        PROTOCOL.SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_TERRITORY_VISIT_REQ, req);
    }

    //----------------------------------------------------------
    // OnClick_Search
    //----------------------------------------------------------
    public void OnClick_Search()
    {
        // An empty name shows a message and stops. Any non-empty name requests page 1, and
        // on_update_searchuser_userranking handles the answer.
        string str = ui_myrankinginfo_searchuser.input_name.value;
        if (str.Length <= 0)
        {
            GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("PvP", 289), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0L);
            return;
        }

        NrTSingleton<RankingManager>.Instance.SearchUserRanking_Get(str, 1, on_update_searchuser_userranking);
    }

    //----------------------------------------------------------
    // OnClick_Close
    //----------------------------------------------------------
    public void OnClick_Close()
    {
        // Closes this dialog through the form manager.
        UIFormManager.Instance.CloseUIForm<RankingDlg>(string.Empty);
    }

    //----------------------------------------------------------
    // OnClick_FirstPage
    //----------------------------------------------------------
    public void OnClick_FirstPage()
    {
        FirstPage();
    }

    //----------------------------------------------------------
    // OnClick_LastPage
    //----------------------------------------------------------
    public void OnClick_LastPage()
    {
        LastPage();
    }

    //----------------------------------------------------------
    // OnClick_NextPage
    //----------------------------------------------------------
    public void OnClick_NextPage()
    {
        NextPage();
    }

    //----------------------------------------------------------
    // OnClick_PrevPage
    //----------------------------------------------------------
    public void OnClick_PrevPage()
    {
        PrevPage();
    }

    //----------------------------------------------------------
    // OnClick_BattleFieldinfo
    //----------------------------------------------------------
    public void OnClick_BattleFieldInfo()
    {
        // Every row's battlefield info button opens the same dialog, and nothing about the clicked
        // row is passed to it.
        Siege_RankinfoDlg dlg = UIFormManager.Instance.OpenUIForm<Siege_RankinfoDlg>("siege_rankinginfo", TsLoadRequest.LoadType.None, "UI Root (2D)");
    }

    //------------------------------------------------------------------------
    void set_common_userinfo(ui_common_userinfo ui, string name, int ranking, int score, int rankingGroup, string guildName)
    {
        // Returns early with a log when the layout or its name label is missing, so a slot whose
        // binding failed is left unfilled instead of failing on the next lines.
        if (null == ui)
        {
            NDebug.LogError("ui is null.");
            return;
        }
        if (null == ui.lb_username)
        {
            NDebug.LogError("ui,.lb_username is null.");
            return;
        }

        ui.lb_username.text = name;
        // The N0 format adds group separators and no decimals. For example, 1234567 becomes
        // "1,234,567" in a culture that groups digits with commas.
        ui.lb_ranking.text = string.Format("{0:N0}", ranking);
        ui.lb_score.text = string.Format("{0:N0}", score);
        // The rank icon is looked up in the ranking group table from the group value, the same
        // lookup Open uses for the toggle icon.
        ui.spr_ranking_icon.spriteName = NrTSingleton<TableRankingGroupInfo>.Instance.get_rankingIcon(rankingGroup);

        // The guild label is hidden when the name is null or empty. Its text is written only when
        // the label is shown, so a hidden label keeps its old text.
        bool guildName_open = !string.IsNullOrEmpty(guildName);
        ui.lb_guildName.gameObject.SetActive(guildName_open);
        if (guildName_open)
        {
            ui.lb_guildName.text = guildName;
        }
    }

    //-----------------------------------------------------------------------
    IEnumerator DownloadAllRankingPortrait(WWW www, bool error)
    {
        // The user ID is recovered from the request URL, because the callback has no other link to
        // the row that asked for the portrait.
        long userID = GlobalFunc.GetUserIDFromURL(www.url);

        // A failed download gives a null texture, and the update method then shows the sprite
        // instead.
        Texture texture = error ? null : www.texture;

        // The visible slot is updated before caching. Only successful downloads are added to
        // PortraitManager.
        UpdateAllRankingPortrait(userID, texture, error);

        if (false == error)
        {
            NrTSingleton<PortraitManager>.Instance.AddUserPortrait(userID, texture);
        }

        yield break;
    }
    
    /// <summary>
    /// Shared by the overall and friend rankings, since both fill ui_rankinginfo_toprank. Nothing
    /// changes when the dialog is inactive or when no slot shows this user ID, for example after
    /// the page changed before the download finished.
    /// </summary>
    void UpdateAllRankingPortrait(long userID, Texture texture, bool error)
    {
        bool init_texture = true;

        if (null == this)
            return;
            
        // Portraits that arrive while the dialog is hidden are dropped here. The download method
        // still caches them.
        if( UIObject.activeInHierarchy == false )
            return;
        
        UIRankingInfo_TopRank user_rankinginfo_toprank = null;
        
        // A linear search over the ten slots, where the first match wins. The variable is reset to
        // null on each miss, so it ends up holding the matching slot or null.
        for (int i = 0; i < RANKING_NUM_PER_PAGE; i++)
        {
            user_rankinginfo_toprank = ui_rankinginfo_toprank[i];
            if (user_rankinginfo_toprank != null && userID == user_rankinginfo_toprank.userID)
                break;
            user_rankinginfo_toprank = null;
        }
    
        if (user_rankinginfo_toprank == null)
        {
            return;
        }
    
        UITexture ui_texture = null;
        UISprite ui_sprite = null;
    
        // The layout is chosen by comparing the ID with the local player's UID.
        if (userID == NrTSingleton<CUser>.Instance.UID)
        {
            ui_texture = user_rankinginfo_toprank.myinfo.tex_face;
            ui_sprite = user_rankinginfo_toprank.myinfo.spr_face;
        }
        else
        {
            ui_texture = user_rankinginfo_toprank.otherinfo.tex_face;
            ui_sprite = user_rankinginfo_toprank.otherinfo.spr_face;
        }
    
        // init_texture is always true, so the sprite is enabled exactly when error is true. An
        // error shows the sprite and hides the texture, and a success does the reverse.
        ui_texture.enabled = !error;
        ui_sprite.enabled = (init_texture == error);
        
        if (error)
            return;
        
        // After a success, a non-positive ID or a null texture leaves the texture enabled but its
        // mainTexture unchanged.
        if (0 >= userID)
            return;
        
        if (null == texture)
            return;
    
        ui_texture.mainTexture = texture;
    }

    //-----------------------------------------------------------------------
    IEnumerator DownloadBattleFieldPortrait(WWW www, bool error)
    {
        // Battlefield version of the download callback: it recovers the ID from the URL, updates
        // the slot, and caches the portrait only on success.
        long userID = GlobalFunc.GetUserIDFromURL(www.url);

        Texture texture = error ? null : www.texture;

        UpdateBattleFieldPortrait(userID, texture, error);

        if (false == error)
        {
            NrTSingleton<PortraitManager>.Instance.AddUserPortrait(userID, texture);
        }

        yield break;
    }
    
    //-----------------------------------------------------------------------
    void UpdateBattleFieldPortrait(long userID, Texture texture, bool error)
    {
        // Same steps as UpdateAllRankingPortrait, but it searches the battlefield slots. The local
        // variable named toprank holds a battlefield slot here.
        bool init_texture = true;

        if (null == this)
            return;
            
        if( UIObject.activeInHierarchy == false )
            return;
        
        UIRankingInfo_Common user_rankinginfo_toprank = null;
        
        // First battlefield slot whose stored userID matches, or null when none does.
        for (int i = 0; i < RANKING_NUM_PER_PAGE; i++)
        {
            user_rankinginfo_toprank = ui_rankinginfo_common[i];
            if (user_rankinginfo_toprank != null && userID == user_rankinginfo_toprank.userID)
                break;
            user_rankinginfo_toprank = null;
        }
    
        if (user_rankinginfo_toprank == null)
        {
            return;
        }
    
        UITexture ui_texture = null;
        UISprite ui_sprite = null;
    
        if (userID == NrTSingleton<CUser>.Instance.UID)
        {
            ui_texture = user_rankinginfo_toprank.myinfo.tex_face;
            ui_sprite = user_rankinginfo_toprank.myinfo.spr_face;
        }
        else
        {
            ui_texture = user_rankinginfo_toprank.otherinfo.tex_face;
            ui_sprite = user_rankinginfo_toprank.otherinfo.spr_face;
        }
    
        // An error shows the sprite and a success shows the texture, because init_texture is
        // always true.
        ui_texture.enabled = !error;
        ui_sprite.enabled = (init_texture == error);
        
        if (error)
            return;
        
        if (0 >= userID)
            return;
        
        if (null == texture)
            return;
    
        ui_texture.mainTexture = texture;
    }

    //-----------------------------------------------------------------------
    IEnumerator DownloadSearchListPortrait(WWW www, bool error)
    {
        // Search version of the download callback, paired with UpdateSearchListPortrait.
        long userID = GlobalFunc.GetUserIDFromURL(www.url);

        Texture texture = error ? null : www.texture;

        UpdateSearchListPortrait(userID, texture, error);

        if (false == error)
        {
            NrTSingleton<PortraitManager>.Instance.AddUserPortrait(userID, texture);
        }

        yield break;
    }
    
    //-----------------------------------------------------------------------
    void UpdateSearchListPortrait(long userID, Texture texture, bool error)
    {
        // Same steps again, over the search slots that on_update_searchuser_userranking filled.
        bool init_texture = true;

        if (null == this)
            return;
            
        if( UIObject.activeInHierarchy == false )
            return;
        
        UIRankingInfo_SearchUser user_rankinginfo_toprank = null;
        
        for (int i = 0; i < RANKING_NUM_PER_PAGE; i++)
        {
            user_rankinginfo_toprank = ui_rankinginfo_searchuser[i];
            if (user_rankinginfo_toprank != null && userID == user_rankinginfo_toprank.userID)
                break;
            user_rankinginfo_toprank = null;
        }
    
        if (user_rankinginfo_toprank == null)
        {
            return;
        }
    
        UITexture ui_texture = null;
        UISprite ui_sprite = null;
    
        if (userID == NrTSingleton<CUser>.Instance.UID)
        {
            ui_texture = user_rankinginfo_toprank.myinfo.tex_face;
            ui_sprite = user_rankinginfo_toprank.myinfo.spr_face;
        }
        else
        {
            ui_texture = user_rankinginfo_toprank.otherinfo.tex_face;
            ui_sprite = user_rankinginfo_toprank.otherinfo.spr_face;
        }
    
        // As in the other update methods, the texture and the sprite are always in opposite
        // states, chosen by error.
        ui_texture.enabled = !error;
        ui_sprite.enabled = (init_texture == error);
        
        if (error)
            return;
        
        if (0 >= userID)
            return;
        
        if (null == texture)
            return;
    
        ui_texture.mainTexture = texture;
    }
}
