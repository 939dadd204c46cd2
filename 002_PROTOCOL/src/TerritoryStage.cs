/*
 * Runs the player's own territory stage. OnPrepareSceneChange records the previous scene; arriving
 * from ATTACK_RANK or GUILD clears reloadMap, which skips the map reset and object clear and calls
 * TObjectManager.PrepareTerritoryStageFromBattleDefneStage instead. With reloadMap false,
 * LoadScene also skips the scene load and LoadAllObject skips building creation. OnEnter queues
 * coroutine tasks that load the scene, choose background music, open the main UI, create units and
 * beacons, refresh the UI, clean memory and finish with tutorial, camera, moat, hunt and promotion
 * setup. Each task waits one frame first, and the scene and object tasks also wait for
 * CTerritory.AllDataReceived. OnExit turns off the activities started during loading and releases
 * the managers.
 */
using UnityEngine;

public class TerritoryStage : Teldetec.Framework.Stage.AStage
{
	/// <summary>
	/// Scene that was current when the change to this stage began; read only to decide reloadMap.
	/// </summary>
	private Teldetec.Framework.Stage.Scene.Type scene_prev;

	/// <summary>
	/// True by default; OnPrepareSceneChange sets it to false when the previous scene was
	/// ATTACK_RANK or GUILD.
	/// </summary>
	private bool reloadMap = true;

	public TerritoryStage()
	{
	}

	public override Teldetec.Framework.Stage.Scene.Type SceneType()
	{
		return Teldetec.Framework.Stage.Scene.Type.TERRITORY;
	}

	public override void OnPrepareSceneChange()
	{
		UIFormManager.Instance.CloseUIFormAll();
		this.scene_prev = Teldetec.Framework.Stage.Scene.CurScene;
		// Example: returning from GUILD leaves the loaded territory in place, with no loading
		// panel, no TerritoryMap.Initialize and no TObjectManager.Clear.
		if (this.scene_prev == Teldetec.Framework.Stage.Scene.Type.ATTACK_RANK || this.scene_prev == Teldetec.Framework.Stage.Scene.Type.GUILD)
		{
			this.reloadMap = false;
		}
		if (this.reloadMap)
		{
			GlobalFunc.OpenLoadingPanel(false);
			NrTSingleton<TerritoryMap>.Instance.Initialize();
			TObjectManager.Clear();
		}
		else
		{
			TObjectManager.PrepareTerritoryStageFromBattleDefneStage();
		}
		NDebug.Log("TerritoryStage.OnPrepareSceneChange()");
	}

	public override void OnEnter()
	{
		// The three named forms, prefab settings and counters are cleared only once the tutorial
		// is finished.
		if (GlobalFunc.IsTutorialFinished())
		{
			string[] deleteForms = new string[]
			{
				"LoadingNew",
				"AttackMain_New5",
				"yMainUI_New6"
			};
			UIFormManager.Instance.DeleteAllForm(deleteForms);
			NrTSingleton<PrefabControlSettings>.Instance.Clear();
			NrTSingleton<CountingNumeric>.Instance.Clear();
		}
		BattleRoomViewer.IsRTS = false;
		RankingBattleAdviceManager.Instance.SetWantAdvice(true);
		base.StartTaskSerial(this.LoadScene());
		base.StartTaskSerial(this.PlayBGM());
		base.StartTaskSerial(this.LoadUI());
		base.StartTaskSerial(this.LoadAllObject());
		base.StartTaskSerial(this.InitilizeUI());
		base.StartTaskSerial(CommonStageProc.MemoryCleaning());
		base.StartTaskSerial(this.LoadComplete());
		// Set directly in OnEnter rather than in a queued task, then logged.
		Input.multiTouchEnabled = true;
		NDebug.Log("multiTouchEnabled : {0}", new object[]
		{
			Input.multiTouchEnabled
		});
	}

	protected override void OnUpdateAfterStagePrework()
	{
		TObjectManager.UpdateObjects();
		NrTSingleton<CTerritory>.Instance.Update();
		NrTSingleton<CountingNumeric>.Instance.Update();
		NrTSingleton<CResourceGathering>.Instance.Update();
		NrTSingleton<ResourceUIManager>.Instance.Update();
		NrTSingleton<QuestManager>.Instance.Update();
		NrTSingleton<TerritoryWorker>.Instance.Update();
		NrTSingleton<RankingManager>.Instance.Update();
		NrTSingleton<NpcGuide>.Instance.Update();
		NrTSingleton<NewArrivalsPromotion>.Instance.UpdatePromotion();
		NrTSingleton<MessageBox>.Instance.Update();
		NrTSingleton<MainDlgButtonManager>.Instance.UpdatePromotion();
		NrTSingleton<ClientLogic>.Instance.Update();
		GlobalFunc.UpdateFps();
		NrTSingleton<NewsManager>.Instance.Update();
		NrTSingleton<BattleRecordManager>.Instance.update();
		NrTSingleton<AutoUnitMakeManager>.Instance.Update();
		NrTSingleton<BattleResultDlgManager>.Instance.Update();
		NrTSingleton<FinishUnitTrainingWorker>.Instance.Update();
		NrTSingleton<ReviewPromotionManager>.Instance.Update();
	}

	private System.Collections.IEnumerator LoadScene()
	{
		yield return null;
		Teldetec.Framework.Stage.Scene.ChangeSceneType(this.SceneType());
		while (true)
		{
			if (NrTSingleton<CTerritory>.Instance.AllDataReceived)
			{
				break;
			}
			yield return null;
		}
		// When reloadMap is false the earlier territory scene is reused and the task ends right
		// after the data wait.
		if (this.reloadMap)
		{
			NrGroundInfo info = NrTSingleton<TableGroundInfo>.Instance.Get(NrTSingleton<CTerritory>.Instance.GetMapUniq());
			if (info == null)
			{
				yield break;
			}
			// Formatted with no arguments, so doubled braces collapse and a placeholder such as
			// {0} throws FormatException.
			string territoryname = string.Format(info.SCENE_NAME, new object[0]);
			TsLoaderManager.Instance.Load_Scene(territoryname);
			while (TsLoaderManager.Instance.SceneAsyncStart)
			{
				yield return null;
			}
			NrTSingleton<CTerritory>.Instance.CastleWallColliderOff(territoryname);
			// One extra frame passes after the collider call before fog is turned off, and only if
			// a FOWSystem instance exists.
			yield return null;
			if (FOWSystem.instance != null)
			{
				FOWSystem.instance.activateFog = false;
			}
		}
		yield break;
	}

	private System.Collections.IEnumerator LoadUI()
	{
		yield return null;
		// These two forms are only fetched here; no Open call follows, unlike the main dialog
		// below.
		UIFormManager.Instance.GetUIForm<QuestSelectDlg>("QuestSelect_New7", "UI Root (2D)", TsLoadRequest.LoadType.None);
		UIFormManager.Instance.GetUIForm<BuildSelectDlg>("BuildSelect_New4", "UI Root (2D)", TsLoadRequest.LoadType.None);
		// If the tutorial result dialog exists, its visibility overrides the normal one. Example:
		// normal dialog shown, tutorial dialog found but hidden, so the flag ends false and the
		// main dialog opens.
		bool isShowBattleResult = false;
		BattleResultDlg dlg = UIFormManager.Instance.FindUIForm<BattleResultDlg>("BattleResultPanel_New5");
		if (null != dlg)
		{
			isShowBattleResult = dlg.IsShow();
		}
		BattleResultTutoDlg tutoDlg = UIFormManager.Instance.FindUIForm<BattleResultTutoDlg>("BattleResultPanel_Tuto");
		if (null != tutoDlg)
		{
			isShowBattleResult = tutoDlg.IsShow();
		}
		if (!isShowBattleResult)
		{
			MainDlg mainDlg = UIFormManager.Instance.OpenUIForm<MainDlg>("yMainUI_New6", TsLoadRequest.LoadType.None, "UI Root (2D)");
			if (null != mainDlg)
			{
				mainDlg.SetShowType(MainDlg.eShowType.TERRITORY);
			}
		}
		NrTSingleton<TerritoryMap>.Instance.ClearWallCell();
		NrTSingleton<ModeChangeAdviceManager>.Instance.CheckModeChangeAdvice();
		NrTSingleton<MoneyPromotion>.Instance.CheckMoneyPromotion();
		// Merchant check uses the player's own UID; OnExit calls DelCurrentUID.
		MonoBehaviourSingleTon<TMerchantManager>.Instance.CheckMerChant(NrTSingleton<CUser>.Instance.UID);
		yield break;
	}

	private System.Collections.IEnumerator InitilizeUI()
	{
		yield return null;
		NrTSingleton<CTerritory>.Instance.UpdateUI();
		NrTSingleton<ResourceUIManager>.Instance.UpdateResourceUI();
		GlobalFunc.InitFpsUI();
		// Closes the AttackMainPvPDlg form, passing an empty name.
		UIFormManager.Instance.CloseUIForm<AttackMainPvPDlg>(string.Empty);
		yield break;
	}

	private System.Collections.IEnumerator LoadAllObject()
	{
		yield return null;
		while (true)
		{
			if (NrTSingleton<CTerritory>.Instance.AllDataReceived)
			{
				break;
			}
			yield return null;
		}
		// Buildings are created only on a full reload; units, beacon units, auto unit making and
		// the camp-unit flag are set up on every entry, and OnExit reverses the last two.
		if (this.reloadMap)
		{
			NrTSingleton<CTerritory>.Instance.CreateAllBuildingObject();
		}
		NrTSingleton<CTerritory>.Instance.CreateAllUnitObject();
		NrTSingleton<CTerritory>.Instance.CreateBeaconUnitObject();
		NrTSingleton<AutoUnitMakeManager>.Instance.set_activity(true);
		NrTSingleton<CTerritory>.Instance.bAbleCampUnitObject = true;
		// The building that GetBuilding(15) returns, when present, has both click-check flags
		// cleared.
		CTerritoryBuilding palace = NrTSingleton<CTerritory>.Instance.GetBuilding(15);
		if (palace != null)
		{
			palace.OnClickBuildCompleteButtonCheck = false;
			palace.OnClickButtonEffectCheck = false;
		}
		yield break;
	}

	private System.Collections.IEnumerator PlayBGM()
	{
		yield return null;
		string[] bgm = new string[]
		{
			"sound/bgm/gg-title-inst",
			"sound/bgm/16_village_03",
			"sound/bgm/14_village_01",
			"sound/bgm/15_village_02"
		};
		// Random.Range with int bounds excludes the maximum, so rand is 0 to 3 for the four paths.
		// The chosen path is only stored in territory_play_sound; what plays here is the
		// "territory" BGM set plus the ambient sound for TERRITORY.
		int rand = UnityEngine.Random.Range(0, bgm.Length);
		AudioManager.Instance.StopAMB();
		AudioManager.Instance.PlayBGMSet("territory", false);
		NrTSingleton<CTerritory>.Instance.territory_play_sound = bgm[rand];
		AudioManager.Instance.PlayAMB(this.SceneType());
		yield break;
	}

	private System.Collections.IEnumerator LoadComplete()
	{
		yield return null;
		// Selected unit and item kinds are reset to -1 and unit drop limits are reset on each
		// entry.
		BattleRoomViewer.SelectedUnitKind = -1;
		BattleRoomViewer.SelectedItemKind = -1;
		NrTSingleton<BaseTable.TableUnitInfo>.Instance.ResetUnitDropLimit();
		NrTSingleton<MainDlgButtonManager>.Instance.UpdateNewArrivals();
		// The main dialog is opened here even when LoadUI skipped it for a visible battle result,
		// then set to TERRITORY mode and given the character name.
		MainDlg mainDlg = UIFormManager.Instance.OpenUIForm<MainDlg>("yMainUI_New6", TsLoadRequest.LoadType.None, "UI Root (2D)");
		if (null != mainDlg)
		{
			mainDlg.UpdateUILevel();
			mainDlg.SetShowType(MainDlg.eShowType.TERRITORY);
			mainDlg.SetUserName(NrTSingleton<CUser>.Instance.CharName);
		}
		NrTSingleton<QuestManager>.Instance.TutorialInfo.SetArrowQuestButton();
		NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial(string.Empty);
		NrTSingleton<CTerritory>.Instance.SetTotalRemainBuildingCount();
		NrTSingleton<TerritoryWorker>.Instance.Initialize();
		NrTSingleton<CAchievement>.Instance.SetNotice(true);
		BillingManager.Instance.getBillingBase().BillingInit();
		NrTSingleton<NpcGuide>.Instance.CheckCondition();
		NrTSingleton<NpcGuide>.Instance.SetEnableGuideButton();
		NrTSingleton<CDayAchievement>.Instance.SetEnableButton();
		NrTSingleton<CTerritory>.Instance.ShowUnitConditionButtonNotice(false);
		NrTSingleton<CTerritory>.Instance.NickNameInput();
		NrTSingleton<CTerritory>.Instance.IsSimulatorBattle = false;
		// Rebuilt from scratch: cleared, filled with the buildingObj of each building that
		// GameDef.IsMoat accepts, then initialized once.
		MonoBehaviourSingleTon<TMoatManager>.Instance.ClearMoatList();
		System.Collections.Generic.List<CTerritoryBuilding> BuildingList = NrTSingleton<CTerritory>.Instance.buildingList;
		for (int i = 0; i < BuildingList.Count; i++)
		{
			if (!GameDef.IsMoat(BuildingList[i].kind))
			{
				continue;
			}
			MonoBehaviourSingleTon<TMoatManager>.Instance.AddMoatList(BuildingList[i].buildingObj);
		}
		MonoBehaviourSingleTon<TMoatManager>.Instance.Initialize();
		// Hunt map settings are applied before hunt units are created; OnExit removes those units.
		NrTSingleton<TerritoryMap>.Instance.HuntMapSetting();
		NrTSingleton<CTerritory>.Instance.CreateAllHuntUnitObject();
		// The loading panel is removed only after objects, moats and hunt units exist.
		GlobalFunc.DeleteLoadingPanel();
		MainCameraController MainCam = Camera.main.GetComponent<MainCameraController>();
		if (MainCam != null)
		{
			// The enter-world sound plays only outside the tutorial, and then only when quest (1,
			// 1, 1) is complete or UserStatus is not 100; the intro zoom runs whenever the camera
			// controller exists.
			if (!NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
			{
				if (NrTSingleton<QuestManager>.Instance.IsComplete(1, 1, 1) || NrTSingleton<CUser>.Instance.UserStatus != 100)
				{
					AudioManager.Instance.PlaySFX(MainCameraController.FollowTarget, "ETC/sfx_ui_enterworld_03", true, AudioManager.ePlayType.OVERLAP);
				}
			}
			MainCam.ZoomDescription("Interface/IntroView", 240f, 1.5f);
		}
		GlobalFunc.ShowGMButton(NrTSingleton<CUser>.Instance.MasterLevel);
		NrTSingleton<MailDetector>.Instance.checkNewMail();
		NrTSingleton<ReviewPromotionManager>.Instance.IsLoginComplete = true;
		NrTSingleton<PVP_GuildBattleManager>.Instance.Get_LeagueInfo_Data(null);
		// Frame limit applied on entry; OnExit calls TakeOffFrame.
		FrameLimitManager.Instance.LimitFrame();
		// The attendance dialog is opened at the end of every entry into this stage.
		UIFormManager.Instance.GetUIForm<AttendanceDlg>(AttendanceDlg.PREFABNAME, "UI Root (2D)", TsLoadRequest.LoadType.None).Open();
		yield break;
	}

	public override void OnExit()
	{
		// Reverses entry setup, including the hunt units from LoadComplete, the auto-unit activity
		// and camp flag from LoadAllObject, the frame limit and the merchant UID.
		NrTSingleton<CTerritory>.Instance.RemoveAllHuntUnitObject();
		NrTSingleton<AutoUnitMakeManager>.Instance.set_activity(false);
		NrTSingleton<FinishUnitTrainingWorker>.Instance.Activity(false);
		NrTSingleton<CTerritory>.Instance.bAbleCampUnitObject = false;
		NrTSingleton<TerritoryMap>.Instance.ClearWallCell();
		NrTSingleton<CTerritory>.Instance.DestroyCampInfo();
		NrTSingleton<CTerritory>.Instance.DestroyBeaconInfo();
		FrameLimitManager.Instance.TakeOffFrame();
		ChatManager.Instance.ClearChatList();
		MonoBehaviourSingleTon<TMoatManager>.Instance.Release();
		MonoBehaviourSingleTon<TMerchantManager>.Instance.DelCurrentUID();
		AudioManager.Instance.StopAMB();
		AC.Instance.ClearAll();
	}
}
