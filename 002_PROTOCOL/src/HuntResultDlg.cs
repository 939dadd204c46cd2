/*
 * Shows the outcome of a hunt: success or failure, the reward items in a grid, and one randomly
 * picked item that the rewards now make craftable. reward_list is the shared state. Callers fill
 * it through reward_list_clear and add_reward_item, and Open, update_reward and
 * update_make_possible_items all read it. update_reward grows and fills the grid and then
 * refreshes the craftable-item panel. Both buttons close this dialog together with HunterDlg, and
 * one of them also selects building 48 and opens MarketDlg.
 */
using System.Collections.Generic;
using UnityEngine;
using ValtaNix;
using BaseTable;
public class HuntResultDlg : UIForm
{
	public static string PrefabName = "HuntResult3";
	/// <summary>
	/// Maps an item kind to its count. Adding a kind that is already present replaces its count
	/// rather than summing it.
	/// </summary>
	private Dictionary<int, int> reward_list = new Dictionary<int, int>();
	private GameObject gameobj_success;
	private GameObject gameobj_sprite_glow;
	private GameObject gameobj_fail;
	private GameObject gameobj_label_noreward;
	private GameObject gameobj_label_reward;
	private GameObject gameobj_sprite_reward_glow;
	private UIGrid grid_reward;
	private GameObject gameobj_make_possible_item;
	private GameObject gameobj_label_nochange;
	private UISprite sprite_make_item;
	private UILabel label_make_item_level;
	private UILabel label_make_item_name;

	#region BINDING <override>
	/// <summary>
	/// The two buttons are bound and given their events here as locals, which is why BindUIEvents
	/// is empty.
	/// </summary>
	public override void BindUIControls()
	{
		var _win = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
		gameobj_success = NkUtil.GetChildNoRecursive(_win, "Label_Success").gameObject;	
		gameobj_sprite_glow = NkUtil.GetChildNoRecursive(_win, "Sprite_Glow").gameObject;	
		gameobj_fail = NkUtil.GetChildNoRecursive(_win, "Label_Fail").gameObject;

		var _reward = NkUtil.GetChildNoRecursive(UIObject.transform, "Reward");
		gameobj_sprite_reward_glow = NkUtil.GetChildNoRecursive(_reward, "Sprite_RewardGlow").gameObject;
		gameobj_label_noreward = NkUtil.GetChildNoRecursive(_reward, "Label_NoReward").gameObject;
		gameobj_label_reward = NkUtil.GetChildNoRecursive(_reward, "Label_RewardItem").gameObject;
		BindControl(UIObject.transform, ref grid_reward, "RewardGrid");

		var _make_possible = NkUtil.GetChildNoRecursive(UIObject.transform, "MakePossible");
		gameobj_label_nochange = NkUtil.GetChildNoRecursive(_make_possible, "Label_NoChange").gameObject;
		// The item panel is looked up under the root, not under MakePossible, and its sprite,
		// labels and market button are found beneath it.
		gameobj_make_possible_item = NkUtil.GetChildNoRecursive(UIObject.transform, "MakePossibleItem").gameObject;
		BindControl(gameobj_make_possible_item.transform, ref sprite_make_item, "Sprite_Body");
		BindControl(gameobj_make_possible_item.transform, ref label_make_item_level, "Label_Level");
		BindControl(gameobj_make_possible_item.transform, ref label_make_item_name, "Label_Guide");

		UIButtonEx btnex_gotomarket = null;
		BindControl(gameobj_make_possible_item.transform, ref btnex_gotomarket, "Button_GotoMarket");
		BindEvent(btnex_gotomarket, onclick_goto_market);

		UIButtonEx btnex_ok = null;
		BindControl(UIObject.transform, ref btnex_ok, "Button_Ok");
		BindEvent(btnex_ok, onclick_ok);
	}

	public override void BindUIEvents()
	{
	}
	#endregion

	#region OVERRIDE
	public override void Init()
	{
	}
    #endregion

    /// <summary>
    /// A loss always shows the fail label and the no-reward label. A win shows the grid and glow,
    /// but the check below swaps the grid for the no-reward label when the list is empty.
    /// </summary>
    public void Open(bool iswin)
    {
        base.Open();
		grid_reward.gameObject.SetActive(iswin);
		gameobj_label_noreward.SetActive(!iswin);
		gameobj_success.SetActive(iswin);
		gameobj_sprite_glow.SetActive(iswin);
		gameobj_fail.SetActive(!iswin);
		AudioManager.Instance.PlayUI(UIObject, iswin ? "etc/ui_sfx_hunt_win" : "etc/ui_sfx_hunt_lose", AudioManager.ePlayType.FORCE);

		if (iswin && reward_list.Count <= 0)
		{
			grid_reward.gameObject.SetActive(false);
			gameobj_label_noreward.SetActive(true);
		}
	}

	public void reward_list_clear()
	{
		reward_list.Clear();
	}

	/// <summary>
	/// For example, adding kind 5 with count 3 and then kind 5 with count 2 leaves a count of 2.
	/// </summary>
	public void add_reward_item(int _kind, int _count)
	{
		if (reward_list.ContainsKey(_kind))
			reward_list[_kind] = _count;
		else
			reward_list.Add(_kind, _count);
	}

	public void update_reward()
	{
		var _current_childcnt = grid_reward.transform.childCount;
		// Existing grid children are reused and new ones are only added. With 1 child and 3
		// rewards, 2 are added; with 3 children and 2 rewards, none are added.
		for (var i = _current_childcnt; i < reward_list.Count; ++i)
		{
			// The prefab is loaded without being instantiated, and NGUITools.AddChild creates the
			// copy under the grid.
			Object clone_obj = Load_Non_Instantiate("Interface/HuntReward", "UI Root (2D)");
			GameObject item = clone_obj as GameObject;
			NGUITools.AddChild(grid_reward.gameObject, item);
		}

		var _reward_count = reward_list.Count;
		gameobj_label_reward.SetActive(_reward_count > 0);
		gameobj_sprite_reward_glow.SetActive(_reward_count > 0);
		gameobj_label_noreward.SetActive(_reward_count <= 0);
		grid_reward.gameObject.SetActive(_reward_count > 0);

		int _i = 0;
		foreach (var _item in reward_list)
		{
			// Children are filled in dictionary enumeration order, and their item rows come from
			// the item table by kind.
			var _go = grid_reward.transform.GetChild(_i);
			if (_go == null)
				continue;

			_go.gameObject.SetActive(true);

			var _kind = _item.Key;	
			var _count = _item.Value;	
			var _infotable = NrTSingleton<TableItem>.Instance.Get(_kind);
			
			UILabel Label_RewardNum = null;
			BindControl(_go, ref Label_RewardNum, "Label_RewardNum");
			Label_RewardNum.text = _count.ToString();

			UISprite Sprite_RewardImage = null;
			BindControl(_go, ref Sprite_RewardImage, "Sprite_Body");
			Sprite_RewardImage.spriteName = _infotable.ITEM_IMAGE;
			++_i;
		}

		// Surplus children from earlier, larger results are hidden instead of destroyed. With 3
		// children and 2 rewards, child 2 is hidden.
		for (var j = _reward_count; j < grid_reward.transform.childCount; j++)
		{
			var _go = grid_reward.transform.GetChild(j);
			_go.gameObject.SetActive(false);
		}

		// The grid is laid out again after children were added or toggled.
		grid_reward.Reposition();
	
		update_make_possible_items();
	}
	
	/// <summary>
	/// While building 48 exists and is EXTENDING, the no-change label is shown instead. Otherwise
	/// it collects recipes that use a reward kind in any of the first three recipe_kind slots and
	/// that CanMakeItem accepts for a quantity of 1.
	/// </summary>
	private void update_make_possible_items()
	{
		var _building = NrTSingleton<CTerritory>.Instance.GetBuilding(48);
		if (_building != null && _building.status == CTerritoryBuilding.Status.EXTENDING)
		{
			gameobj_make_possible_item.SetActive(false);
			gameobj_label_nochange.SetActive(true);
			return ;
		}

		var _recipe_list = new List<ItemRecipe>();

		foreach (var _item in reward_list)
		{
			var _table_list = NrTSingleton<ItemMake>.Instance.market_order_sheet;
			for(var i=0; i<_table_list.Count; ++i)
			{
				var _recipe = _table_list[i];
				// A recipe is added once per matching reward and slot, so one that matches more
				// often is more likely to be picked below.
				for (var j = 0; j < 3; ++j)
					if (_item.Key == _recipe.recipe_kind[j])
					{
						bool kind_check;
						bool material_check;
						bool token_check;
						if (NrTSingleton<ItemMake>.Instance.CanMakeItem(_recipe.item_kind, _recipe.item_level, 1, out kind_check, out material_check, out token_check) == true)
							_recipe_list.Add(_recipe);
					}
			}
		}

		gameobj_make_possible_item.SetActive(_recipe_list.Count > 0);
		gameobj_label_nochange.SetActive(_recipe_list.Count <= 0);

		if (_recipe_list.Count <= 0) return ;

		// Random.Range with int arguments excludes the maximum, so the index runs from 0 to Count
		// - 1.
		var _idx = Random.Range(0, _recipe_list.Count);

		var _infotable = NrTSingleton<TableItem>.Instance.Get(_recipe_list[_idx].item_kind, _recipe_list[_idx].item_level);
		// If the item row is missing, the method returns before the sprite and labels are updated.
		if (_infotable == null)	return ;

		sprite_make_item.spriteName = _infotable.ITEM_IMAGE;
		label_make_item_level.text = string.Format("Lv.{0}", _infotable.ITEM_LV);
		// The level text is always set, but it is shown only when SHOW_ITEM_LV is above 0.
		label_make_item_level.gameObject.SetActive(_infotable.SHOW_ITEM_LV > 0);
		label_make_item_name.text = _infotable.ITEM_NAME;
	}

    public void onclick_ok()
    {
        Close();
        // Both this dialog and the HunterDlg behind it are closed.
        var _huntUI = UIFormManager.Instance.GetUIForm<HunterDlg>(HunterDlg.PrefabName);
        _huntUI.Close();
    }

    public void onclick_goto_market()
    {
        var _building = NrTSingleton<CTerritory>.Instance.GetBuilding(48);
        // Nothing happens without building 48. Otherwise both dialogs close, the building is
        // selected and the market dialog opens.
        if (_building == null) return ;

        var _huntUI = UIFormManager.Instance.GetUIForm<HunterDlg>(HunterDlg.PrefabName);
        _huntUI.Close();

        Close();

		_building.buildingObj.Select(true);
		var _marketUI = UIFormManager.Instance.GetUIForm<MarketDlg>(MarketDlg.PREFNAME);
		_marketUI.Open();
	}
}
