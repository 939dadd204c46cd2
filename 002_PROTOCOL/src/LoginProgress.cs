/// <summary>
/// The loading bar of the login: a load (patch, local files, game data) is split into stepCount
/// steps; SetProgressBar_Percentage reports how far one step is (cur of max), which puts the main
/// bar at (step + cur / max) / stepCount. While IsRenderProgress is on, Update moves the shown bar
/// toward that rate and puts it, the sub bar and the text on the first loading dialog.
/// GetFinishLoading tells when the shown bar is full. Instance = null starts a new one.
/// </summary>
public class LoginProgress
{
	public enum ProgressBarKind
	{
		PK_PATCH,
		PK_LOCAL,
		PK_GAMEDATA,
	}

	public enum ProgressBar_Mode
	{
		PM_INPUT,
	}

	private const float RENDER_SPEED = 0.05f;

	private static LoginProgress m_Instance = null;
	public static LoginProgress Instance
	{
		get
		{
			if ( m_Instance == null )
			{
				m_Instance = new LoginProgress();
			}
			return m_Instance;
		}
		set { m_Instance = value; }
	}

	public bool IsRenderProgress = true;

	private int m_iStepCount = 1;
	private bool m_bUseSubProgressBar = false;
	private bool m_bFirstLoading = false;
	private float m_fRate = 0f;
	private float m_fShownRate = 0f;
	private float m_fSubRate = 0f;
	private string m_strText = string.Empty;

	public void StartProgressBar( ProgressBarKind kind, int stepCount, ProgressBar_Mode mode, bool useSubProgressBar = false )
	{
		m_iStepCount = stepCount;
		m_bUseSubProgressBar = useSubProgressBar;
		m_fRate = 0f;
		m_fShownRate = 0f;
		m_fSubRate = 0f;
		m_strText = string.Empty;
	}

	public void SetProgressBar_Percentage( ProgressBarKind kind, int step, float cur, float max, string text = null )
	{
		float fStepRate = ( max > 0f ) ? cur / max : 1f;
		m_fRate = UnityEngine.Mathf.Clamp01( ( step + UnityEngine.Mathf.Clamp01( fStepRate ) ) / UnityEngine.Mathf.Max( 1, m_iStepCount ) );
		if ( text != null )
		{
			m_strText = text;
		}
	}

	public void SetSubProgressBar( float rate )
	{
		m_fSubRate = UnityEngine.Mathf.Clamp01( rate );
	}

	public void SetFirstLoading( bool firstLoading )
	{
		m_bFirstLoading = firstLoading;
	}

	/// <summary>
	/// The bar is drawn again from its start, as after the title movie.
	/// </summary>
	public void ResetOffset()
	{
		m_fShownRate = 0f;
		IsRenderProgress = true;
	}

	public bool GetFinishLoading()
	{
		return m_fShownRate >= 1f;
	}

	public void Update()
	{
		if ( IsRenderProgress == false )
		{
			return;
		}

		m_fShownRate = UnityEngine.Mathf.MoveTowards( m_fShownRate, m_fRate, RENDER_SPEED );

		if ( m_bFirstLoading == false )
		{
			return;
		}

		LoadingNew_FirstDlg kDlg = UIFormManager.Instance.FindUIForm<LoadingNew_FirstDlg>( "Loadingnew_First2" );
		if ( kDlg == null )
		{
			return;
		}

		kDlg.Set_Status_Value( LoadingNew_FirstDlg.ProgressBarType.PT_MAIN, m_fShownRate );
		if ( m_bUseSubProgressBar )
		{
			kDlg.Set_Status_Value( LoadingNew_FirstDlg.ProgressBarType.PT_SUB, m_fSubRate );
		}
		kDlg.Set_Status_Text( m_strText );
	}
}
