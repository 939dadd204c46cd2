/*
 * Drives a first-load screen made up of a help title, a comment, a temporary subtitle, a mode
 * badge, a background image, and a progress area with a status label and one bar per
 * ProgressBarType. SetControl must run first; it binds every control, clears the labels and hides
 * the subtitle, badges and image. Set_Status_Value stores the rate and moves the bar for the given
 * type. Set_Status_Text formats that stored rate into the status label. Condition groups and bars
 * are shown, hidden and reset by index, with PT_MAX as the count.
 */
using UnityEngine;
using System.Text;

public class LoadingNew_FirstDlg : UIForm
{
    /// <summary>
    /// PT_MAIN and PT_SUB index both Condition and Bar_Progress, and PT_MAX (2) is the loop bound
    /// for both arrays, so their sizes must match it.
    /// </summary>
    public enum ProgressBarType
    {
        PT_MAIN,
        PT_SUB,
        PT_MAX,
    }

	// Control -----------------------------------------------------------------
	UILabel label_Mode;
	UILabel label_Title;
	UILabel label_LoadingText;
    UILabel label_SubTitle;

	UISprite sprite_Pvp;
	UISprite sprite_Siege;
    UISprite sprite_Overlay;

	UITexture texture_LoadingImage;

	UIPanel panel_blackbg;

	// Variable ----------------------------------------------------------------
	GameObject[]	Condition		= new GameObject[2];
    
	Transform		Trans_Condition = null;
	UILabel			Label_Progress	= null;

	UIProgressBar[]	Bar_Progress	= new UIProgressBar[2];
    /// <summary>
    /// A single rate is shared by both bar types and the status text.
    /// </summary>
    float progress_rate = 0.0f;

    string status_text = string.Empty;
    System.Text.StringBuilder m_sbStatus = new System.Text.StringBuilder();

	// Method ------------------------------------------------------------------
    public override void SetControl()
	{
		this.BindControl(base.transform, ref label_Mode, "Label_Mode");
		this.BindControl(base.transform, ref label_Title,		"Label_Title");
		this.BindControl(base.transform, ref label_SubTitle,	        "Label_Subtitle");
		this.BindControl(base.transform, ref label_LoadingText, "Label_LoadingText");

        this.BindControl( base.transform, ref sprite_Pvp, "Sprite_PVP" );
        this.BindControl( base.transform, ref sprite_Siege, "Sprite_Siege" );
        this.BindControl( base.transform, ref sprite_Overlay, "Loading_Overlay" );

        this.BindControl( base.transform, ref texture_LoadingImage, "Sprite_LoadingImage" );

		label_Mode.text			= string.Empty;
		label_Title.text		= string.Empty;
		label_LoadingText.text	= string.Empty;
		label_SubTitle.text	            = string.Empty;

        label_SubTitle.fontSize = 30;

        label_SubTitle.gameObject.SetActive( false );

        sprite_Pvp.gameObject.SetActive( false );
        sprite_Siege.gameObject.SetActive( false );
        sprite_Overlay.gameObject.SetActive( true );

        texture_LoadingImage.gameObject.SetActive( false );

        Trans_Condition = NkUtil.GetChildNoRecursive(UIObject.transform, "Label_Condition");

		// Condition_1 and Condition_2 are direct children of Label_Condition, and the status label
		// exists only under Condition_1.
		Condition[0] = NkUtil.GetChildNoRecursive(Trans_Condition, "Condition_1").gameObject;
		Condition[1] = NkUtil.GetChildNoRecursive(Trans_Condition, "Condition_2").gameObject;

		this.BindControl(Condition[0].transform, ref Label_Progress		, "Label"		);

		this.BindControl(Condition[0].transform, ref Bar_Progress[0]	, "Sprite_1_bar");
		this.BindControl(Condition[1].transform, ref Bar_Progress[1]	, "Sprite_2_bar");
    }

	public override void Init()
	{

	}

	// 로딩 이미지 (시스템 팁)
    public void SetGameHelpTitle( string text )
	{
		label_Title.text = text;
        // Sends OnEnable to the label's components after the text change, so any logic they run on
        // enable runs again for the new text.
        label_Title.SendMessage( "OnEnable" );
	}

	// 로딩 이미지 - 출처
    public void SetGameHelpComment( string text )
	{
		label_LoadingText.text = text;
        label_LoadingText.SendMessage( "OnEnable" );
	}

	// 로딩 이미지 - 출처
    public void SetGameHelpViewText( string text )
	{
		label_SubTitle.text		= text;
        label_SubTitle.gameObject.SetActive( true );
        label_SubTitle.SendMessage( "OnEnable" );

        // MonoBehaviour.Invoke clears and hides the subtitle 8 seconds of scaled game time after
        // it is shown.
        Invoke( "DisableGameHelpViewText", 8.0f );
	}

	// 로딩 이미지 - 출처
	void DisableGameHelpViewText()
	{
		label_SubTitle.text = string.Empty;
        label_SubTitle.gameObject.SetActive( false );
	}

	// 로딩 이미지 - 모드 표시
    public new void SetGameHelpMode( int modeType )
	{
		// Values other than 0, 1 and 2 leave the mode text and both badges as they were.
		if( modeType == 0 )
		{
			label_Mode.text				= string.Empty;
			sprite_Pvp.gameObject.SetActive( false );
			sprite_Siege.gameObject.SetActive( false );
		}
		else if( modeType == 1 )
		{
            label_Mode.text = "공성모드";
			sprite_Pvp.gameObject.SetActive( false );
			sprite_Siege.gameObject.SetActive( true );
		}
		else if( modeType == 2 )
		{
            label_Mode.text = "전략모드";
			sprite_Pvp.gameObject.SetActive( true );
			sprite_Siege.gameObject.SetActive( false );
		}
	}

	// 로딩 이미지
    public void SetGameHelpLoadingImage( bool show )
	{
        if( show )
        {
            texture_LoadingImage.gameObject.SetActive( true );
            sprite_Overlay.gameObject.SetActive( true );
        }

        else
        {
            texture_LoadingImage.gameObject.SetActive( false );
            sprite_Overlay.gameObject.SetActive( false );
        }
    }

    public void Set_Status_Text( string text, bool bUsePercent = true )
    {
        status_text = text;

        Update_Status_Text(bUsePercent);
    }

    public void Set_Status_Value( ProgressBarType eProgressBarType, float value )
    {
         // The comparison is against the last value set for either bar type, so setting that same
         // value on the other bar is skipped.
         if( progress_rate == value )
         {
             return;
         }

        progress_rate = value;

        // Only the bar moves here; the status label keeps its old percentage until Set_Status_Text
        // is called again.
        Update_Status_Value(eProgressBarType);
    }

    void Update_Status_Value( LoadingNew_FirstDlg.ProgressBarType eProgressType )
    {
        Bar_Progress[(int)eProgressType].value = progress_rate;
    }

    public void SetActiveProgressBar( bool bActive )
    {
        for(int i = 0; i < (int)ProgressBarType.PT_MAX; ++i)
        {
            Bar_Progress[ i ].gameObject.SetActive( bActive );         
        }
    }

    void Update_Status_Text( bool bUsePercent )
    {
        // Truncates toward zero. A rate of 0.456 becomes 45, and with the text "Loading" the label
        // shows "Loading 45%"; without the percent flag the text is shown alone.
        int iPercent = ( int )( progress_rate * 100 );

        m_sbStatus.Length = 0;
        string str_percent = string.Empty;

        if(bUsePercent == true)
        {
            str_percent = m_sbStatus.AppendFormat("{0} {1}%", status_text, iPercent).ToString();
        }

        else
        {
            str_percent = m_sbStatus.Append(status_text).ToString();
        }

        Label_Progress.text = str_percent;
    }

	public void SetConditionActive( bool bActive )
	{
		for( int i = 0; i < (int)ProgressBarType.PT_MAX; i++ )
		{
			Condition[ i ].SetActive( bActive );
		}
	}

	public void SetConditionActive( ProgressBarType eProgressBarType, bool bActive )
	{
		Condition[ ( int )eProgressBarType ].SetActive( bActive );
	}

	public void ClearStatus()
    {
		for( int i = 0; i < (int)ProgressBarType.PT_MAX; i++ )
        {
            // Resets only the bars' values; progress_rate is left as it was.
            Bar_Progress[i].value = 0.0f;
        }
    }
}
