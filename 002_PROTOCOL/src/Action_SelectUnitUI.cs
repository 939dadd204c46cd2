/*
 * Switches on the toggle named CheckBoxName inside the attack dialog's panel when Init runs, and
 * ignores a missing toggle. optionCanBeNone is raised only around the assignment and is always
 * left false afterwards, whatever it was before. Execute and IsNext both return false.
 */
using UnityEngine;
using Simulator;

public class Action_SelectUnitUI : EventTriggerSystem.Action
{
    public string CheckBoxName = string.Empty;

    public override void Init()
    {
		AttackMainDlg AttackMainD = UIFormManager.Instance.GetUIForm<AttackMainDlg>("AttackMain_New5", "UI Root (2D)", TsLoadRequest.LoadType.None);
		UIPanel uiPanel = AttackMainD.UIObject.GetComponent<UIPanel>();

        UIToggle toggle = UITool.GetControl<UIToggle>(uiPanel, CheckBoxName);

        if (toggle != null)
        {
            toggle.optionCanBeNone = true;
            toggle.value = true;
            toggle.optionCanBeNone = false;
        }
    }

    public override bool Execute()
    {
        return false;
    }

    public override bool IsNext()
    {
        return false;
    }

    public override string GetComment()
    {
        return string.Format("{0}패널을 선택한다", CheckBoxName);
    }
}
