/*
 * Shows one selected unit's sprite and a population-use label, both found by name under the form
 * root; the lifecycle overrides do nothing, and callers set the sprite, text and label visibility
 * directly.
 */
using UnityEngine;

public class SelectedUnitDlg : UIForm
{
	UISprite Sprite_SelectedUnit;
	UILabel Label_UsePopulationNum;

	public override void BindUIControls ()
	{
		BindControl(UIObject.transform, ref Sprite_SelectedUnit,  "Sprite_SelectedUnit");
		BindControl(UIObject.transform, ref Label_UsePopulationNum,  "Label_UsePopulationNum");
	}

	public override void BindUIEvents ()
	{
	}

	public override void Init ()
	{
	}

	public override void SetControl ()
	{
	}

	public override void Update ()
	{
	}

	public UIPanel GetPanel()
	{
		return UIObject.GetComponent<UIPanel>();
	}

	public void SetSprite(string code)
	{
		// Example: code "A1" selects sprite "Pot_A1_attackMain".
		Sprite_SelectedUnit.spriteName = string.Format("Pot_{0}_attackMain",code);
	}

	public void SetUsePopulationNum(string strNum)
	{
		Label_UsePopulationNum.text = strNum;
	}

	public void SetUsePopulationNum(bool bActive)
	{
		Label_UsePopulationNum.gameObject.SetActive(bActive);
	}
}
