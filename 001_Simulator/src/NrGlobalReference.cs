/*
 * A lazily created singleton holding client-wide settings: version strings, country code, caching
 * mode, focus, login and GM flags, bundle-loading switches and download counters. The first
 * Instance access constructs it and runs Init, which reads switches from PlayerPrefs and, in the
 * editor, derives bundle flags from a stored data path. A nested static class compares the running
 * Unity version against a fixed minimum once, and IsMatchWebplayerVersion consults that result
 * only for web builds outside the editor. Download sizes accumulate through
 * OnIncreaseSizeOfDownload into one DownloadInfo shared by the instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class NrGlobalReference
{
	public enum E_GAME_TYPE
	{
		SAMPUM			= 0,
		LOME			= 1,	
	};

    public enum eCOUNTRY_CODE : int
    {
        eNONE   = 0,
        eKOREA = 1,
        eJAPAN = 2,
        eCHINA = 3,
    };

    public enum eCachingAuthorize : int
    {
        // run on local realtime
        eLOCAL,
        // run on design
        eDESIGN,
        // run on development
        eDEV,
        // run on live
        eLIVE,
        eTELDETEC_CDN,          // external nhn market release test
        eTELDETEC_OUT_TEST,     // external test
        eTELDETEC_CDN_LIVE,     // external nhn market release
        eCYLETIX_CDN_TEST,      // cyletix market account release test
        eCYLETIX_CDN_LIVE,      // cyletix market account release
        eCYLETIX_LIVE_TEST,     // cyletix test
        eCLEAN,               // remove bundle
        eJAPAN_OUT_TEST,      // japan out test account
        eJAPAN_OUT_LIVE,      // japan live account
        eJAPAN_IN_TEST,       // japan in test account
        eCHINA_DEV,
        eCHINA_CDN,
        eROME_TELDETEC_IN_TEST,
        eROME_TELDETEC_OUT_TEST,
    };

    /// <summary>
    /// Counters fed by OnIncreaseSizeOfDownload; ResetSceneDownloadSize clears only the scene
    /// counter, so the total keeps growing across scenes.
    /// </summary>
    public class DownloadInfo
    {
        // Current scene downloaed before error
        public int m_si32SceneSizeDownloaded = 0;

        // Total size downloaded before error
        public int m_si32TotalSizeDownloaded = 0;

        public void ResetSceneDownloadSize()
        {
            m_si32SceneSizeDownloaded = 0;
        }
        
    }


    


    public delegate void BasePathCodeDelegate(string Code);
	Dictionary<string, BasePathCodeDelegate> HashPathCode = new Dictionary<string, BasePathCodeDelegate>();

	public eCachingAuthorize	CachingAuthorize = eCachingAuthorize.eDEV;


    /// <summary>
    /// PlayerPrefs key holding the editor data path; _InitPlayerPrefs reads it through PathKey.
    /// </summary>
    private const string m_strPathKey = "InternetWWWPath"; // Setting > InternetWWWPath config
    
    string strMobileVer = string.Empty;
    string strClientVer = string.Empty;
    string strResourcesVer = string.Empty;
	
	public bool	m_bLoadedSubScene = false;
	public bool m_bUserLogined = false;
	public bool bIS_CDN = false;
    public bool m_bIllustLoadImg = true;

	public object m_kMakeCharInfo = null;

    private bool m_bIsFocused = true;
    private bool m_bDeveloperVersion = true;
    public bool m_bWatchedIntroDrame = false;

    byte m_ui8GMLevel;
    public eCOUNTRY_CODE CURRENT_COUNTRY_CODE = eCOUNTRY_CODE.eKOREA;
    DownloadInfo m_kDownloadInfo = new DownloadInfo();

	private static NrGlobalReference ms_instance = null;

	/// <summary>
	/// Private, so the only way to get an instance is the Instance property.
	/// </summary>
	private NrGlobalReference()
	{
		IsRecievedEndPacket = false;
        IsDisableDisplayName = false;
    }
	
	public static NrGlobalReference Instance
	{
		get
		{
			if (ms_instance == null)
			{			
				ms_instance = new NrGlobalReference();
				// Init reaches Instance.PathKey again; ms_instance is already assigned by then, so
				// that call returns this same object instead of constructing another.
				ms_instance.Init();
			}

			return ms_instance;
		}
	}

	
	public string STR_MOBILE_VER
    {
        get 
        {
            return strMobileVer;
        }
        set
        {
            strMobileVer = value;

        }
    }

    public string ClientVer
    {
        get 
        {
            return strClientVer;
        }
        set
        {
            strClientVer = value;
        }
    }
    
    public string ResourcesVer
    {
        get 
        {
            return strResourcesVer;
        }
        set
        {
            strResourcesVer = value;
        }
    }

	
	public E_GAME_TYPE p_eGameType
	{
		set;
		get;
	}
	
	public string p_strNationalCode {
		set;get;
	}

	public string AndroidJavaClassName
	{
		get 
		{
			return NBuildSettings.Instance.GetApplier<BS_PlayerSettings>().bundleIdentifier + ".MainActivity";
		}
	}

	private bool m_bPolicyConnect = false;
	/// <summary>
	/// Outside web builds the getter returns true whatever was stored; the setter still records the
	/// value.
	/// </summary>
	public bool PolicyConnect
    {
		get
		{
			if( TsPlatform.IsWeb )
			{
				return m_bPolicyConnect;
			}

			return true;
        }

		set
		{
			m_bPolicyConnect = value;
		}
    }

	public string PathKey
	{
		get { return m_strPathKey; }
	}

	public bool IsFocused()
	{
		return m_bIsFocused;
	}

	public void SetFocused(bool bFocus)
	{
		m_bIsFocused = bFocus;
	}

	public void SetGMLevel(byte ui8GMLevel)
	{
		m_ui8GMLevel = ui8GMLevel;
	}
	public byte GetGMLevel()
	{
		return m_ui8GMLevel;
	}

	static class PlayerVersion
	{
        internal const string STANDARD_VERSION = "3.5.7b1";
		static bool		m_AllowedVersion = false;

		/// <summary>
		/// Runs once, on first access to isAllowedVersion; on any failure m_AllowedVersion keeps
		/// its false default.
		/// </summary>
		static PlayerVersion()
		{
			try
			{
				// Strips a suffix such as the b1 in the standard string: 3.5.7b1 has its last 'b'
				// at index 5, Remove(5) leaves 3.5.7, which splits into 3, 5, 7. A version with no
				// 'f' or 'b' gives index -1, Remove throws, and the catch leaves the version
				// disallowed.
				char[]	delimiters = { 'f', 'b' };
				int		UnityVersionLastIndex	= Application.unityVersion.LastIndexOfAny(delimiters);
				int		StandardVersionLastIndex= STANDARD_VERSION.LastIndexOfAny(delimiters);
				string[]	current_versions	= Application.unityVersion.Remove(UnityVersionLastIndex).Split(new char[] { '.' });
				string[]	standard_versions	=STANDARD_VERSION.Remove(StandardVersionLastIndex).Split(new char[] { '.' });

				// Anything other than exactly three dotted parts is rejected before parsing.
				if (current_versions.Length != 3 || standard_versions.Length != 3)
				{
					m_AllowedVersion = false;
					return;
				}

				// '.' 으로 구분해서 나눈것들을 숫자로 바꿔서 비교하자
				uint crt_a = uint.Parse(current_versions[0]);	uint std_a = uint.Parse(standard_versions[0]);
				uint crt_b = uint.Parse(current_versions[1]);	uint std_b = uint.Parse(standard_versions[1]);
				uint crt_c = uint.Parse(current_versions[2]);	uint std_c = uint.Parse(standard_versions[2]);

				// 8비트씩 구분해서 비튼다. 256넘는 버젼이 나오진 않겠지 =ㅂ =;;
				uint current_versions_key	= (crt_a << 16) | (crt_b << 8) | crt_c;
				// For 3.5.7 this is (3<<16)|(5<<8)|7 = 196608 + 1280 + 7 = 197895.
				uint standard_versions_key	= (std_a << 16) | (std_b << 8) | std_c;

				// 비교를 해보자
				m_AllowedVersion =  current_versions_key >= standard_versions_key;
			}
			catch (Exception e)
			{
				NDebug.LogWarning("[PlayerVersion] parsing error (Version={0}) => \"{1}\"", Application.unityVersion, e);
			}
		}
		// 현재 버젼이 맞는지 틀린지 리턴
		public static	bool	isAllowedVersion
		{
			get	{ return PlayerVersion.m_AllowedVersion; }
		}
	};
	
    // 웹플레이어 버젼이랑 같나?
	public string WebplayerVersion()
	{
		// Returns the fixed minimum, not the Unity version actually running.
		return PlayerVersion.STANDARD_VERSION;
	}
	// Global - Web 에선 허용된 버젼인지 체크한다. !TsPlatform.IsWeb 이거면 그냥 통과
	public bool		IsMatchWebplayerVersion()
	{
		// These early returns mean PlayerVersion's check is evaluated here only for a web build
		// outside the editor; reading the constant in WebplayerVersion does not start it.
		if (TsPlatform.IsEditor)	return true;
		if (!TsPlatform.IsWeb)	return true;

		return PlayerVersion.isAllowedVersion;
	}


	public bool IsDeveoperVersion()
	{
		// The field starts true.
		return m_bDeveloperVersion;
	}
	
	public string sDomainName { get; set; }
	public string GetDomainName()
	{
		return sDomainName;
	}

    public bool IsDisableDisplayName { get; set; }
	public bool IsEnableLog { get; set; }
	public bool IsDebugMode { get; set; }
	public bool IsRecievedEndPacket { get; set; }

	public bool useXMLBundle { get; set; }
    public bool useNDTBundle { get; set; }
	public bool usePool { get; set; }
	public bool usePackage { get; set; }
    public bool safeBundleUnload {get; set;}
	
	public void Init()
	{
		// Calling Init again re-reads PlayerPrefs and resets every flag that _InitPlayerPrefs
		// assigns.
		_InitPlayerPrefs();
	}
	
	void _InitPlayerPrefs()
	{
		// EnableLog and EnableDebug are on only when stored as 1, while UsePool and
		// safeBundleUnload are on when absent or 0 and off for any other value.
		IsEnableLog			= PlayerPrefs.GetInt("EnableLog", 0) == 1;
		IsDebugMode			= PlayerPrefs.GetInt("EnableDebug", 0) == 1;
		usePool				= PlayerPrefs.GetInt("UsePool", 0) == 0;
        safeBundleUnload    = PlayerPrefs.GetInt("safeBundleUnload", 0) == 0;

		// Defaults set first so that only the editor branch below can override them; outside the
		// editor both branches are empty and these values stand.
		useXMLBundle		= false;
        useNDTBundle        = false;
		usePackage			= false;

		CURRENT_COUNTRY_CODE = eCOUNTRY_CODE.eKOREA;
		CachingAuthorize	= eCachingAuthorize.eDEV;

		if (Application.isEditor)
		{		
			string strPath		= (PlayerPrefs.GetString(Instance.PathKey, "http://data.game.example/data_dev/"));
			sDomainName			= "web.game.example";
			if (strPath.StartsWith("http://"))
				{// AssetBundle && XMLBundle
					// Inverted like UsePool: an absent or 0 useXMLBundle enables XML bundles.
					useXMLBundle	= PlayerPrefs.GetInt("useXMLBundle", 0) == 0;
					useNDTBundle	= false;
					usePackage		= true;
				}
			else if (strPath.StartsWith("file://"))
			{
				{
					useNDTBundle		= true;
					usePackage			= false;

                    if ( TsPlatform.IsMobile )
                    {
                        useXMLBundle = true;
                    }
                    else
                    {                        
					    useXMLBundle		= false;
                    }

					sDomainName=		"web.game.example";
                    CURRENT_COUNTRY_CODE = eCOUNTRY_CODE.eKOREA;
					CachingAuthorize	= eCachingAuthorize.eLOCAL;
					if (TsPlatform.IsMobile)
					{// 모바일
						if( strPath.EndsWith("/"))
						{
							strPath = strPath.Substring(0, strPath.Length - 1) + "_mobile/";
						}
					}
				}
			}
			else
			{// http: 와 file: 과 하나도 안맞는다. // AssetBundle_Originally
			}
		}
		else
		{
			if (TsPlatform.IsMobile)
			{
			}
			else 
			{
			}
		}

		PlayerPrefs.Save();
	}


	public DownloadInfo GetDownloadInfo()
	{
		return m_kDownloadInfo;
	}

	public void PrintCallStack()
	{
		string strLog = "===== call stack trace =====\n";
		
		// Passing true asks for file information, which GetFileName needs; a frame without it
		// still yields a line, with an empty name before the separator.
		System.Diagnostics.StackTrace trace = new System.Diagnostics.StackTrace(true);
		System.Diagnostics.StackFrame[] frames = trace.GetFrames();
		
		foreach( System.Diagnostics.StackFrame frame in frames)
		{
			string fullPath = frame.GetFileName() + " :: ";
			
			// Keeps only the text after the last backslash; a path using forward slashes stays
			// whole.
			string[] strs = fullPath.Split(new char[] { '\\'});
			
			strLog += " + " + strs[strs.Length-1] + frame.GetMethod().Name + "\n";
		}
        NDebug.LogWarning(strLog);
		
		trace = null;
        
		
	}

	public void OnIncreaseSizeOfDownload(int increaseSize)
	{
		// Add incrased download size
		NrGlobalReference.Instance.GetDownloadInfo().m_si32SceneSizeDownloaded += increaseSize;
		// Both counters grow by the same amount: adding 100, resetting the scene, then adding 50
		// leaves scene 50 and total 150.
		NrGlobalReference.Instance.GetDownloadInfo().m_si32TotalSizeDownloaded += increaseSize;
	}



    // 2017.01.07 Web에서 추후 호출되는 OpenWindowExternal을 호출하였는지 확인 
    static bool _isWebBasepathExteranlCalled = false;
    /// <summary>
    /// Static, so it is shared across the process; the shown code only ever sets it to true.
    /// </summary>
    public static bool isWebBasePathExternalCalled
    {
        get { return _isWebBasepathExteranlCalled; }
    }

    public static void SetWebBasePathExternalCalled()
    {
        _isWebBasepathExteranlCalled = true;
    }





    public bool IsSimpleBattleSound { get; set; }
}
