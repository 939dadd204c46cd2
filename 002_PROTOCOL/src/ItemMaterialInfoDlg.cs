/*
 * Popup for a material item: BindUIControls ties the close and OK buttons to Close and binds the
 * icon, level, name and tip controls plus a scroll view and grid. Open shows the chosen item, then
 * lists every item whose recipe uses it, reusing grid children and instantiating the
 * MakePossibleItem prefab only when the grid has too few. A null item makes Open return before the
 * window opens.
 */
using UnityEngine;

///< 재료 아이템 MoreInfo 팝업
public class ItemMaterialInfoDlg : UIForm
{
	UISprite	sprite_item;
	UILabel		label_level;
	UILabel		label_name;
	UILabel		label_tip;
	UIScrollView	scroll_make_possible;
	UIGrid			grid_make_possible;

	BaseTable.NrItemInfo	select_item;


	public static string	PREFNAME = "Item_Material_MoreInfo";

	public override void BindUIControls()
	{
		Transform trf_win = NkUtil.GetChildNoRecursive(this.UIObject.transform, "Win");
		UIButtonEx btn_close = null;
		this.BindControl(trf_win, ref btn_close, "CloseButton", 0);
		BindEvent(btn_close, this.Close);

		Transform trf_moreinfo = NkUtil.GetChildNoRecursive(this.UIObject.transform, "MoreInfoItem");
		this.BindControl(trf_moreinfo, ref sprite_item, "Sprite_Item", 0);
		this.BindControl(trf_moreinfo, ref label_level, "Label_Level", 0);
		this.BindControl(trf_moreinfo, ref label_name, "Label_itemName", 0);
		this.BindControl(trf_moreinfo, ref label_tip, "Label_itemtip", 0);

		// 만들 수 있는 아이템들
		this.BindControl(this.UIObject.transform, ref scroll_make_possible, "DranPanel", 0);
		this.BindControl(this.UIObject.transform, ref grid_make_possible, "MakePossibleGrid", 0);

		// 확인 버튼
		UIButtonEx btn_ok = null;
		this.BindControl(this.UIObject.transform, ref btn_ok, "btn_ok", 0);
		BindEvent(btn_ok, this.Close);
	}


	public override void Init()
	{

	}

	///< 창 열기
	public void Open(BaseTable.NrItemInfo _item)
	{
		select_item = _item;
		if(select_item == null)
			return;

		base.Open();

		sprite_item.spriteName = select_item.ITEM_IMAGE;
		label_level.text = string.Format("Lv.{0}", select_item.ITEM_LV);
		// The level text is always written but shown only when SHOW_ITEM_LV is positive.
		label_level.gameObject.SetActive(select_item.SHOW_ITEM_LV > 0);
		label_tip.text = select_item.EXPLAIN;
		label_name.text = select_item.ITEM_NAME;

		update_make_possible_items();
	}

	// 만들 수 있는 아이템들 셋팅
	void update_make_possible_items()
	{
		// The child count is read before adding, so only the shortfall is instantiated: with 2
		// children and 5 recipe users, 3 copies are added.
		int		nChildCount = grid_make_possible.transform.childCount;

		// 레시피 찾기
		var list_make_item = NrTSingleton<BaseTable.TableItem>
			.Instance.GetItemsbyRecipe(select_item.ITEM_KIND);

		// 필요한 갯수만큼 리소스 채우기
		for(int i_child = nChildCount; i_child < list_make_item.Count; i_child++)
		{
			// Loads the prefab asset without instantiating it; NGUITools.AddChild makes the copy
			// under the grid.
			UnityEngine.Object	goCopyPref = Load_Non_Instantiate("Interface/MakePossibleItem",
				"UI Root (2D)", TsLoadRequest.LoadType.None);

			GameObject	PrefClone = goCopyPref as GameObject;

			NGUITools.AddChild(this.grid_make_possible.gameObject, PrefClone);
		}

		// 그리드 찾아서 돌자
		for(int i=0; i<list_make_item.Count; i++)
		{
			// 오브젝트 찾기
			Transform	trf_make_pos_item = grid_make_possible.transform.GetChild(i);

			if(trf_make_pos_item == null)
				continue;

			trf_make_pos_item.gameObject.SetActive(true);

			BaseTable.NrItemInfo	recipe_item = list_make_item[i];

			// Re-reads the table entry for the recipe user's kind and level before filling its
			// row.
			BaseTable.NrItemInfo	item = NrTSingleton<BaseTable.TableItem>
				.Instance.Get(recipe_item.ITEM_KIND, recipe_item.ITEM_LV);

			UISprite Sprite_Body = null;
			this.BindControl(trf_make_pos_item, ref Sprite_Body, "Sprite_Body", 0);

			Sprite_Body.spriteName = item.ITEM_IMAGE;	// 이미지 설정

			// A row with no atlas gets the item icon atlas, loaded for that row; if the load or
			// the component lookup fails, the sprite keeps no atlas.
			if(Sprite_Body.atlas == null)
			{
				// 아틀라스 설정
				GameObject atlasPrefab = TsLoaderManager.Instance.Load_Object("ArtResources/UI/Atlas/IconItemAtlas", TsLoadRequest.LoadType.None);
				if (null != atlasPrefab)
				{
					UIAtlas atlas = atlasPrefab.GetComponent<UIAtlas>();
					if(atlas != null)
						Sprite_Body.atlas = atlas;
				}
			}

			UILabel	label_lv = null;
			this.BindControl(trf_make_pos_item, ref label_lv, "Label_Level", 0);
			label_lv.text = string.Format("Lv.{0}", item.ITEM_LV);
			// As in the header, the row's level shows only when SHOW_ITEM_LV is positive.
			label_lv.gameObject.SetActive(item.SHOW_ITEM_LV > 0);
		}

		// 유효하지 않는 항목 감추기
		for(int i= list_make_item.Count; i<this.grid_make_possible.transform.childCount; i++)
		{
			// Children beyond the list are hidden rather than destroyed, so the grid only grows; a
			// later open with 1 recipe user hides children 1 onward.
			Transform	trf_make_pos_item = grid_make_possible.transform.GetChild(i);
			trf_make_pos_item.gameObject.SetActive(false);
		}

		// The scroll view returns to its start and the grid is laid out again after rows change.
		this.scroll_make_possible.ResetPosition();
		this.grid_make_possible.Reposition();
	}

}
