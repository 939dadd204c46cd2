/*
 * Runs the territory extension stage. Leaving the previous scene closes all UI forms, shows the
 * loading panel and resets the territory map and object manager. OnEnter then queues coroutine
 * tasks that load the territory scene, open the edit-mode dialog in extend mode, create the
 * building objects, refresh the UI, clean memory and finish with camera and moat setup. Each
 * queued task yields one frame first, and the scene and object tasks both poll
 * CTerritory.AllDataReceived before reading territory data. OnExit clears the extend flag that
 * LoadUI set and releases the moat manager.
 */
using UnityEngine;

public class TerritoryExtendStage : Teldetec.Framework.Stage.AStage
{
	public TerritoryExtendStage()
	{
	}

	public override Teldetec.Framework.Stage.Scene.Type SceneType()
	{
		return Teldetec.Framework.Stage.Scene.Type.EXTENSION;
	}

	public override void OnPrepareSceneChange()
	{
		UIFormManager.Instance.CloseUIFormAll();
		GlobalFunc.OpenLoadingPanel(false);
		NrTSingleton<TerritoryMap>.Instance.Initialize();
		TObjectManager.Clear();
		NDebug.Log("TerritorExtendStage.OnPrepareSceneChange()");
	}

	/// <summary>
	/// Tasks are queued through StartTaskSerial in this order; LoadComplete removes the loading
	/// panel opened in OnPrepareSceneChange, so it comes last.
	/// </summary>
	public override void OnEnter()
	{
		base.StartTaskSerial(this.LoadScene());
		base.StartTaskSerial(this.PlayBGM());
		base.StartTaskSerial(this.LoadUI());
		base.StartTaskSerial(this.LoadAllObject());
		base.StartTaskSerial(this.InitializeUI());
		base.StartTaskSerial(CommonStageProc.MemoryCleaning());
		base.StartTaskSerial(this.LoadComplete());
	}

	public override void OnExit()
	{
		// Undoes the IsExtendMode = true set at the end of LoadUI.
		NrTSingleton<CTerritoryEdit>.Instance.IsExtendMode = false;
		AC.Instance.ClearAll();
		MonoBehaviourSingleTon<TMoatManager>.Instance.Release();
	}

	protected override void OnUpdateAfterStagePrework()
	{
		TObjectManager.UpdateObjects();
		NrTSingleton<CountingNumeric>.Instance.Update();
		NrTSingleton<CResourceGathering>.Instance.Update();
		NrTSingleton<ResourceUIManager>.Instance.Update();
		NrTSingleton<TerritoryWorker>.Instance.Update();
		NrTSingleton<NpcGuide>.Instance.Update();
	}

	private System.Collections.IEnumerator LoadScene()
	{
		yield return null;
		// The scene type is switched before the data wait, so it already reads EXTENSION while
		// territory data is still arriving.
		Teldetec.Framework.Stage.Scene.ChangeSceneType(this.SceneType());
		// Polls once per frame until CTerritory reports all its data received; the map lookup
		// below runs only after that.
		while (true)
		{
			if (NrTSingleton<CTerritory>.Instance.AllDataReceived)
			{
				break;
			}
			yield return null;
		}
		NrGroundInfo info = NrTSingleton<TableGroundInfo>.Instance.Get(NrTSingleton<CTerritory>.Instance.GetMapUniq());
		// With no ground-info row for the map, the task ends here: no scene is loaded and no cell
		// attributes are read.
		if (info == null)
		{
			yield break;
		}
		// Formatting with an empty argument array returns the name with doubled braces collapsed;
		// a name holding a placeholder such as {0} throws FormatException.
		string territoryName = string.Format(info.SCENE_NAME, new object[0]);
		TsLoaderManager.Instance.Load_Scene(territoryName);
		// Load_Scene only starts the load; this waits frame by frame while SceneAsyncStart stays
		// true.
		while (TsLoaderManager.Instance.SceneAsyncStart)
		{
			NDebug.Log("LoadingLevel");
			yield return null;
		}
		// Cell attributes and wall colliders are handled only after the loader reports that the
		// scene load has finished.
		NrTSingleton<TerritoryMap>.Instance.LoadCellAtb(territoryName);
		NrTSingleton<CTerritory>.Instance.CastleWallColliderOff(territoryName);
		yield break;
	}

	private System.Collections.IEnumerator LoadUI()
	{
		yield return null;
		// The edit-mode dialog is reused for extending: its children are looked up by name and
		// shown or hidden one by one, and a child that is not found is left alone.
		EditModeDlg EditMode = UIFormManager.Instance.OpenUIForm<EditModeDlg>("EditMode_New3", TsLoadRequest.LoadType.None, "UI Root (2D)");
		UIPanel panel = EditMode.GetPanel();
		if (null != panel)
		{
			Transform trans = null;
			trans = NkUtil.GetChild(panel.gameObject.transform, "BuildingColorConfirm");
			if (null != trans)
			{
				trans.gameObject.SetActive(false);
			}
			trans = NkUtil.GetChild(panel.gameObject.transform, "BuildingLevelConfirm");
			if (null != trans)
			{
				trans.gameObject.SetActive(false);
			}
			trans = NkUtil.GetChild(panel.gameObject.transform, "BuildingList");
			if (null != trans)
			{
				trans.gameObject.SetActive(true);
			}
			trans = NkUtil.GetChild(panel.gameObject.transform, "Button_AllMove");
			if (null != trans)
			{
				trans.gameObject.SetActive(true);
			}
			trans = NkUtil.GetChild(panel.gameObject.transform, "Button_Exit");
			if (null != trans)
			{
				trans.gameObject.SetActive(true);
			}
			trans = NkUtil.GetChild(panel.gameObject.transform, "Button_OneMove");
			if (null != trans)
			{
				trans.gameObject.SetActive(false);
			}
			trans = NkUtil.GetChild(panel.gameObject.transform, "Button_Save");
			if (null != trans)
			{
				trans.gameObject.SetActive(true);
			}
			trans = NkUtil.GetChild(panel.gameObject.transform, "Checkbox_SelectMove");
			if (null != trans)
			{
				trans.gameObject.SetActive(true);
			}
			trans = NkUtil.GetChild(panel.gameObject.transform, "Label");
			if (null != trans)
			{
				trans.gameObject.SetActive(true);
			}
			trans = NkUtil.GetChild(panel.gameObject.transform, "Sprite_MainBG");
			if (null != trans)
			{
				trans.gameObject.SetActive(true);
			}
			trans = NkUtil.GetChild(panel.gameObject.transform, "BuildingHpLevelConfirm");
			if (null != trans)
			{
				trans.gameObject.SetActive(false);
			}
			trans = NkUtil.GetChild(panel.gameObject.transform, "Checkbox_SelectStatus");
			if (null != trans)
			{
				trans.gameObject.SetActive(false);
			}
		}
		// InitEditMode runs before the extend flag is set; OnExit clears the flag again.
		NrTSingleton<CTerritoryEdit>.Instance.InitEditMode();
		NrTSingleton<CTerritoryEdit>.Instance.IsExtendMode = true;
		yield break;
	}

	private System.Collections.IEnumerator InitializeUI()
	{
		yield return null;
		NrTSingleton<CTerritory>.Instance.UpdateUI();
		NrTSingleton<ResourceUIManager>.Instance.UpdateResourceUI();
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
		// Buildings are created with the extend variant, then every building returned by
		// GetCampBuildings(false, false, false, false) has its camp data cleared.
		NrTSingleton<CTerritory>.Instance.CreateAllBuildingObjectExtend();
		System.Collections.Generic.List<CTerritoryBuilding> camps = NrTSingleton<CTerritory>.Instance.GetCampBuildings(false, false, false, false);
		foreach (CTerritoryBuilding camp in camps)
		{
			camp.GetCampData().Clear();
		}
		yield break;
	}

	private System.Collections.IEnumerator PlayBGM()
	{
		yield return null;
		NDebug.Log("PlayBGM");
		yield break;
	}

	private System.Collections.IEnumerator LoadComplete()
	{
		yield return null;
		GlobalFunc.DeleteLoadingPanel();
		NrTSingleton<TerritoryWorker>.Instance.Initialize();
		// The camera height is set to 130 only when an object named Cam01_Default exists and
		// carries a MainCameraController.
		GameObject goCamera = GameObject.Find("Cam01_Default");
		if (null != goCamera)
		{
			MainCameraController mainCam = goCamera.GetComponent<MainCameraController>();
			if (null != mainCam)
			{
				mainCam.SetHeight(130f);
			}
		}
		GlobalFunc.ShowGMButton(NrTSingleton<CUser>.Instance.MasterLevel);
		// The moat list is cleared first so it holds only this pass's objects; each building whose
		// kind GameDef.IsMoat accepts adds its buildingObj, and Initialize runs once the list is
		// complete.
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
		yield break;
	}
}
