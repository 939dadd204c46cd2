/*
 * Opens a help dialog for a unit kind, choosing the general or unit form by GameDef.IsGeneral, and
 * lets callers queue kinds so that each ShowUIQueue call displays the oldest queued one.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using UnityEngine;



public class HelpUnitUIManager : NrTSingleton<HelpUnitUIManager>
{
    /// <summary>
    /// Kinds wait here in arrival order until ShowUIQueue removes one per call.
    /// </summary>
    private Queue<int> m_HelpUnitKindQueue = new Queue<int>();
    // Constructor
    HelpUnitUIManager()
    {
    }

    public void ShowUI(int iKind, [Optional, DefaultParameterValue(BaseTable.NrUnitInfoType.SIEGE)] BaseTable.NrUnitInfoType eInfoType)
    {
        // This uses the same IsGeneral test as GetUIName, so the form name and dialog class always
        // match.
        if (GameDef.IsGeneral(iKind) == true)
        {
            HelpInfoGeneralDlg uiHelpInfoGeneralForm = UIFormManager.Instance.GetUIForm<HelpInfoGeneralDlg>(GetUIName(iKind), "UI Root (2D)", TsLoadRequest.LoadType.None);
            uiHelpInfoGeneralForm.Initialize(iKind, eInfoType);
            uiHelpInfoGeneralForm.Open();
        }
        else
        {
            HelpInfoUnitDlg uiHelpInfoUnitForm = UIFormManager.Instance.GetUIForm<HelpInfoUnitDlg>(GetUIName(iKind), "UI Root (2D)", TsLoadRequest.LoadType.None);
            uiHelpInfoUnitForm.Initialize(iKind, eInfoType);
            uiHelpInfoUnitForm.Open();
        }
    }

    private string GetUIName(int iKind)
    {
        string _UIName = string.Empty;

        if(GameDef.IsGeneral(iKind) == true )
        {
            _UIName = "Help_General";
        }
        else
        {
            _UIName = "Help_Unit";
        }
        
        return _UIName;
    }


    public void AddHelpUnitQueue(int iKind)
    {
        m_HelpUnitKindQueue.Enqueue(iKind);
    }

    public void ShowUIQueue(BaseTable.NrUnitInfoType UnitInfoType)
    {
        // On an empty queue nothing opens, and each call shows only one kind, leaving the rest for
        // later calls.
        if( 0 < m_HelpUnitKindQueue.Count )
        {
            ShowUI(m_HelpUnitKindQueue.Dequeue(), UnitInfoType);
        }
    }
}
