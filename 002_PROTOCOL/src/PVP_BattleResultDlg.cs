/*
 * Shows the end-of-battle screen: victory or defeat art, reward rows chosen by the room's battle
 * type, or a debug performance table instead. Callers open it with a result type and fill it
 * through SetReward, SetCampainReward or SetDbgData. Start spawns a victory or loss effect from
 * iswin, and Close destroys it. The OK button closes the dialog and routes by the stored type: a
 * quest result reserves a move to a PvPStage, and a normal result opens the all-results dialog
 * and, half a second later, shows placement or promotion notices built from the user's rank battle
 * count and the pending elevate notify held in GlobalFunc.
 */
using ValtaNix;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Simulator;
using Teldetec.Framework.Stage;

public class PVP_BattleResultDlg : UIForm
{
    /// <summary>
    /// Stored by Open and read by OnClickOK to pick the follow-up. E_NONE only logs an error, and
    /// E_END has no case, so it does nothing.
    /// </summary>
    public enum E_BATTLERESULT_TYPE
    {
        E_NONE                  =0,

        E_PVPBATTLE_QUEST       =1,
        E_PVPBATTLE_NORMAL      =2,
        E_PVPBATTLE_DROPOUT     =3,

        E_END,
    };

    #region Local Parameter
    private UILabel Label_Reward_Cash;
    private UILabel Label_Reward_Exploit;
    private UISprite Sprite_Point;
    private UIButtonEx Btn_OK;
    private Transform Trans_Win;
    private Transform Trans_Win_BG;
    private Transform Trans_Win_BG2;
    private Transform Trans_Win_BG3;
    private Transform Trans_Lose;
    private Transform Trans_Lose_BG;
    private Transform Trans_Lose_BG2;
    private Transform Trans_Lose_BG3;

    private Transform trans_resultlose;
    private Transform trans_resultwin;

    private Animator animator_Hwayeon;
	private UISprite Sprite_RewardUnit;
	private UILabel Label_RewardUnit;
    /// <summary>
    /// Set by the team-ID SetReward overload or by SetCampainReward. It decides which effect
    /// ResultEffect spawns and whether a quest win checks bridge modes.
    /// </summary>
    private bool iswin = false;

    private Transform Trans_Reward;
    private Transform Trans_rewardgrid;
    private Transform Trans_Reward_General;
    private Transform Trans_Reward_Exploit;
    private Transform Trans_Reward_Cash;

    /// <summary>
    /// Buff row and its label; the row is shown only when SetReward receives a positive buff
    /// amount.
    /// </summary>
    public Transform Trans_Reward_BuffExploit;
    public UILabel Label_Reward_BuffExploit;

    // Debug
    private Transform _trans_dbgResult;
    /// <summary>
    /// Debug labels under the TestCode child; SetDbgData fills each with three values joined by
    /// "/".
    /// </summary>
    private UILabel Label_FPS_1;
    private UILabel Label_FPS_2;

    private UILabel Label_GC_1;
    private UILabel Label_GC_2;

    private UILabel Label_GCS_1;
    private UILabel Label_GCS_2;

    private UILabel Label_MONO_1;
    private UILabel Label_MONO_2;

    private UILabel Label_MEM_1;
    private UILabel Label_MEM_2;

    private UILabel Label_MIN_FPS;
    private UILabel Label_MAX_FPS;

    private UILabel Label_UNIT_NUM;
    private UILabel Label_UNIT_AVER;

    private UILabel Label_BUILDING_NUM;
    private UILabel Label_BUILDING_AVER;

    private E_BATTLERESULT_TYPE e_battleresult_type;
    /// <summary>
    /// Instance spawned by ResultEffect, kept so Close can destroy it.
    /// </summary>
    private GameObject EffectObj;
    #endregion

    #region Override Functions
    /// <summary>
    /// base.Open runs before the type is stored. If the special message box is visible, it is
    /// closed with argument 1.
    /// </summary>
    public void Open(E_BATTLERESULT_TYPE a_eType )
    {
        base.Open();
        e_battleresult_type = a_eType;

        SpecialMsgBoxDlg special_dlg = UIFormManager.Instance.FindUIForm<SpecialMsgBoxDlg>("SpecialPanel");
        if (special_dlg != null && special_dlg.Visible)
        {
            special_dlg.Close(1);
        }
    }

    public override void Close()
    {
        base.Close();

        // The effect only exists once Start has run ResultEffect, so Close checks for null first.
        if (EffectObj != null)
        {
            UnityEngine.GameObject.Destroy(EffectObj);
        }
    }
    
    public override void BindUIControls()
    {
        Transform trans_BattleResult = NkUtil.GetChildNoRecursive(UIObject.transform, "BattleResult");
        Trans_Win = NkUtil.GetChildNoRecursive(trans_BattleResult, "Sprite_Victory");
        Trans_Win_BG = NkUtil.GetChildNoRecursive(trans_BattleResult, "Sprite_Victory_BG");
        Trans_Win_BG2 = NkUtil.GetChildNoRecursive(trans_BattleResult, "Sprite_Victory_BG2");
        
        Trans_Lose = NkUtil.GetChildNoRecursive(trans_BattleResult, "Sprite_Defeat");
        Trans_Lose_BG = NkUtil.GetChildNoRecursive(trans_BattleResult, "Sprite_Defeat_BG");
        Trans_Lose_BG2 = NkUtil.GetChildNoRecursive(trans_BattleResult, "Sprite_Defeat_BG2");

        Transform Trans_BG = NkUtil.GetChildNoRecursive(UIObject.transform, "BG");
        Trans_Win_BG3 = NkUtil.GetChildNoRecursive(Trans_BG, "BG_Victory");
        Trans_Lose_BG3 = NkUtil.GetChildNoRecursive(Trans_BG, "BG_Defeat");

        Transform trans_Win = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
        Transform trans_FRAME = NkUtil.GetChildNoRecursive(trans_Win, "FRAME");

        Trans_Reward = NkUtil.GetChildNoRecursive(trans_FRAME, "Reward");
        Trans_Reward_General = NkUtil.GetChildNoRecursive(Trans_Reward, "Reward_General");
        BindControl<UISprite>(Trans_Reward_General, ref Sprite_RewardUnit, "Sprite_Pic");
        BindControl<UILabel>(Trans_Reward_General, ref Label_RewardUnit, "Label_UnitName");
		// The general-unit reward row stays hidden until SetCampainReward gets a unit kind that
		// GameDef.IsGeneral accepts.
		Trans_Reward_General.gameObject.SetActive(false);

        Trans_rewardgrid = NkUtil.GetChildNoRecursive(Trans_Reward, "RewardGrid");

        Trans_Reward_Exploit = NkUtil.GetChildNoRecursive(Trans_rewardgrid, "Reward_Exploit");
        BindControl<UILabel>(Trans_Reward_Exploit, ref Label_Reward_Exploit, "Label_Point");
        BindControl<UISprite>(Trans_Reward_Exploit, ref Sprite_Point, "Sprite_Point");
        Label_Reward_Exploit.gameObject.SetActive(true);

        Trans_Reward_BuffExploit = NkUtil.GetChildNoRecursive(Trans_rewardgrid, "EventScore");
        BindControl<UILabel>(Trans_Reward_BuffExploit, ref Label_Reward_BuffExploit, "Label_ScoreNum");

        Trans_Reward_Cash = NkUtil.GetChildNoRecursive(Trans_rewardgrid, "Reward_Cash");
        BindControl<UILabel>(Trans_Reward_Cash, ref Label_Reward_Cash, "Label_1");

        Transform trans_Button = NkUtil.GetChildNoRecursive(UIObject.transform, "Button");
        BindControl<UIButtonEx>(trans_Button, ref Btn_OK, "Button_OK");

        // The debug panel is hidden at the end of binding and by both reward setters; only
        // SetDbgData turns it on.
        _trans_dbgResult = NkUtil.GetChildNoRecursive(UIObject.transform, "TestCode");

        BindControl<UILabel>(_trans_dbgResult, ref Label_FPS_1, "Label_fps_1");
        BindControl<UILabel>(_trans_dbgResult, ref Label_FPS_2, "Label_fps_2");
        BindControl<UILabel>(_trans_dbgResult, ref Label_GC_1, "Label_GC_1");
        BindControl<UILabel>(_trans_dbgResult, ref Label_GC_2, "Label_GC_2");
        BindControl<UILabel>(_trans_dbgResult, ref Label_GCS_1, "Label_GC/s_1");
        BindControl<UILabel>(_trans_dbgResult, ref Label_GCS_2, "Label_GC/s_2");
        BindControl<UILabel>(_trans_dbgResult, ref Label_MONO_1, "Label_MonoMem_1");
        BindControl<UILabel>(_trans_dbgResult, ref Label_MONO_2, "Label_MonoMem_2");
        BindControl<UILabel>(_trans_dbgResult, ref Label_MEM_1, "Label_Memory_1");
        BindControl<UILabel>(_trans_dbgResult, ref Label_MEM_2, "Label_Memory_2");
        BindControl<UILabel>(_trans_dbgResult, ref Label_MIN_FPS, "Label_fps_min");
        BindControl<UILabel>(_trans_dbgResult, ref Label_MAX_FPS, "Label_fps_max");
        BindControl<UILabel>(_trans_dbgResult, ref Label_UNIT_AVER, "Label_unit_aver");
        BindControl<UILabel>(_trans_dbgResult, ref Label_UNIT_NUM, "Label_unit_num");
        BindControl<UILabel>(_trans_dbgResult, ref Label_BUILDING_AVER, "Label_building_aver");
        BindControl<UILabel>(_trans_dbgResult, ref Label_BUILDING_NUM, "Label_building_num");

        _trans_dbgResult.gameObject.SetActive(false);
    }

    public override void BindUIEvents()
    {        
        BindEvent(Btn_OK, OnClickOK);
    }

    #endregion

	#region Event Dlg

    /// <summary>
    /// The Visible check ignores clicks once the dialog has closed. Close runs before the switch,
    /// which also destroys the result effect before any follow-up opens.
    /// </summary>
    public void OnClickOK()
    {
        if (Visible == false)
            return;

        Close();

        switch (e_battleresult_type)
        {
            case E_BATTLERESULT_TYPE.E_PVPBATTLE_QUEST:
                {
                    Event_Quest_Result();
                }
                break;
            case E_BATTLERESULT_TYPE.E_PVPBATTLE_NORMAL:
                {
                    Event_PVPBattle_Result();
                }
                break;
            case E_BATTLERESULT_TYPE.E_PVPBATTLE_DROPOUT:
                {
                    Event_PVPBattle_DropOut_Result();
                }
                break;
            case E_BATTLERESULT_TYPE.E_NONE:
                {
                    Debug.LogError("타입이 설정되지 않았습니다.");
                }
                break;
        }        
    }

    public void Event_PVPBattle_DropOut_Result()
    {
    }

    public void Event_PVPBattle_Result()
    {
        // The all-results dialog is fetched, given member prefabs for the room's battle type, and
        // then filled.
        PVP_BattleResultAllDlg result_dlg = UIFormManager.Instance.GetUIForm<PVP_BattleResultAllDlg>("PVP_BattleResultAll", "UI Root (2D)");

        result_dlg.AddMemberPrefab(NrTSingleton<CPvproom>.Instance.BattleType);

        // Fills slots 0 to 4 with default-constructed reward infos before the dialog refreshes and
        // opens.
        for (byte i = 0; i < 5; ++i)
        {
            PROTOCOL.COMMON.PVP_REWARD_INFO rewardInfo = new PROTOCOL.COMMON.PVP_REWARD_INFO();
            result_dlg.SetRewardInfo(rewardInfo, i);
        }        

        result_dlg.updateui();
        result_dlg.Open();

        // Invoke finds the method by its string name after 0.5 seconds, so renaming
        // PVPBattle_Result_Events means changing this string too.
        Invoke("PVPBattle_Result_Events", 0.5f);
    }

    public void Event_Quest_Result()
    {
		// Only a quest room proceeds; any other room type logs an error and stops.
		if (SimBattleStage.battleRoom.Type != SimBattleRoom.eType.QUEST)
		{
			NDebug.LogError("퀘스트가 아닙니다");
			return;
		}
		
        NrTSingleton<NpcGuide>.Instance.SetEnableGuideButton();
        NrTSingleton<MailDetector>.Instance.checkNewMail();

        string curQuestKey = NrTSingleton<QuestManager>.Instance.PrevSelectedQuest;
        byte questkind = QuestManager.ParseQuestPackageKind(curQuestKey);
        if (iswin)
        {
            BridgemodeManager.Instance.CheckPossibleMode();
        }

        // 무비 재생
        Queue<string> moviequeue = NrTSingleton<MoviePlayer>.Instance.GetMovieQueue();
        // Only the first queued movie plays; Dequeue removes it from the queue.
        if (moviequeue.Count > 0)
        {
            NrTSingleton<MoviePlayer>.Instance.PlayFromAsset(moviequeue.Dequeue(), false, null);
        }
		
		//예약 씬전환
		StageSystem.ReserveMoveStage((AStage)new PvPStage(true));
    }

    public void PVPBattle_Result_Events()
    {
        // Counts up to 5 are placement battles. Examples: count 1, grade 0, battle type 1 calls
        // Open_RankBatch_UI for the first-result message. Count 3, grade 0 also calls it, but it
        // logs and returns because only 1 and 5 make messages. Count 5 shows the final placement.
        // Count 6 goes to Open_Elevate_UI. Placement with any battle type other than 1 shows
        // nothing.
        bool bPlaceMent = NrTSingleton<CUser>.Instance.TotalRankBattleCnt <= 5 ? true : false;

        if (bPlaceMent == true)
        {
            if (NrTSingleton<CPvproom>.Instance.BattleType != 1)
                return;

            bool isFirstWinOrLoseResult = NrTSingleton<CUser>.Instance.Grade == 0 && NrTSingleton<CUser>.Instance.TotalRankBattleCnt < 5 ? true : false;
            bool isLastRankResult = NrTSingleton<CUser>.Instance.TotalRankBattleCnt == 5 ? true : false;

            if (isFirstWinOrLoseResult || isLastRankResult)
            {
                Open_RankBatch_UI();
            }
        }
        else
        {
            Open_Elevate_UI();
        }
    }

    public void Open_RankBatch_UI()
    {
        // Only the first and fifth rank battles produce a message; any other count logs the count
        // and returns.
        bool isFirstResult = NrTSingleton<CUser>.Instance.TotalRankBattleCnt == 1 ? true : false;
        bool isLastRankResult = NrTSingleton<CUser>.Instance.TotalRankBattleCnt == 5 ? true : false;

        if (!isFirstResult && !isLastRankResult)
        {
            NDebug.LogError("등급 결정전 중 cnt : {0}", NrTSingleton<CUser>.Instance.TotalRankBattleCnt);
            return;
        }

        // The MMR row for the user's current grade supplies the sprite; if it is missing, nothing
        // is shown.
        BaseTable.NrPvPMMR mmr_info = NrTSingleton<BaseTable.TablePvPMMRInfo>.Instance.Get(NrTSingleton<CUser>.Instance.Grade);

        if (mmr_info == null)
        {
            NDebug.LogError("NrPvPMMR is null");
            return;
        }

        string titleStr = string.Empty;
        string msgStr = string.Empty;

        string grade_str = GlobalFunc.GetPVPGradeText(NrTSingleton<CUser>.Instance.Grade);

        // The first result uses PvP texts 207 and 208. The fifth uses 209 as title and 210 with
        // its "param" replaced by the grade text.
        if (isFirstResult)
        {
            titleStr = ValtaNix.NTextManager.Instance.GetText("PvP", 207);
            msgStr = ValtaNix.NTextManager.Instance.GetText("PvP", 208);
        }
        else if (isLastRankResult)
        {
            titleStr = ValtaNix.NTextManager.Instance.GetText("PvP", 209);

            string text1 = ValtaNix.NTextManager.Instance.GetText("PvP", 210);
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref msgStr, text1, "param", grade_str);
        }

        PVP_BattleResultLevelUpDlg result_lvup_dlg = UIFormManager.Instance.GetUIForm<PVP_BattleResultLevelUpDlg>("PVP_BattleResultNoticeLvUp", "UI Root (2D)");

        if (result_lvup_dlg != null)
        {
            result_lvup_dlg.Open();
            // The dialog is opened before its message is set. isLastRankResult is passed as the
            // final flag.
            result_lvup_dlg.SetMessge(titleStr, msgStr, mmr_info.spritename, isLastRankResult);
        }
    }

    public void Open_Elevate_UI()
    {
        // Pending promotion notify kept in GlobalFunc; with none, nothing is shown.
        PROTOCOL.GAME.GS_PVP_ELEVATE_NOTIFY_NFY nfy = GlobalFunc.gs_pvp_elevate_notify_nfy;

        if (nfy == null)
            return;

        NDebug.LogError("무조건 들어오나?");

        string title     = string.Empty;
        string contents  = string.Empty;
        string temp_str  = string.Empty;
        bool isGradeUP = false;

        BaseTable.NrPvPMMR mmr_info = NrTSingleton<BaseTable.TablePvPMMRInfo>.Instance.Get(nfy.i16grade);

        // The method stops only when no MMR row exists and the user's grade is non-zero. Later,
        // the sprite falls back to an empty string when the row is null.
        if (mmr_info == null && NrTSingleton<CUser>.Instance.Grade != 0)
        {
            Debug.Log("null == mmr_info");
            return;
        }

        if (nfy.i16grade == 0)
        {
            temp_str = string.Format("{0}.", ValtaNix.NTextManager.Instance.GetText("PvP", 503));
        }
        else if (mmr_info.grade == 1)
        {
            temp_str = string.Format("{0}.", ValtaNix.NTextManager.Instance.GetText("PvP", 504));
        }
        else
        {
            temp_str = string.Format("{0}.", ValtaNix.NTextManager.Instance.GetText("PvP", 503));
        }

        temp_str = string.Format("{0}.", ValtaNix.NTextManager.Instance.GetText("PvP", 503));

        // Grade text from the notify, inserted into the promotion and demotion messages.
        string grade_str = GlobalFunc.GetPVPGradeText(nfy.i16grade);

        // Status 1, 4 and 5 set a title and message. Status 3 also shows the grade on the
        // all-results dialog and sets isGradeUP. Status 2 and unknown values leave contents empty,
        // so no dialog opens.
        switch (nfy.byelevatestatus)
        {
            case 1:
                {
                    // 승급자격                    
                    Set_ElevateMsg(ref title, ref contents, "승급자격", temp_str);
                }
                break;
            case 2:
                {
                    // 게임 실패
                }
                break;
            case 3:
                {
                    // 승급 완료
                    Set_ElevateMsg(ref title, ref contents, "승급완료", string.Format("{0}로 승급되었습니다", grade_str));

                    PVP_BattleResultAllDlg result_dlg = UIFormManager.Instance.GetUIForm<PVP_BattleResultAllDlg>("PVP_BattleResultAll", "UI Root (2D)");
                    if (result_dlg != null)
                    {
                        result_dlg.Show_Elevate_Result(mmr_info.grade);
                    }


                    isGradeUP = true;
                }
                break;
            case 4:
                {
                    // 승급 실패
                    Set_ElevateMsg(ref title, ref contents, "승급실패", "승급을 실패하셨습니다.");
                }
                break;
            case 5:
                {
                    // 강등
                    Set_ElevateMsg(ref title, ref contents, "강등", string.Format("{0}로 강등되었습니다", grade_str));
                }
                break;
            default:
                break;
        }

        // The notice dialog opens only when a status case filled contents; isGradeUP tells it
        // whether this was a promotion.
        if (contents != string.Empty)
        {
            PVP_BattleResultLevelUpDlg result_lvup_dlg = UIFormManager.Instance.GetUIForm<PVP_BattleResultLevelUpDlg>("PVP_BattleResultNoticeLvUp", "UI Root (2D)");
            if (result_lvup_dlg != null)
            {
                result_lvup_dlg.Open();
                result_lvup_dlg.SetMessge(title, contents, mmr_info != null ? mmr_info.spritename : string.Empty, isGradeUP);
            }
        }

        // The notify is cleared after handling, so a later result does not show it again.
        GlobalFunc.gs_pvp_elevate_notify_nfy = null;
    }

    /// <summary>
    /// Writes both strings back through ref so each switch case sets the title and message in one
    /// call.
    /// </summary>
    private void Set_ElevateMsg(ref string title, ref string contents, string a_strTitle, string a_strContents)
    {
        title    = a_strTitle;
        contents = a_strContents;
    }

    /// <summary>
    /// Win and lose objects are toggled oppositely, so exactly one of the two sets of four is
    /// active.
    /// </summary>
    private void Set_Win_UI(bool isWin)
    {
        Trans_Win.gameObject.SetActive(isWin);
        Trans_Win_BG.gameObject.SetActive(isWin);
        Trans_Win_BG2.gameObject.SetActive(isWin);
        Trans_Win_BG3.gameObject.SetActive(isWin);

        Trans_Lose.gameObject.SetActive(!isWin);
        Trans_Lose_BG.gameObject.SetActive(!isWin);
        Trans_Lose_BG2.gameObject.SetActive(!isWin);
        Trans_Lose_BG3.gameObject.SetActive(!isWin);
    }

    /// <summary>
    /// iswin is only ever set to true here when the winner team matches the user's team; otherwise
    /// it keeps whatever value it already had.
    /// </summary>
    public void SetReward(byte WinnerTeamID, int userTeamID, int LP, int reward_Cash, int reward_Exploit, int reward_GuildLeaguePoint, int BuffExploit)
    {
        if (WinnerTeamID == userTeamID)
            iswin = true;

        NDebug.Log("BuffExploit : {0}", BuffExploit);

        SetReward(iswin, LP, reward_Cash, reward_Exploit, reward_GuildLeaguePoint, BuffExploit);
    }

    /// <summary>
    /// The iswin parameter shadows the field, so this overload changes only the visuals, not the
    /// field that ResultEffect reads.
    /// </summary>
    public void SetReward(bool iswin, int LP, int reward_Cash, int reward_Exploit, int reward_GuildLeaguePoint, int BuffExploit)
    {
        Trans_Reward.gameObject.SetActive(true);

        // Closes the MemoryCheck dialog if one exists before the rewards are shown.
        MemoryCheckDlg memDlg = UIFormManager.Instance.GetUIForm<MemoryCheckDlg>("MemoryCheck", "UI Root (2D)");
        if (memDlg != null)
            memDlg.Close();

        Set_Win_UI(iswin);

        // pvp 점수를 보여줌
        Sprite_Point.spriteName = "Icon_Score_PVP";

        // Normal, guild point and death match battles show reward_Exploit. Guild league shows
        // reward_GuildLeaguePoint with the guild icon. Any other type leaves the rows as they
        // were. {0:N0} adds group separators, so 12345 prints as "12,345" in an English culture.
        switch ((GameDef.E_PVP_BattleType)NrTSingleton<CPvproom>.Instance.BattleType)
        {
            case GameDef.E_PVP_BattleType.NORMALBATTLE:
                Trans_Reward_Exploit.gameObject.SetActive(true);
                Trans_Reward_Cash.gameObject.SetActive(false);
                Trans_Reward_General.gameObject.SetActive(false);
                Label_Reward_Exploit.text = string.Format("{0:N0}", reward_Exploit);
                break;
            case GameDef.E_PVP_BattleType.GUILD_POINT_BATTLE:
            case GameDef.E_PVP_BattleType.DEATH_MATCH:
                Trans_Reward_Exploit.gameObject.SetActive(true);
                Trans_Reward_Cash.gameObject.SetActive(false);
                Trans_Reward_General.gameObject.SetActive(false);
                Label_Reward_Exploit.text = string.Format("{0:N0}", reward_Exploit);
                break;
            case GameDef.E_PVP_BattleType.GUILD_LEAGUE_BATTLE:
                Trans_Reward_Exploit.gameObject.SetActive(true);
                Trans_Reward_Cash.gameObject.SetActive(false);
                Trans_Reward_General.gameObject.SetActive(false);
                Label_Reward_Exploit.text = string.Format("{0:N0}", reward_GuildLeaguePoint);
                Sprite_Point.spriteName = "Icon_Score_GuildPVP";
                break;
        }


        // The buff row is activated only for a positive amount, so 1500 shows as "+1,500".
        if (BuffExploit > 0)
        {
            Trans_Reward_BuffExploit.gameObject.SetActive(true);
            Label_Reward_BuffExploit.text = string.Format("+{0:N0}", BuffExploit);
        }

        // The cash label is hidden, though its text is still updated.
        Label_Reward_Cash.gameObject.SetActive(false);
        Label_Reward_Cash.text = string.Format("{0:N0}", reward_Cash);

        _trans_dbgResult.gameObject.SetActive(false);
    }

    /// <summary>
    /// Unlike SetReward, this writes the iswin field directly from isCompleted and shows both the
    /// cash and exploit labels.
    /// </summary>
    public void SetCampainReward(bool isCompleted, int LP, int rewardcash, int rewardexploit, int rewardunit_kind)
    {
        iswin = isCompleted;
        Trans_Reward.gameObject.SetActive(true);

        MemoryCheckDlg memDlg = UIFormManager.Instance.GetUIForm<MemoryCheckDlg>("MemoryCheck", "UI Root (2D)");
        if (memDlg != null)
            memDlg.Close();

        Trans_Reward.gameObject.SetActive(true);
        Trans_Reward_Exploit.gameObject.SetActive(true);
        Label_Reward_Cash.gameObject.SetActive(true);
        Label_Reward_Exploit.gameObject.SetActive(true);
        Label_Reward_Cash.text = string.Format("{0:N0}", rewardcash);
        Label_Reward_Exploit.text = string.Format("{0:N0}", rewardexploit);

        // For a general, the unit table entry supplies the portrait sprite name, built from its
        // Code, and the name shown in the label.
        if (GameDef.IsGeneral(rewardunit_kind))
        {
            Trans_Reward_General.gameObject.SetActive(true);
            BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(rewardunit_kind, BaseTable.NrUnitInfoType.RTS);
            Sprite_RewardUnit.spriteName = string.Format("Pot_{0}_attackMain", info.Code);
            Label_RewardUnit.text = string.Format("{0} 획득!", info.Name);
        }
        else
        {
            Trans_Reward_General.gameObject.SetActive(false);
        }

        Set_Win_UI(iswin);
        _trans_dbgResult.gameObject.SetActive(false);
    }

    /// <summary>
    /// Each array must hold at least three entries; indices 0 to 2 are joined with "/". Fills the
    /// debug panel and hides the reward panel.
    /// </summary>
    public void SetDbgData(float[] fps1, float[] fps2, float[] gc1, float[] gc2, long[] gcs1, long[] gcs2, long[] monoMem1, long[] monoMem2, long[] mem1, long[] mem2, float[] minFps, float[] maxFps, int[] unitAver, int[] unitNum, int[] buildingAver, int[] buildingNum)
    {
        _trans_dbgResult.gameObject.SetActive(true);
        Trans_Reward.gameObject.SetActive(false);

        Label_FPS_1.text = string.Format("{0:0.0}/{1:0.0}/{2:0.0}", fps1[0], fps1[1], fps1[2]);
        Label_FPS_2.text = string.Format("{0:0.0}/{1:0.0}/{2:0.0}", fps2[0], fps2[1], fps2[2]);

        Label_GC_1.text = string.Format("{0:0}/{1:0}/{2:0}", gc1[0], gc1[1], gc1[2]);
        Label_GC_2.text = string.Format(" - / - / - ");

        // Float arithmetic here keeps two decimals; the GCS_2 line below uses long integer
        // division, which truncates.
        Label_GCS_1.text = string.Format("{0:0.00}/{1:0.00}/{2:0.00}", (float)gcs1[0] * (float)GameDef.SIMULATOR_FPS / 1000000f, (float)gcs1[1] * (float)GameDef.SIMULATOR_FPS / 1000000f, (float)gcs1[2] * (float)GameDef.SIMULATOR_FPS / 1000000f);
        Label_GCS_2.text = string.Format("{0:0}/{1:0}/{2:0}", gcs2[0] * GameDef.SIMULATOR_FPS / 10000000000L, gcs2[1] * GameDef.SIMULATOR_FPS / 10000000000L, gcs2[2] * GameDef.SIMULATOR_FPS / 10000000000L);

        // Long division truncates, so 2,500,000 divided by 1,000,000 prints 2.
        Label_MONO_1.text = string.Format("{0:0}/{1:0}/{2:0}", monoMem1[0] / 1000000L, monoMem1[1] / 1000000L, monoMem1[2] / 1000000L);
        Label_MONO_2.text = string.Format("{0:0}/{1:0}/{2:0}", monoMem2[0] / 100000000000L, monoMem2[1] / 100000000000L, monoMem2[2] / 100000000000L);

        Label_MEM_1.text = string.Format("{0:0}/{1:0}/{2:0}", mem1[0], mem1[1], mem1[2]);
        Label_MEM_2.text = string.Format(" - / - / - ", mem2[0], mem2[1], mem2[2]);

        Label_MIN_FPS.text = string.Format("{0:0}/{1:0}/{2:0}", minFps[0], minFps[1], minFps[2]);
        Label_MAX_FPS.text = string.Format("{0:0}/{1:0}/{2:0}", maxFps[0], maxFps[1], maxFps[2]);

        Label_UNIT_AVER.text = string.Format("{0}/{1}/{2}", unitAver[0], unitAver[1], unitAver[2]);
        Label_UNIT_NUM.text = string.Format("{0}/{1}/{2}", unitNum[0], unitNum[1], unitNum[2]);

        Label_BUILDING_AVER.text = string.Format("{0}/{1}/{2}", buildingAver[0], buildingAver[1], buildingAver[2]);
        Label_BUILDING_NUM.text = string.Format("{0}/{1}/{2}", buildingNum[0], buildingNum[1], buildingNum[2]);
    }

    /// <summary>
    /// Unity calls Start once before the first frame update, so the effect uses iswin as it stands
    /// at that moment.
    /// </summary>
    void Start()
    {
        ResultEffect();
    }

    #endregion

    public void ResultEffect()
    {
        string prefabName = string.Empty;
        
        if (iswin)
        {
            // The effect is loaded by resource path; victory and loss use separate prefabs.
            prefabName = string.Format("Prefabs/Effects/eff_ui_pvpvictory");
        }
        else
        {
            prefabName = string.Format("Prefabs/Effects/eff_ui_pvplose");
        }

        // The effect is placed at the victory sprite's world position under the shared
        // instant-object root, and kept in EffectObj so Close can destroy it.
        Vector3 pos = Trans_Win.position;
        GameObject roots = InstantObjectManager.GetRoot();

        UnityEngine.Object newObj = TsLoaderManager.Instance.Load_Object(prefabName);

        EffectObj = Instantiate(newObj) as UnityEngine.GameObject;
        EffectObj.transform.parent = roots.transform;
        EffectObj.transform.position = pos;
    }
}
