/*
 * A confirmation dialog for buying a general. SetControl binds the Yes, No and Close buttons, the
 * name and explanation labels and a portrait sprite. It wires the buttons by handler name to
 * MonoBehaviours on two scene objects: "UIEventBuildSelect" for Yes, and "UIEventCommon" for No
 * and Close. SetMessage stores the unit kind in the Yes button's data field, fills both texts and
 * picks the portrait from the unit table's SIEGE entry.
 */
using UnityEngine;
using ValtaNix;
using BaseTable;


public class GeneralBuyNotifyDlg : UIForm
{
	const string UI_NAME = "GeneralBuyNotify_New";
	UIButtonEx _buttonYes;
	UIButtonEx _buttonNo;
	UILabel _labelName;
	UILabel _labeExplain;	
	UIButtonEx _buttonClose;
	UISprite _spriteFace;
	
	public GeneralBuyNotifyDlg()
	{
	}

	public override void BindUIControls()
	{
	}

	public override void BindUIEvents()
	{
	}

	public override void Init()
	{
	}

	public override void SetControl()
	{
		this.BindControl( this.UIObject.transform, ref _buttonYes, "Button_Yes" );	
		this.BindControl( this.UIObject.transform, ref _buttonNo, "Button_No" );	
		this.BindControl( this.UIObject.transform, ref _labelName, "Label_GeneralName" );
		this.BindControl( this.UIObject.transform, ref _labeExplain, "Label_GeneralExplain" );		
		this.BindControl( this.UIObject.transform, ref _spriteFace, "Sprite_PortUnit" );	

		Transform _internalWindow = NkUtil.GetChildNoRecursive( this.UIObject.transform, "Win" );		
		this.BindControl( _internalWindow, ref _buttonClose, "CloseButton" );	
		
		// Yes goes to a different event object than No and Close. Both objects must be active when
		// SetControl runs, because the Find results are used without a null check.
		GameObject _eventGoYes = GameObject.Find("UIEventBuildSelect");		
		MonoBehaviour _eventMonoYes = _eventGoYes.GetComponent<MonoBehaviour>();
		_buttonYes.onClick.Add( new EventDelegate(_eventMonoYes, "OnClickGeneralBuyOK") );


		GameObject _eventGoClose = GameObject.Find("UIEventCommon");		
		MonoBehaviour _eventMonoClose = _eventGoClose.GetComponent<MonoBehaviour>();
		_buttonNo.onClick.Add( new EventDelegate(_eventMonoClose, "OnClickNo") );
		_buttonClose.onClick.Add( new EventDelegate(_eventMonoClose, "OnClickClose") );

	}

	public override void Update()
	{
	}

	public override void Open()
	{
		base.Open();
	}

	public override void Close()
	{		
		base.Close();
	}

	public override void Show()
	{
		base.Show();
	}

	public override void Hide()
	{
		base.Hide();
	}
	

	public void SetMessage(int kind, string contents1, string contents2 )
	{
		// The kind and the texts are set before the table lookup, so they are kept even when no
		// table entry is found.
		_buttonYes.data = kind;
		_labelName.text = contents1;
		_labeExplain.text = contents2;

		NrUnitInfo table = NrTSingleton<TableUnitInfo>.Instance.Get(kind, NrUnitInfoType.SIEGE);
		// If the kind has no SIEGE entry, the portrait keeps whatever sprite it already showed.
		if(null == table) return;

		// The sprite name comes from the table code, e.g. a Code of 12 gives "Pot_12_attackMain".
		string spriteName = string.Format("Pot_{0}_attackMain", table.Code);
		_spriteFace.spriteName = spriteName;
	}
}
