/*
 * Handles main-menu buttons: opening the build selection, starting a tutorial quest or the quest
 * selection, returning to the territory, and confirming a move to PvP. The build and
 * quest-selection dialogs open only in the territory scene, after the selected building is
 * released. Stage changes are requested through StageSystem.ReserveMoveStage.
 */
using System;
using UnityEngine;
using PROTOCOL;
using Teldetec.Framework.Stage;
using static GameDef;
using ValtaNix;

public class UIEventMain : MonoBehaviour
{
	
	void Start ()
	{
	}

	void Update ()
	{
	}

    private void OnWorldServerList(GameObject obj)
    {
        GameObject gameObject = GameObject.Find("@MainFrameWork");
    }

	public void OnBuildTest()
    {
        if (Teldetec.Framework.Stage.Scene.CurScene != Teldetec.Framework.Stage.Scene.Type.TERRITORY)
        {
            return;
        }

        // Clears the selection and any temporary placement before the build list opens.
        NrTSingleton<CTerritory>.Instance.ReleaseSelectedBuilding();
        NrTSingleton<CTerritory>.Instance.DeleteTempBuilding();

        BuildSelectDlg dlg = UIFormManager.Instance.OpenUIForm<BuildSelectDlg>("BuildSelect_New4", TsLoadRequest.LoadType.None, "UI Root (2D)");
        if (null != dlg)
        {
            dlg.SetChecbox(string.Empty);
        }

        // The tutorial step is advanced with the clicked button's name, and the tutorial state is
        // checked only afterwards; once no tutorial is running, the territory button effect is
        // turned off.
        NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial(UIButton.current.name);

        if (false == NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
        {
            NrTSingleton<CTerritory>.Instance.IsShowTerritoryButtonEffect = false;
        }
        
        UITool.ClosePanel("Menu");
    }
    
    private void OnSearchEnemy(GameObject obj)
    {
        // The sound plays before any check, so it is heard even when the method returns early.
        AudioManager.Instance.PlayUI(obj, "ETC/vox_battle_start_v01(1)", AudioManager.ePlayType.NONE);
        
        // During the tutorial, the currently selected quest starts directly without the
        // territory-scene check; otherwise the quest selection dialog opens, and only in the
        // territory.
        if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
        {
            byte questPackageKind = NrTSingleton<QuestManager>.Instance.SelectQuestPackageKind;
            byte questGroupKind = NrTSingleton<QuestManager>.Instance.SelectQuestGroupKind;
            short questKind = NrTSingleton<QuestManager>.Instance.SelectQuestKind;

            NrTSingleton<QuestManager>.Instance.StratQuest(questPackageKind, questGroupKind, questKind);
        }
        else
        {
            if (Teldetec.Framework.Stage.Scene.CurScene != Teldetec.Framework.Stage.Scene.Type.TERRITORY)
            {
                return;
            }

            NrTSingleton<CTerritory>.Instance.ReleaseSelectedBuilding();
            UIFormManager.Instance.OpenUIForm<QuestSelectDlg>("QuestSelect_New7", TsLoadRequest.LoadType.None, "UI Root (2D)");
        }
        
        // Menu closes after either branch, but not after the early return.
        UITool.ClosePanel("Menu");
    }

    private void OnConfig()
    {
    }

    private void OnChatting()
    {
    }

    private void OnCacao()
    {
    }

    private void OnMail()
	{
    }

    private void OnQuest()
    {
    }

    public void OnClickReturn()
    {
        StageSystem.ReserveMoveStage(new TerritoryStage());
    }

    public void OnSearchEnemy()
    {
        GameObject obj = UIButton.current.gameObject;

        AudioManager.Instance.PlayUI(obj, "ETC/vox_battle_start_v01(1)", AudioManager.ePlayType.NONE);

        if (Teldetec.Framework.Stage.Scene.CurScene != Teldetec.Framework.Stage.Scene.Type.TERRITORY)
        {
            return;
        }

        NrTSingleton<CTerritory>.Instance.ReleaseSelectedBuilding();
        UIFormManager.Instance.OpenUIForm<QuestSelectDlg>("QuestSelect_New7", TsLoadRequest.LoadType.None, "UI Root (2D)");
	}

    public void OnClickUIOpen()
    {
    }

    public void OnClickPVP()
    {
        // MovePVP is passed as the message box callback, with null for the second callback.
        string msg = NTextManager.Instance.GetText("Interface", 92);
        NrTSingleton<MessageBox>.Instance.SetMessage(
            MessageBox.Type.MESSAGEBOX_TYPE1,
            MovePVP,
            null,
            NTextManager.Instance.GetText("Interface", "1568"),
            msg);
    }

    /// <summary>
    /// Closes Menu before requesting the PvP stage; userdata is not read.
    /// </summary>
    void MovePVP(string userdata)
    {
        UITool.ClosePanel("Menu");
        StageSystem.ReserveMoveStage(new PvPStage());
    }

    public void OnSearchTeamEnemy()
    {
    }
}
