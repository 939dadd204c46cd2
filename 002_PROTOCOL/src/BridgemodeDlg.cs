/*
 * Shows a slideshow dialog whose images and texts come from the TablePvpComingSoon entry for
 * BridgemodeManager's current dialog type. BindUIControls sizes four parallel arrays from that
 * entry's texture count, so it has to run before Init fills them. Init resets state, shows the
 * text, contents and OK button, and loads every atlas, sprite name and text key. Update advances
 * to the next slide every TEXTURE_TICK seconds and wraps around, while Open shows the current
 * slide. Closing saves BridgemodeManager's player prefs and deletes the dialog; the Go button
 * saves them too.
 */
using UnityEngine;
using Teldetec.Framework.Stage;

public class BridgemodeDlg : UIForm
{
	/// <summary>
	/// Seconds each slide stays on screen.
	/// </summary>
	private const float			TEXTURE_TICK = 5f;

	private UIButtonEx			m_ButtonOK;
	private UIButtonEx			m_BUttonGO;
	private UIButtonEx			m_ButtinClose;

	private Transform m_Trans_Contents;
	private UISprite  m_MainSprite;
	/// <summary>
	/// These four arrays share one index per slide, and each has m_iTextureMaxCnt entries.
	/// </summary>
	private UIAtlas[] m_TempAtlas;
	private string[]  m_strSpriteName;


	private Transform m_Trans_Text;
	private UILabel m_MainText;	
	private string[] m_strTextType;
	private int[] m_iTextKey;

	private int m_iCurrentTextureCnt;
	private int m_iMaxTextureCnt;
	private float m_fTime;

	public override void BindUIControls()
	{
		// The table is looked up again for each array, using the same dialog-type key every time.
		m_TempAtlas = new UIAtlas[NrTSingleton<TablePvpComingSoon>.Instance.Get((int)BridgemodeManager.Instance.GetDlgType()).m_iTextureMaxCnt];
		m_strSpriteName = new string[NrTSingleton<TablePvpComingSoon>.Instance.Get((int)BridgemodeManager.Instance.GetDlgType()).m_iTextureMaxCnt];
		m_strTextType = new string[NrTSingleton<TablePvpComingSoon>.Instance.Get((int)BridgemodeManager.Instance.GetDlgType()).m_iTextureMaxCnt];
		m_iTextKey = new int[NrTSingleton<TablePvpComingSoon>.Instance.Get((int)BridgemodeManager.Instance.GetDlgType()).m_iTextureMaxCnt];
		BindControl(UIObject.transform , ref m_ButtonOK , "Btn_OK" );
		BindControl(UIObject.transform , ref m_BUttonGO , "Btn_Go" );
		BindControl(UIObject.transform , ref m_ButtinClose , "Btn_Later" );

		m_Trans_Contents = NkUtil.GetChildNoRecursive( UIObject.transform, "Contents" );		
		BindControl( m_Trans_Contents,			ref m_MainSprite,		"Sprite_DescImage" );
 
		m_Trans_Text = NkUtil.GetChildNoRecursive( UIObject.transform, "Text" );		
		BindControl( m_Trans_Text,			ref m_MainText,		"Dialogue_Label" );
	}

	public override void BindUIEvents()
	{
		// OK and Later both call Close, so both save prefs and delete the dialog.
		BindEvent(m_ButtonOK , Close);
		BindEvent(m_BUttonGO , OnClickGO);
		BindEvent(m_ButtinClose , Close);
	}

	public override void Init()
	{
		// After ClearData hides everything, ReflashTypeSetting shows the text, the contents and
		// the OK button, while Go and Later stay hidden.
		ClearData();
		ReflashTypeSetting();

		NrPvpComingSoon _SoonData = NrTSingleton<TablePvpComingSoon>.Instance.Get((int)BridgemodeManager.Instance.GetDlgType());
		GameObject goAtlas =	null;
		string strPath = string.Empty;
		m_iMaxTextureCnt = _SoonData.m_iTextureMaxCnt;

		for( int i = 0 ; i < m_iMaxTextureCnt ; ++i )
		{
			// The atlas prefab is loaded from artresources/ui/TIP plus its atlas name, and its
			// UIAtlas component is kept for the sprite.
			strPath = string.Format("artresources/ui/TIP/{0}",_SoonData.m_tTextureInfo[i].strAtlasName );
			goAtlas =  TsLoaderManager.Instance.Load_Object(strPath , TsLoadRequest.LoadType.None );
			m_strSpriteName[i] = _SoonData.m_tTextureInfo[i].strImageName;
			m_TempAtlas[i] = goAtlas.GetComponent<UIAtlas>();

			m_strTextType[i] = _SoonData.m_tTextureInfo[i].strType;
			m_iTextKey[i] = _SoonData.m_tTextureInfo[i].iIdx;
		}

	}
	
	public override void SetControl()
	{
	}

	public override void Update()
	{
		// The timer is reset to zero instead of reduced by the tick, so any time past 5 seconds is
		// dropped.
		m_fTime += Time.deltaTime;
		if( m_fTime >= TEXTURE_TICK )
		{
			m_fTime = 0f;

			// Wraps to the first slide. With 3 textures the order is 0, 1, 2, 0; with 1 texture it
			// stays at 0.
			if( m_iCurrentTextureCnt+1 >= m_iMaxTextureCnt )
			{
				m_iCurrentTextureCnt = 0;
			}
			else
			{
				m_iCurrentTextureCnt++;
			}

			m_MainSprite.atlas = m_TempAtlas[m_iCurrentTextureCnt];
			m_MainSprite.spriteName = m_strSpriteName[m_iCurrentTextureCnt];

			// The text is fetched with the slide's text type and integer key.
			m_MainText.text = ValtaNix.NTextManager.Instance.GetText(m_strTextType[m_iCurrentTextureCnt] , m_iTextKey[m_iCurrentTextureCnt] );
		}
	}

	public override void Open()
	{
		base.Open();
		// Shows the slide at the current index, which Init has set to 0.
		m_MainSprite.atlas = m_TempAtlas[m_iCurrentTextureCnt];
		m_MainSprite.spriteName = m_strSpriteName[m_iCurrentTextureCnt];
		m_MainText.text = ValtaNix.NTextManager.Instance.GetText(m_strTextType[m_iCurrentTextureCnt] , m_iTextKey[m_iCurrentTextureCnt] );
	}

	public override void Close()
	{
		// Close does not call base.Close; it saves prefs and then deletes the dialog.
		BridgemodeManager.Instance.SavePlayerPrefs();
		Delete();
	} 

	public override void Hide ()
	{
		base.Hide ();
	}

	public override void Show ()
	{
		base.Show ();
	}

	private void ClearData()
	{
		m_ButtonOK.gameObject.SetActive(false);
		m_BUttonGO.gameObject.SetActive(false);
		m_ButtinClose.gameObject.SetActive(false);
		m_Trans_Contents.gameObject.SetActive(false);
		m_Trans_Text.gameObject.SetActive(false);
		m_iCurrentTextureCnt = 0;
		m_iMaxTextureCnt = 0;
		m_fTime = 0f;
	}
	private void ReflashTypeSetting()
	{
		m_Trans_Text.gameObject.SetActive(true);
		m_Trans_Contents.gameObject.SetActive(true);
		m_ButtonOK.gameObject.SetActive(true);
	}

	private void OnClickGO()
	{
		// Only the territory-open type reserves a move to TerritoryStage; every type saves prefs.
		BridgemodeManager.eDlgType type = BridgemodeManager.Instance.GetDlgType();
		switch(type)
		{
		case BridgemodeManager.eDlgType.DT_TERRITROY_OPNE:
			{
				StageSystem.ReserveMoveStage(new TerritoryStage());
			}
			break;			
		}

		BridgemodeManager.Instance.SavePlayerPrefs();
	}
}
