/*
 * Shows a help dialog for one kind, filled from a help-info table row: a portrait sprite, a title,
 * an explanation, and then one of two panels. Kind 48 gets the market panel, whose general button
 * appears only while the territory has at least one general. Every other kind gets the standard
 * panel with two help images, their texts and a tip. BindUIControls and BindUIEvents wire the
 * widgets, and Initialize must run before Open because OpenSetting reads the stored row and kind.
 * The market and general buttons open another dialog and then close this one.
 */
using UnityEngine;
using ValtaNix;
public class HelpInfoUnitDlg : UIForm
{
	/// <summary>
	/// Pairs one help image with its explanation label; m_HelpInfo holds two of these, index 0 for
	/// the Help1 widgets and index 1 for Help2.
	/// </summary>
	private struct tHelpInfo
	{
		public UISprite Sprite_Main;

		public UILabel Label_Explain;
	}

	private const int HELP_INFO_CNT = 2;

	/// <summary>
	/// Stays null until Initialize looks up a row, and OpenSetting dereferences it without a check.
	/// </summary>
	private BaseTable.NrHelpInfo m_NrHelpInfo = null;

	/// <summary>
	/// Chooses the layout in OpenSetting: 48 shows the market panel, and any other value shows the
	/// standard help panel.
	/// </summary>
	private int m_iKind;

	private Transform m_Trans_Help;

	private UISprite m_Sprite_Port;

	private UILabel m_Label_Port_Explain;

	private UILabel m_Label_Port_Name;

	private UILabel m_Label_Port_Name_Bg;

	private UILabel m_Label_CashPackage;

	private UILabel m_Label_CashPackage2;

	private UILabel m_Label_CashPackage3;

	private tHelpInfo[] m_HelpInfo = new tHelpInfo[2];

	private UILabel m_Label_Tip;

	private Transform m_Trans_Help_Market;

	private UILabel m_Label_Help_Market_Explain;

	private UIButtonEx m_Button_Help_Market;

	private UIButtonEx m_Button_Help_General;

	private UIButton m_ButtonClose;

	public override void BindUIControls()
	{
		base.BindUIControls();
		m_Trans_Help = UIObject.transform.FindChild("Help");
		Transform parent = null;
		// Each pass builds names from i + 1, so i = 0 binds Help1, Label_help1,
		// Sprite_imageMiddleBg1 and helpimage1, and i = 1 binds the same names ending in 2.
		for (int i = 0; i < 2; i++)
		{
			parent = m_Trans_Help.FindChild($"Help{i + 1}");
			BindControl(m_Trans_Help, ref m_HelpInfo[i].Label_Explain, $"Label_help{i + 1}");
			parent = parent.FindChild($"Sprite_imageMiddleBg{i + 1}");
			BindControl(parent, ref m_HelpInfo[i].Sprite_Main, $"helpimage{i + 1}");
		}
		Transform parent2 = m_Trans_Help.FindChild("Tip");
		Transform parent3 = parent2.FindChild("Sprite_tipBg");
		BindControl(parent3, ref m_Label_Tip, "Label_tip");
		m_Trans_Help_Market = UIObject.transform.FindChild("Help_Market");
		parent = m_Trans_Help_Market.FindChild("Help1");
		BindControl(parent, ref m_Label_Help_Market_Explain, "Label_help1Text");
		parent = m_Trans_Help_Market.FindChild("Help2");
		BindControl(parent, ref m_Button_Help_Market, "Sprite_help2");
		BindControl(parent, ref m_Button_Help_General, "Sprite_help3");
		BindControl(UIObject.transform, ref m_ButtonClose, "Button_OK");
		Transform parent4 = UIObject.transform.FindChild("Port");
		BindControl(parent4, ref m_Sprite_Port, "Sprite_Port");
		BindControl(parent4, ref m_Label_Port_Explain, "Label_new");
		BindControl(parent4, ref m_Label_Port_Name, "Label_Unitname");
		// The background name label sits under the name label's transform, and OpenSetting gives
		// both the same title text.
		BindControl(m_Label_Port_Name.transform, ref m_Label_Port_Name_Bg, "Label_Unitname2");
		BindControl(parent4, ref m_Label_CashPackage, "Label_CashPackage");
		BindControl(m_Label_CashPackage.transform, ref m_Label_CashPackage2, "Label_CashPackage2");
		BindControl(m_Label_CashPackage.transform, ref m_Label_CashPackage3, "Label_CashPackage3");
		// Nothing later in this class toggles these two labels, so the name stays shown and the
		// cash package labels stay hidden.
		m_Label_Port_Name.gameObject.SetActive(value: true);
		m_Label_CashPackage.gameObject.SetActive(value: false);
	}

	public override void BindUIEvents()
	{
		base.BindUIEvents();
		BindEvent(m_ButtonClose, delegate
		{
			Close();
		});
		BindEvent(this.m_Button_Help_Market, OnClickMarketUIOpen);
		BindEvent(this.m_Button_Help_General, OnClickGeneralUIOpen);
	}

	public void Initialize(int iKind, BaseTable.NrUnitInfoType eType)
	{
		// The row is found by both kind and unit info type, while only the kind is kept for
		// choosing the layout.
		m_NrHelpInfo = NrTSingleton<BaseTable.TableHelpInfo>.Instance.Get(iKind, eType);
		SetKind(iKind);
	}

	public void SetKind(int iKind)
	{
		m_iKind = iKind;
	}

	public override void Open()
	{
		base.Open();
		OpenSetting();
	}

	private void OpenSetting()
	{
		// The atlas path is the help_info folder plus the row's atlas name, and the loaded atlas
		// is reused for the portrait and both help images.
		string name = $"artresources/ui/help_info/{this.m_NrHelpInfo.strAtlas_Name}";
		string empty = string.Empty;
		GameObject ui_atlas = TsLoaderManager.Instance.Load_Object(name);
		m_Sprite_Port.atlas = ui_atlas.GetComponent<UIAtlas>();
		m_Sprite_Port.spriteName = this.m_NrHelpInfo.strSprite_Port;
		string text = NTextManager.Instance.GetText("Interface", this.m_NrHelpInfo.iLang_Id_Title);
		this.m_Label_Port_Name.text = text;
		this.m_Label_Port_Name_Bg.text = text;
		empty = NTextManager.Instance.GetText("Interface", this.m_NrHelpInfo.iLang_Id_Explain);
		this.m_Label_Port_Explain.text = empty;
		// Both branches play the same sound and leave exactly one of the two panels active.
		if (this.m_iKind != 48)
		{
			this.m_HelpInfo[0].Sprite_Main.atlas = ui_atlas.GetComponent<UIAtlas>();
			this.m_HelpInfo[0].Sprite_Main.spriteName = this.m_NrHelpInfo.strSprite_HelpImage1;
			empty = NTextManager.Instance.GetText("Interface", this.m_NrHelpInfo.iLang_Id_Help1);
			this.m_HelpInfo[0].Label_Explain.text = empty;
			this.m_HelpInfo[1].Sprite_Main.atlas = ui_atlas.GetComponent<UIAtlas>();
			this.m_HelpInfo[1].Sprite_Main.spriteName = this.m_NrHelpInfo.strSprite_HelpImage2;
			empty = NTextManager.Instance.GetText("Interface", this.m_NrHelpInfo.iLang_Id_Help2);
			this.m_HelpInfo[1].Label_Explain.text = empty;
			empty = NTextManager.Instance.GetText("Interface", this.m_NrHelpInfo.iLang_Id_Tip);
			this.m_Label_Tip.text = empty;
			AudioManager.Instance.PlayUI(this.UIObject, "UI_SFX_SOLDIER_ACQUIRE", AudioManager.ePlayType.NONE);
			this.m_Trans_Help.gameObject.SetActive(value: true);
			this.m_Trans_Help_Market.gameObject.SetActive(value: false);
		}
		else
		{
			empty = NTextManager.Instance.GetText("Interface", this.m_NrHelpInfo.iLang_Id_Help1);
			this.m_Label_Help_Market_Explain.text = empty;
			bool active = false;
			// The general button shows only for a count of 1 or more, so a territory with 0
			// generals hides it.
			if (NrTSingleton<CTerritory>.Instance.GetGeneralCount() >= 1)
			{
				active = true;
			}
			this.m_Button_Help_General.gameObject.SetActive(active);
			AudioManager.Instance.PlayUI(this.UIObject, "UI_SFX_SOLDIER_ACQUIRE", AudioManager.ePlayType.NONE);
			this.m_Trans_Help.gameObject.SetActive(value: false);
			this.m_Trans_Help_Market.gameObject.SetActive(value: true);
		}
	}

	private void OnClickMarketUIOpen()
	{
		// The building is selected only if it exists, but the market dialog opens either way.
		CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(48);
		if (building != null)
		{
			building.buildingObj.Select(true);
		}
		MarketDlg uIForm = UIFormManager.Instance.GetUIForm<MarketDlg>(MarketDlg.PREFNAME);
		uIForm.Open();
		Close();
	}

	private void OnClickGeneralUIOpen()
	{
		UIFormManager.Instance.OpenUIForm<GeneralInfoDlg>("GeneralInfo_New4");
		// The selected building is released before this dialog closes.
		NrTSingleton<CTerritory>.Instance.ReleaseSelectedBuilding();
		Close();
	}
}
