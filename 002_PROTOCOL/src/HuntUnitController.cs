/*
 * Update ticks the attached CHuntUnit each frame while one is set, and OnClick opens HunterDlg for
 * that unit. Clicks are ignored during the tutorial; otherwise the building selection and
 * temporary building are cleared first. If the territory returns no building for the argument 48,
 * a system message is shown instead of the dialog.
 */
using UnityEngine;

public class HuntUnitController : MonoBehaviour
{
    public CHuntUnit unit;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (unit != null)
            unit.Update();
    }

    void OnClick()
    {
        if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
            return;

        NrTSingleton<TSelectBuildingManager>.Instance.ReleaseCancelSelectBuilding();
        NrTSingleton<CTerritory>.Instance.DeleteTempBuilding();

        CTerritoryBuilding TargetBuilding = NrTSingleton<CTerritory>.Instance.GetBuilding(48);
        if (TargetBuilding == null)
        {
            GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("Interface", 1153), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT);
            return;
        }

        HunterDlg dlg = UIFormManager.Instance.GetUIForm<HunterDlg>(HunterDlg.PrefabName, "UI Root (2D)", TsLoadRequest.LoadType.None);
        dlg.Open(unit);
    }
}
