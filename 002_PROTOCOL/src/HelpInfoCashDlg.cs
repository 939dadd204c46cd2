/*
 * Shows a cash-item help panel: Initialize picks a row from the help table by kind, and Open fills
 * the panel from that row, so Initialize must come first. The row's atlas name selects one atlas
 * loaded from the help_info folder, shared by the portrait and both help images. Its text IDs
 * supply the title, explanation, two help texts and the tip. The title also feeds the cash-package
 * labels, split across two lines.
 */
using UnityEngine;

public class HelpInfoCashDlg : UIForm
{
	//---------------------------------------------------
	private struct tHelpInfo
	{
		public UISprite	Sprite_Main;
		public UILabel	Label_Explain;
	}

	//---------------------------------------------------
	private const int						HELP_INFO_CNT   = 2;
	private NrHelpInfoCash					m_NrHelpInfo	= null;
	private int								m_iKind			= 0;

	private UISprite						m_Sprite_Port	= null;
	private UILabel							m_Label_Port_Explain	= null;
	private UILabel							m_Label_Port_Name	= null;
	private UILabel							m_Label_Port_Name_Bg = null;
	private UILabel							m_Label_CashPackage	= null;
	private UILabel							m_Label_CashPackage2 = null;
	private UILabel							m_Label_CashPackage3 = null;

	/// <summary>
	/// One entry per help block; OpenSetting fills exactly indexes 0 and 1, matching HELP_INFO_CNT.
	/// </summary>
	private HelpInfoCashDlg.tHelpInfo[]	m_HelpInfo		= new HelpInfoCashDlg.tHelpInfo[HELP_INFO_CNT];
	private UILabel							m_Label_Tip		= null;

	private UIButton						m_ButtonClose	= null;

	//---------------------------------------------------
	public override void BindUIControls()
	{
		base.BindUIControls();

		int i;

		Transform Help = UIObject.transform.FindChild("Help");
		Transform trans = null;

		for (i = 0; i < HELP_INFO_CNT; i++)
		{
			// Help{n} is only used to reach the image; the explain label is found directly under
			// Help.
			trans = Help.FindChild(string.Format("Help{0}", i + 1));
			BindControl(Help, ref m_HelpInfo[i].Label_Explain, string.Format("Label_help{0}", i + 1), 0);

			trans = trans.FindChild(string.Format("Sprite_imageMiddleBg{0}", i + 1));
			BindControl(trans, ref m_HelpInfo[i].Sprite_Main, string.Format("helpimage{0}", i + 1), 0);
		}

		Transform Tip = Help.FindChild("Tip");
		Transform Tibgg = Tip.FindChild("Sprite_tipBg");
		BindControl(Tibgg, ref m_Label_Tip, "Label_tip", 0);

		BindControl(UIObject.transform, ref m_ButtonClose, "Button_OK", 0);

		Transform Port = UIObject.transform.FindChild("Port");
		BindControl(Port, ref m_Sprite_Port, "Sprite_Port", 0);
		BindControl(Port, ref m_Label_Port_Explain, "Label_new", 0);
		BindControl(Port, ref m_Label_Port_Name, "Label_Unitname", 0);
		// The name background label and the two package sub-labels are children of their main
		// labels, so those main labels must be bound first.
		BindControl(m_Label_Port_Name.transform, ref m_Label_Port_Name_Bg, "Label_Unitname2", 0);

		BindControl(Port, ref m_Label_CashPackage, "Label_CashPackage", 0);
		BindControl(m_Label_CashPackage.transform, ref m_Label_CashPackage2, "Label_CashPackage2", 0);
		BindControl(m_Label_CashPackage.transform, ref m_Label_CashPackage3, "Label_CashPackage3", 0);

		// The plain name label is hidden and the package label shown, so the title appears through
		// the package labels.
		m_Label_Port_Name.gameObject.SetActive(false);
		m_Label_CashPackage.gameObject.SetActive(true);
	}

	public override void BindUIEvents()
	{
		base.BindUIEvents();

		BindEvent(m_ButtonClose, Close);
	}

	//---------------------------------------------------
	public void Initialize(int iKind)
	{
		m_NrHelpInfo = NrTSingleton<TableHelpInfoCash>.Instance.Get(iKind);
	}

	public override void Open()
	{
		base.Open();

		OpenSetting();
	}

	//---------------------------------------------------
	private void OpenSetting()
	{
		string strPath = string.Format("artresources/ui/help_info/{0}", m_NrHelpInfo.AtlasName);
		string str		 = string.Empty;

		GameObject goAtlasInfo = TsLoaderManager.Instance.Load_Object(strPath,
																	  TsLoadRequest.LoadType.None);
		m_Sprite_Port.atlas		= goAtlasInfo.GetComponent<UIAtlas>();
		m_Sprite_Port.spriteName	= m_NrHelpInfo.SpritePort;

		// Title
		string temp = ValtaNix.NTextManager.Instance.GetText("Interface", m_NrHelpInfo.LangIdTitle);
		m_Label_Port_Name.text		= temp;
		m_Label_Port_Name_Bg.text	= temp;

		m_Label_CashPackage.text = temp;
		// The literal sequence of an opening brace, CR LF and a closing brace becomes a comma,
		// then the text is split on commas: a title like A, break, B fills the two labels with A
		// and B, and a title without a break fills only the first. Three or more parts match
		// neither branch and leave both sub-labels unchanged.
		string[] strName = temp.Replace("{\r\n}", ",").Split(',');

		if (strName.Length == 2)
		{
			m_Label_CashPackage2.text = strName[0];
			m_Label_CashPackage3.text = strName[1];
		}
		else if (strName.Length == 1)
		{
			m_Label_CashPackage2.text = strName[0];
			m_Label_CashPackage3.text = string.Empty;
		}

		// Explain
		str							= ValtaNix.NTextManager.Instance.GetText("Interface", m_NrHelpInfo.LangIdExplain);
		m_Label_Port_Explain.text	= str;

		// Image1
		m_HelpInfo[0].Sprite_Main.atlas		= goAtlasInfo.GetComponent<UIAtlas>();
		m_HelpInfo[0].Sprite_Main.spriteName = m_NrHelpInfo.SpriteHelpImage1;

		// Help1
		str								= ValtaNix.NTextManager.Instance.GetText("Interface", m_NrHelpInfo.LangIdHelp1);
		m_HelpInfo[0].Label_Explain.text	= str;

		// Image2
		m_HelpInfo[1].Sprite_Main.atlas		= goAtlasInfo.GetComponent<UIAtlas>();
		m_HelpInfo[1].Sprite_Main.spriteName = m_NrHelpInfo.SpriteHelpImage2;

		// Help2
		str								= ValtaNix.NTextManager.Instance.GetText("Interface", m_NrHelpInfo.LangIdHelp2);
		m_HelpInfo[1].Label_Explain.text	= str;

		// Tip
		str						= ValtaNix.NTextManager.Instance.GetText("Interface", m_NrHelpInfo.LangIdTip);
		m_Label_Tip.text		= str;

		// Plays the acquire sound each time the panel opens.
		AudioManager.Instance.PlayUI(UIObject, "UI_SFX_SOLDIER_ACQUIRE", AudioManager.ePlayType.NONE);
	}
}
