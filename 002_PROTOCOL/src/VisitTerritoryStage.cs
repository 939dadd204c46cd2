/// <summary>
/// Runs the stage for visiting another territory: CUser.IsVisit is set on entry and cleared on
/// exit, and map, building, unit and beacon data come from CVisitTerritory rather than CTerritory.
/// OnPrepareSceneChange closes forms, shows the loading panel and resets the battle room, territory
/// map and object manager. OnEnter then queues tasks that wait for the visit data, load its scene,
/// open the main dialog in visit mode, create objects, refresh resources, clean memory and set up
/// moats. OnExit destroys beacon info, forgets the merchant UID and releases the moat manager.
/// </summary>
public class VisitTerritoryStage : Teldetec.Framework.Stage.AStage
{
	public VisitTerritoryStage()
	{
	}

	public override Teldetec.Framework.Stage.Scene.Type SceneType()
	{
		return Teldetec.Framework.Stage.Scene.Type.VISIT_TERRITORY;
	}

	public override void OnPrepareSceneChange()
	{
		UIFormManager.Inst.CloseUIFormAll();
		GlobalFunc.OpenLoadingPanel(false);
		NrTSingleton<BattleRoom>.Instance.Initialize();
		NrTSingleton<TerritoryMap>.Instance.Initialize();
		TObjectManager.Clear();
		NDebug.Log("VisitTerritoryStage.OnPrepareSceneChange()");
	}

	public override void OnEnter()
	{
		NrTSingleton<CUser>.Instance.IsVisit = true;
		base.StartTaskSerial(this.LoadScene());
		base.StartTaskSerial(this.PlayBGM());
		base.StartTaskSerial(this.LoadUI());
		base.StartTaskSerial(this.LoadAllObject());
		base.StartTaskSerial(this.InitilizeUI());
		base.StartTaskSerial(CommonStageProc.MemoryCleaning());
		base.StartTaskSerial(this.LoadComplete());
		base.StartTaskSerial(this.MakeInstantObjTest());
	}

	public override void OnExit()
	{
		NrTSingleton<CVisitTerritory>.Instance.DestroyBeaconInfo();
		MonoBehaviourSingleTon<TMerchantManager>.Instance.DelCurrentUID();
		MonoBehaviourSingleTon<TMoatManager>.Instance.Release();
		NrTSingleton<CUser>.Instance.IsVisit = false;
		AC.Instance.ClearAll();
	}

	protected override void OnUpdateAfterStagePrework()
	{
		TObjectManager.UpdateObjects();
		NrTSingleton<CVisitTerritory>.Instance.Update();
		NrTSingleton<CountingNumeric>.Instance.Update();
		NrTSingleton<CResourceGathering>.Instance.Update();
		NrTSingleton<ResourceUIManager>.Instance.Update();
		NrTSingleton<NpcGuide>.Instance.Update();
	}

	private System.Collections.IEnumerator LoadScene()
	{
		yield return null;
		// Scene type switches first; the loop then polls CVisitTerritory.AllDataReceived each
		// frame before the map uniq is read.
		Teldetec.Framework.Stage.Scene.ChangeSceneType(this.SceneType());
		while (true)
		{
			if (NrTSingleton<CVisitTerritory>.Instance.AllDataReceived)
			{
				break;
			}
			yield return null;
		}
		NrGroundInfo info = NrTSingleton<TableGroundInfo>.Instance.Get(NrTSingleton<CVisitTerritory>.Instance.GetMapUniq());
		// SCENE_NAME is used as-is here, without the string.Format pass the other stages apply.
		string territoryname = info.SCENE_NAME;
		TsLoaderManager.Instance.Load_Scene(territoryname);
		while (TsLoaderManager.Instance.SceneAsyncStart)
		{
			NDebug.Log("LoadingLevel");
			yield return null;
		}
		NrTSingleton<TerritoryMap>.Instance.LoadCellAtb(territoryname);
		// The wall collider call goes through CTerritory, passed the visited territory's scene
		// name.
		NrTSingleton<CTerritory>.Instance.CastleWallColliderOff(territoryname);
		// One frame after the colliders, fog is turned off if a FOWSystem instance exists.
		yield return null;
		if (FOWSystem.instance != null)
		{
			FOWSystem.instance.activateFog = false;
		}
		yield break;
	}

	private System.Collections.IEnumerator LoadUI()
	{
		yield return null;
		MainDlg mainDlg = UIFormManager.Instance.OpenUIForm<MainDlg>("yMainUI_New6", TsLoadRequest.LoadType.None, "UI Root (2D)");
		if (null != mainDlg)
		{
			mainDlg.SetShowType(MainDlg.eShowType.VISIT_TERRITORY);
		}
		// Merchant check uses the visited territory's UID; OnExit calls DelCurrentUID.
		MonoBehaviourSingleTon<TMerchantManager>.Instance.CheckMerChant(NrTSingleton<CVisitTerritory>.Instance.UID);
		yield break;
	}

	private System.Collections.IEnumerator InitilizeUI()
	{
		yield return null;
		NrTSingleton<ResourceUIManager>.Instance.UpdateResourceUI();
		yield break;
	}

	private System.Collections.IEnumerator LoadAllObject()
	{
		yield return null;
		while (true)
		{
			if (NrTSingleton<CVisitTerritory>.Instance.AllDataReceived)
			{
				break;
			}
			yield return null;
		}
		// Object creation waits on the same data flag as LoadScene.
		NrTSingleton<CVisitTerritory>.Instance.CreateAllBuildingObject();
		NrTSingleton<CVisitTerritory>.Instance.CreateAllUnitObject();
		NrTSingleton<CVisitTerritory>.Instance.CreateBeaconUnitObject();
		yield break;
	}

	private System.Collections.IEnumerator PlayBGM()
	{
		yield return null;
		AudioManager.Instance.StopAMB();
		AudioManager.Instance.PlayBGMSet("territory", false);
		AudioManager.Instance.PlayAMB(this.SceneType());
		yield break;
	}

	private System.Collections.IEnumerator LoadComplete()
	{
		yield return null;
		GlobalFunc.DeleteLoadingPanel();
		GlobalFunc.ShowGMButton(NrTSingleton<CUser>.Instance.MasterLevel);
		// Objects for the moat list come from GetBuildings(49) rather than a GameDef.IsMoat
		// filter; a null list leaves the list empty before Initialize.
		System.Collections.Generic.List<CTerritoryBuilding> BuildingList = NrTSingleton<CVisitTerritory>.Instance.GetBuildings(49);
		MonoBehaviourSingleTon<TMoatManager>.Instance.ClearMoatList();
		if (BuildingList != null)
		{
			for (int i = 0; i < BuildingList.Count; i++)
			{
				MonoBehaviourSingleTon<TMoatManager>.Instance.AddMoatList(BuildingList[i].buildingObj);
			}
		}
		MonoBehaviourSingleTon<TMoatManager>.Instance.Initialize();
		yield break;
	}

	private System.Collections.IEnumerator MakeInstantObjTest()
	{
		yield return null;
		yield break;
	}
}
