/*
 * Opens a help view listing the gold reward and reward level of each of the five grades, SS, S, A,
 * B and C, for the current ConquestWorker step. BindUIControls fills the two label arrays in grade
 * order, and Open writes one TableConquestInfo row per grade into them.
 */
using UnityEngine;

public class ConquestInfoDlg : UIForm
{
	public static string	UI_PREFAB_NAME	= "conquestinfo";

	public override void BindUIControls()
	{
		UIButton	close = null;
		BindControl(UIObject.transform, ref close, "Button_Close");
		BindEvent(close, this.Close);

		// The array index follows checkbox order, 0 for SS through 4 for C, which Open relies on
		// when it writes grade i + 1 into slot i.
		Transform	trans = NkUtil.GetChild(UIObject.transform, "Checkbox_SS");
		BindControl(trans, ref labels_rice[0], "Label_Rice");
		BindControl(trans, ref labels_level[0], "Label_Level");
		trans = NkUtil.GetChild(UIObject.transform, "Checkbox_S");
		BindControl(trans, ref labels_rice[1], "Label_Rice");
		BindControl(trans, ref labels_level[1], "Label_Level");
		trans = NkUtil.GetChild(UIObject.transform, "Checkbox_A");
		BindControl(trans, ref labels_rice[2], "Label_Rice");
		BindControl(trans, ref labels_level[2], "Label_Level");
		trans = NkUtil.GetChild(UIObject.transform, "Checkbox_B");
		BindControl(trans, ref labels_rice[3], "Label_Rice");
		BindControl(trans, ref labels_level[3], "Label_Level");
		trans = NkUtil.GetChild(UIObject.transform, "Checkbox_C");
		BindControl(trans, ref labels_rice[4], "Label_Rice");
		BindControl(trans, ref labels_level[4], "Label_Level");
	}

	public override void Open()
	{
		base.Open();

		for (int i = 0; i < 5; ++i)
		{
			// Grades are 1-based, hence i + 1 (as a grade: Get with an int takes a destroy percent);
			// a grade missing from the table for this step would leave info null.
			NrConquestInfo	info = NrTSingleton<TableConquestInfo>.Instance.Get(NrTSingleton<ConquestWorker>.Instance.step, (long)(i + 1));
			// Gold is shown with thousands grouping, so 12000 reads 12,000; the level reads as Lv.
			// followed by the number.
			labels_rice[i].text =		string.Format("{0:N0}", info.GOLD_REWARD);
			labels_level[i].text =	string.Format("Lv.{0}", info.REWARD_GENERAL_LV);
		}
	}

	public override void Update()
	{
		base.Update();
	}

	/// <summary>
	/// Five entries each, one per grade; the entries stay null until BindUIControls runs.
	/// </summary>
	UILabel[]	labels_rice = new UILabel[5];
	UILabel[]	labels_level = new UILabel[5];
}
