/*
 * Item detail popup: BindUIControls ties the close and OK buttons to Close and binds the icon,
 * level, name and tip controls, and Open fills them from the given item, doing nothing when it is
 * null.
 */
using UnityEngine;

///< 아이템 모아 보기 팝업
public class ItemMoreInfo : UIForm
{
	UISprite	sprite_item;
	UILabel		label_level;
	UILabel		label_name;
	UILabel		label_tip;
	UIGrid		grid_make_possible;


	BaseTable.NrItemInfo	select_item;


	public static string	PREFNAME = "Item_MoreInfo";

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
		// A null item returns before base.Open, so the window is not opened and the previous
		// contents stay.
		if(select_item == null)
			return;

		base.Open();

		sprite_item.spriteName = select_item.ITEM_IMAGE;
		label_level.text = string.Format("Lv.{0}", select_item.ITEM_LV);
		// The level text is always written but shown only when SHOW_ITEM_LV is positive.
		label_level.gameObject.SetActive(select_item.SHOW_ITEM_LV > 0);
		label_tip.text = select_item.EXPLAIN;
		label_name.text = select_item.ITEM_NAME;
	}
}
