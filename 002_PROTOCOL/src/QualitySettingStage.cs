/*
 * Reloads the PvP scene while the quality manager swaps asset packages, then returns the player to
 * the stage they came from. OnPrepareSceneChange saves the current scene type. The queued tasks
 * unload, reload, clean memory and start the package change. LoadComplete polls m_bLoadComplete,
 * which only the CompeletePackLoad callback sets, while advancing the loading bar. Afterwards it
 * reserves a territory or PvP stage by the saved type and saves the quality setting. Any other
 * previous scene type reserves no new stage.
 */
using UnityEngine;
using System.Collections;
using Teldetec.Framework.Stage;

/// <summary>
/// 퀄리티 설정창에서 일반 패키지 <-> HD 패키지로 이동할 때 사용하는 Stage
/// </summary>
public class QualitySettingStage : AStage
{
	bool m_bLoadComplete = false;

	/// <summary>
	/// Read in LoadComplete to pick the stage to return to.
	/// </summary>
	Scene.Type				m_PreSceneType;
 
    public override Scene.Type SceneType()
    {
        return Scene.Type.PVP;
    }

    public override void OnPrepareSceneChange()
    {
		UIFormManager.Instance.CloseUIFormAll();
		GlobalFunc.OpenLoadingPanel(false);
			
		TObjectManager.Clear();
		
		NrTSingleton<CPvproom>.Instance.BattleType = 0;
		NrTSingleton<CAutoRelogin>.Instance.m_lPVP_DisConnectTickCount = 0;

		m_PreSceneType = Scene.CurScene;
    }
	
	public override void OnEnter()
	{
		// Only the loading form is kept, so the panel opened before the change stays visible.
		string[] strProtectKeys = {
			"LoadingNew"
		};

		UIFormManager.Instance.DeleteAllForm(strProtectKeys);

		NrTSingleton<PrefabControlSettings>.Instance.Clear();
        NrTSingleton<CountingNumeric>.Instance.Clear();
	
		TObjectManager.Clear_UnitCaching();
						
		StartTaskSerial(CommonStageProc.UnloadScene());
		StartTaskSerial(LoadScene());
		StartTaskSerial(CommonStageProc.MemoryCleaning());
		StartTaskSerial(PlayBGM());
		StartTaskSerial(Load());
		StartTaskSerial(CommonStageProc.MemoryCleaning());
		StartTaskSerial(LoadComplete());
	}
	
	protected override void OnUpdateAfterStagePrework()
	{
	}
	
	private IEnumerator LoadScene()
	{
		yield return null;
		
		Scene.ChangeSceneType(SceneType());
		
		TsLoaderManager.Instance.Load_Scene("PvP");
		
		while (TsLoaderManager.Instance.SceneAsyncStart)
		{			
			yield return null;
		}
		
		TsLoaderManager.Instance.SceneAsyncStart	= false;
	}
	
	private IEnumerator Load()
	{
		yield return null;
		
		// CompeletePackLoad is handed to the quality manager as its completion callback.
		QualityManager.Instance.ChangeLoad(CompeletePackLoad);
		
	}
	
	private IEnumerator PlayBGM()
	{
		yield return null;
		
		if (Scene.CurScene == Scene.Type.PLAZA)
		{
			AudioManager.Instance.PlayBGM("sound/bgm/ggt-title", false, false, TsLoadRequest.LoadType.FromAssetOrResource);
		}		
	}
	
	private IEnumerator LoadComplete()
	{
		yield return null;
		
		while(!m_bLoadComplete) {
			// The package load waits for the loading bar to fill; it moves here, as the login's
			// worker moves it there.
			LoginProgress.Instance.Update();
			yield return true;
        }
		
		GlobalFunc.DeleteLoadingPanel();
		
		// 이전 들어온 스테이지 위치로
		switch(m_PreSceneType)
		{
		case Scene.Type.TERRITORY:
			StageSystem.ReserveMoveStage(new TerritoryStage());
			break;
		case Scene.Type.PVP:
			StageSystem.ReserveMoveStage(new PvPStage());
			break;
		}

		NrTSingleton<GameSetting>.Instance.Save_QualitySetting();
	}

	public void CompeletePackLoad()
	{
		// Releases the wait loop in LoadComplete.
		m_bLoadComplete = true;
	}
	
	public override void OnExit()
	{
	}
}
