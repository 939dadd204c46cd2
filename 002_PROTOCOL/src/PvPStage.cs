/*
 * Enters the PvP lobby scene and builds its UI according to the scene the player came from.
 * OnPrepareSceneChange records the previous scene in scene_prev. LoadScene, LoadUI and PlayBGM
 * then branch on it. Coming from the plaza, the mode-select dialog's opening animation is awaited
 * and the lobby UI is skipped. From elsewhere, the lobby main UI and pending one-shot flags
 * (campaign, ranking, guild battle, queued movie) are handled. OnEnter queues the load tasks in
 * order, and the update loop ticks the lobby managers each frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Teldetec.Framework.Stage;

public class PvPStage : AStage
{
	/// <summary>
	/// One-shot request to show the quest-select dialog. LoadUI clears it after the check.
	/// </summary>
	bool isCampainUIOpen;
	
	public PvPStage()
	{
		isCampainUIOpen = false;
	}
	public PvPStage(bool isCampainUIOpen)
	{
		this.isCampainUIOpen = isCampainUIOpen;
	}
 
    public override Scene.Type SceneType()
    {
        return Scene.Type.PVP;
    }

	/// <summary>
	/// Captured before the scene changes, so it still holds the scene being left.
	/// </summary>
	Scene.Type scene_prev;

    public override void OnPrepareSceneChange()
    {
		scene_prev = Scene.CurScene;

		// 튜토리얼 마무리 또는 서버 DOWN 이후.. 로딩 씬 띄우기
		if (scene_prev != Scene.Type.PLAZA && !NrTSingleton<LoginStageWorker>.Instance.GetRelogin())
		{
			GlobalFunc.OpenLoadingPanel(true);
			UIFormManager.Instance.CloseUIForm<MainDlg>("yMainUI_New6");
		}
		else
		{
			UIFormManager.Instance.OpenUIForm<SelectModeDlg>("SelectMode_New", TsLoadRequest.LoadType.None, "UI Root (2D)");
		}
		
		NrTSingleton<CPvproom>.Instance.BattleType = 0;
		NrTSingleton<CAutoRelogin>.Instance.m_lPVP_DisConnectTickCount = 0;
		
		NDebug.Log("PvPStage.OnPrepareSceneChange()");
	}
	
	public override void OnEnter()
	{
		// Usage 에셋번들 제외 캐싱 날리기
		{
			// These form keys survive the cache purge.
			string[] strProtectKeys = {
				      "AllBlackBackGround"
					  ,"LoadingNew"
					  ,"AttackMain_New5"
					  ,"yMainUI_New6"
					  ,"SelectMode_New"
			};

			UIFormManager.Instance.DeleteAllForm(strProtectKeys);
		}
		
		NrTSingleton<PrefabControlSettings>.Instance.Clear();
        NrTSingleton<CountingNumeric>.Instance.Clear();
		NrTSingleton<CTextParser>.Instance.GetBaseColor();

		RankingBattleAdviceManager.Instance.SetWantAdvice(true);

		StartTaskSerial(LoadScene());
		StartTaskSerial(PlayBGM());
		StartTaskSerial(LoadUI());
		StartTaskSerial(InitilizeUI());
		StartTaskSerial(LoadComplete());

		// The lobby runs with single touch, unlike the replay stage.
		UnityEngine.Input.multiTouchEnabled = false;
		NDebug.Log("multiTouchEnabled : {0}", UnityEngine.Input.multiTouchEnabled);
	}

	protected override void OnUpdateAfterStagePrework()
	{
		NrTSingleton<MyInfoManager>.Instance.Update();

		// 초기부터 계속 update 되어야하는 녀석들
		NrTSingleton<ClientLogic>.Instance.Update();

		NrTSingleton<NewGuildNewsManager>.Instance.Update();

		NrTSingleton<ReviewPromotionManager>.Instance.Update();


	}

	private IEnumerator LoadScene()
	{
		yield return null;

		SelectModeDlg dlg = UIFormManager.Instance.GetUIForm<SelectModeDlg>("SelectMode_New", "UI Root (2D)", TsLoadRequest.LoadType.None);

		if (scene_prev == Scene.Type.PLAZA)
		{
			// From the plaza, the scene switch waits for the mode-select dialog's opening
			// animation to finish.
			while (!dlg.isEndOpenningAnim)
			{
				yield return null;
			}
		}

		Scene.ChangeSceneType(SceneType());
		
		TsLoaderManager.Instance.Load_Scene("PvP");

		while (TsLoaderManager.Instance.SceneAsyncStart)
		{
			yield return null;
		}
		
		TsLoaderManager.Instance.SceneAsyncStart	= false;
	}
	
	private IEnumerator LoadUI()
	{
		yield return null;

		string l_strCampaignTutoNum = NrTSingleton<QuestManager>.Instance.Get_OpenLimitNum(10002);

		// Coming from the plaza, no lobby UI is opened here.
		if (scene_prev != Scene.Type.PLAZA)
		{
			UIFormManager.Instance.OpenUIForm<PVP_MainUIDlg>("PVP_MainUI6", TsLoadRequest.LoadType.None, "UI Root (2D)");

			NrTSingleton<NpcGuide>.Instance.SetEnableGuideButton();
			NrTSingleton<CDayAchievement>.Instance.SetEnableButton();
			NrTSingleton<MailDetector>.Instance.checkNewMail();
			if (isCampainUIOpen)
			{
				isCampainUIOpen =false;
				NrPvpComingSoon sparring = NrTSingleton<TablePvpComingSoon>.Instance.Get(10001);
				// Shows quest selection only if the comingSoon entry 10001 exists and its
				// condition quest is not yet complete.
				if((sparring!=null) && (!NrTSingleton<QuestManager>.Instance.IsQuestComplete(sparring.m_tCondition_Flag.strValue)))
				UIFormManager.Instance.OpenUIForm<QuestSelectDlg>("QuestSelect_New7", TsLoadRequest.LoadType.None, "UI Root (2D)");
			}
			
			NrTSingleton<HelpUnitUIManager>.Instance.ShowUIQueue(BaseTable.NrUnitInfoType.SIEGE);

			// 랭킹전 광고 > 랭킹전 선택 UI 로 이동
#region RankingBattle
			if (RankingBattleAdviceManager.Instance.IsGoRankingBattle == true)
			{
				PVP_RankingStartDlg RankingStartDlg = UIFormManager.Instance.GetUIForm<PVP_RankingStartDlg>("pvp_rankingstart", "UI Root (2D)", TsLoadRequest.LoadType.None);
				RankingStartDlg.Set_DlgType(PVP_RankingStartDlg.E_DlgType.E_RANKING_BATTLE);
				RankingStartDlg.Open();
				// Flags are reset after use so the dialog opens only once.
				RankingBattleAdviceManager.Instance.IsGoRankingBattle = false;
			}
#endregion //RankingBattle

#region GuildBattle
			if (NrTSingleton<PVP_GuildBattleManager>.Instance.IsGoGuildBattle == true)
			{
				PVP_GuildBattleDlg GuildBattleDlg = UIFormManager.Instance.GetUIForm<PVP_GuildBattleDlg>("PVP_GuildWar", "UI Root (2D)", TsLoadRequest.LoadType.None);
				if (GuildBattleDlg != null)
				{
					GuildBattleDlg.Open();
				}
				NrTSingleton<PVP_GuildBattleManager>.Instance.IsGoGuildBattle = false;
			}
#endregion //GuildBattleS
			
			
			NrTSingleton<ModeChangeAdviceManager>.Instance.CheckModeChangeAdvice();

			// when relogin from pvp , do this!
			System.Collections.Generic.Queue<string> MovieQueue = NrTSingleton<MoviePlayer>.Instance.GetMovieQueue();
			if (MovieQueue.Count > 0)
			{
				// Plays one queued movie per entry into the lobby.
				string movieName = MovieQueue.Dequeue();
				NrTSingleton<MoviePlayer>.Instance.PlayFromAsset(movieName, false, null);
			}
		}
		
	}
	
	private IEnumerator InitilizeUI()
	{
        yield return null;

		NrTSingleton<QuestManager>.Instance.Remove_All_Obj();
	}

	private IEnumerator PlayBGM()
	{
		yield return null;

		if (scene_prev == Scene.Type.PLAZA)
		{
			AudioManager.Instance.PlayBGM("sound/bgm/ggt-title", false, false, TsLoadRequest.LoadType.FromAssetOrResource);
		}
		else
		{
			AudioManager.Instance.StopAMB();
			AudioManager.Instance.PlayBGMSet("pvp_battle_wait", false);
		}
	}

	private IEnumerator LoadComplete()
	{
		yield return null;
		NrTSingleton<PvPMainDlgButtonManager>.Instance.UpdateNewArrivals();
		GlobalFunc.CloseLoadingPanel();
		NrTSingleton<CPvPAchievement>.Instance.SetNotice(true);

		BillingManager.Instance.getBillingBase().BillingInit();

		// One-shot flag: it is cleared before the guild war dialog opens.
		if (NrTSingleton<PVP_GuildBattleManager>.Instance.IsOpenUI == true)
		{
			NrTSingleton<PVP_GuildBattleManager>.Instance.IsOpenUI = false;
			UIFormManager.Instance.OpenUIForm<PVP_GuildBattleDlg>("pvp_guildwar", TsLoadRequest.LoadType.None, "UI Root (2D)");
		}

		
		UnityEngine.Debug.Log("PvP LoadComplete");
	}


	

	public override void OnExit()
	{
		ChatManager.Instance.ClearChatList();
		AC.Instance.ClearAll();
	}

	
}
