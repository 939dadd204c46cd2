/*
 * Gets a one-time auth key from the auth server connector and uses it to open a web page. A caller
 * picks the request type through SetOTPRequestInfo or RequestOTPAuthKeyRegionSchool, which saves
 * it in _reqType and sends the request. The key comes back through SetOTPAuthKey, is stored in the
 * otpAuthKey slot for the current type, and ProcessOTPReady builds the URL from the build
 * settings' WebURL. Portrait, guild mark and report pages open at once with Application.OpenURL,
 * while region school board, news and customer service pages are left in _sbTempString for the
 * next Update to show through WebNotice. Because _reqType is shared, a new request made before a
 * key arrives changes which slot and URL that key is used for.
 */
using UnityEngine;
using System.Collections.Generic;

using PROTOCOL.GAME.ID;
using ValtaNix.AuthServer;
using ValtaNix.AuthServer.PROTOCOL;

public class ClientLogic : NrTSingleton<ClientLogic>
{
    /// <summary>
    /// One slot per request type, indexed by (int)_reqType, so each type's integer value must be 0
    /// to 5 or the indexing throws IndexOutOfRangeException.
    /// </summary>
    private string[] otpAuthKey = new string[6];
    GameDef.eOTPRequestType _reqType;

    private System.Text.StringBuilder _sbTempString = new System.Text.StringBuilder();

    private const string URL_FORMAT_CHARACTER_PORTRAIT = "{0}MobilePhoto/user.aspx?otp={1}";
    private const string URL_FORMAT_GUILD_MARK = "{0}MobilePhoto/guild.aspx?otp={1}";
    private const string URL_FORMAT_REGION_SCHOOL_BBS = "{0}SchoolBoard/List.aspx?sid={1}&otp={2}";
    private const string URL_FORMAT_NEWS = "{0}mobilenotice/default.aspx?OTP={1}";
    /// <summary>
    /// CS and REPORT differ only in the image flag, and the two also differ in how they open: CS
    /// opens in the in-game web view, REPORT in the external browser.
    /// </summary>
    private const string URL_FORMAT_CS = "{0}customer/auth.aspx?OTP={1}&CharacterName={2}&GameVer={3}&HpType={4}&HpOS={5}&image=N";
    private const string URL_FORMAT_REPORT = "{0}customer/auth.aspx?OTP={1}&CharacterName={2}&GameVer={3}&HpType={4}&HpOS={5}&image=Y";

    private ClientLogic()
    {
    }

    public bool Initialize()
    {
        return true;
    }

    public void SetOTPRequestInfo(GameDef.eOTPRequestType reqType)
    {
        _reqType = reqType;
        RequestOTPAuthKey();
    }

    public void RequestOTPAuthKey()
    {
        string str = PlayerPrefs.GetString("UserSN", string.Empty);
        // UserSN must already be saved in PlayerPrefs as a number; long.Parse throws if it is not.
        long masterID = long.Parse(str);
        int loginTryType = (int)NrTSingleton<LoginStageWorker>.Instance.GetLoginTryType();

        if (_reqType == GameDef.eOTPRequestType.OTPREQ_CHARPORTRAIT)
        {
            // If the connector does not exist, nothing is sent and no key will arrive for this
            // request.
            if (ValtaNix.AuthServer.Connector.Instance != null)
                ValtaNix.AuthServer.Connector.Instance.OTP_AuthKey(NrTSingleton<CUser>.Instance.UID.ToString(), masterID, loginTryType, NrTSingleton<LoginStageWorker>.Instance.GetRecentConnectWorldID().ToString(),OTP_EXTRATYPE.USER_FACE);
        }
        else if (_reqType == GameDef.eOTPRequestType.OTPREQ_GUILDMARK)
        {
            if (ValtaNix.AuthServer.Connector.Instance != null)
            {
                long guildID = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
                // Only the guild mark request uses the guild ID and ALLI_FACE; the other types
                // send the user's UID with USER_FACE, and the saved _reqType alone decides which
                // URL the key is used for later.
                ValtaNix.AuthServer.Connector.Instance.OTP_AuthKey(guildID.ToString(), masterID, loginTryType, NrTSingleton<LoginStageWorker>.Instance.GetRecentConnectWorldID().ToString(), OTP_EXTRATYPE.ALLI_FACE);
            }
        }
        else if (_reqType == GameDef.eOTPRequestType.OTPREQ_NEWS)
        {
            if (ValtaNix.AuthServer.Connector.Instance != null)
                ValtaNix.AuthServer.Connector.Instance.OTP_AuthKey(NrTSingleton<CUser>.Instance.UID.ToString(), masterID, loginTryType, NrTSingleton<LoginStageWorker>.Instance.GetRecentConnectWorldID().ToString(), OTP_EXTRATYPE.USER_FACE);
        }
        else if (_reqType == GameDef.eOTPRequestType.OTPREQ_CS)
        {
            if (ValtaNix.AuthServer.Connector.Instance != null)
                ValtaNix.AuthServer.Connector.Instance.OTP_AuthKey(NrTSingleton<CUser>.Instance.UID.ToString(), masterID, loginTryType, NrTSingleton<LoginStageWorker>.Instance.GetRecentConnectWorldID().ToString(), OTP_EXTRATYPE.USER_FACE);
        }
        else if (_reqType == GameDef.eOTPRequestType.OTPREQ_REPORT)
        {
            if (ValtaNix.AuthServer.Connector.Instance != null)
                ValtaNix.AuthServer.Connector.Instance.OTP_AuthKey(NrTSingleton<CUser>.Instance.UID.ToString(), masterID, loginTryType, NrTSingleton<LoginStageWorker>.Instance.GetRecentConnectWorldID().ToString(), OTP_EXTRATYPE.USER_FACE);
        }
    }

    /// <summary>
    /// Becomes the sid parameter of the school board URL when the key arrives.
    /// </summary>
    private int _selectedLocalID = 0;

    public void RequestOTPAuthKeyRegionSchool(int localID)
    {        
        // Non-positive IDs are rejected before _reqType is touched, so a pending request keeps its
        // type.
        if( localID <= 0 ) return;

        _reqType = GameDef.eOTPRequestType.OTPREQ_REGION_SCHOOL_BBS;
        _selectedLocalID = localID;

        string str = PlayerPrefs.GetString("UserSN", string.Empty);
        long masterID = long.Parse(str);
        int isMySchool = 0;

        int mySchoolID = NrTSingleton<LocalCommunityManager>.Instance.GetLocalID();
        if (mySchoolID == localID)
            isMySchool = 1;

        if (ValtaNix.AuthServer.Connector.Instance != null)
            ValtaNix.AuthServer.Connector.Instance.OTP_RegionSchool( masterID , NrTSingleton<CUser>.Instance.CharName , mySchoolID , isMySchool , 0 );
    }

    private void ProcessOTPReady()
    {
        int reqType = (int)_reqType;

        if (false == string.IsNullOrEmpty(otpAuthKey[reqType]))
        {
            if (_reqType == GameDef.eOTPRequestType.OTPREQ_CHARPORTRAIT)
            {
                // The builder is reused, so it is emptied first; Update later reads this same
                // builder for the web view cases.
                _sbTempString.Length = 0;
                _sbTempString.AppendFormat(URL_FORMAT_CHARACTER_PORTRAIT, NBuildSettings.Instance.GetApplier<BS_ProjectTT>().WebURL, otpAuthKey[(int)_reqType]);
                Application.OpenURL(_sbTempString.ToString());
            }
            else if (_reqType == GameDef.eOTPRequestType.OTPREQ_GUILDMARK)
            {
                _sbTempString.Length = 0;
                _sbTempString.AppendFormat(URL_FORMAT_GUILD_MARK, NBuildSettings.Instance.GetApplier<BS_ProjectTT>().WebURL, otpAuthKey[(int)_reqType]);
                Application.OpenURL(_sbTempString.ToString());
            }
            else if (_reqType == GameDef.eOTPRequestType.OTPREQ_REGION_SCHOOL_BBS)
            {
                _sbTempString.Length = 0;
                _sbTempString.AppendFormat(URL_FORMAT_REGION_SCHOOL_BBS, NBuildSettings.Instance.GetApplier<BS_ProjectTT>().WebURL, _selectedLocalID, otpAuthKey[(int)_reqType]);
                // Opening is left to the next Update, which reads the URL still held in
                // _sbTempString.
                _isShowWebView = true;
            }
            else if (_reqType == GameDef.eOTPRequestType.OTPREQ_NEWS)
            {
                _sbTempString.Length = 0;
                _sbTempString.AppendFormat(URL_FORMAT_NEWS, NBuildSettings.Instance.GetApplier<BS_ProjectTT>().WebURL, otpAuthKey[(int)_reqType]);
                _isShowWebView = true;
            }
            else if (_reqType == GameDef.eOTPRequestType.OTPREQ_CS)
            {
                _sbTempString.Length = 0;
                _sbTempString.AppendFormat(URL_FORMAT_CS,
                    NBuildSettings.Instance.GetApplier<BS_ProjectTT>().WebURL,
                    otpAuthKey[(int)_reqType],
                    NrTSingleton<CUser>.Instance.CharName,
                    NBuildSettings.Instance.GetApplier<BS_PlayerSettings>().bundleVersion,                    
                    SystemInfo.deviceModel,
                    SystemInfo.operatingSystem);
                _isShowWebView = true;
            }
            else if (_reqType == GameDef.eOTPRequestType.OTPREQ_REPORT)
            {
                _sbTempString.Length = 0;
                _sbTempString.AppendFormat(URL_FORMAT_REPORT,
                    NBuildSettings.Instance.GetApplier<BS_ProjectTT>().WebURL,
                    otpAuthKey[(int)_reqType],
                    NrTSingleton<CUser>.Instance.CharName,
                    NBuildSettings.Instance.GetApplier<BS_PlayerSettings>().bundleVersion,
                    SystemInfo.deviceModel,
                    SystemInfo.operatingSystem);
                Application.OpenURL(_sbTempString.ToString());
            }
        }

        // The slot is cleared even if it was empty, so each key is used at most once.
        otpAuthKey[reqType] = string.Empty;
    }
    /// <summary>
    /// Must be called regularly by its owner for the web view requests to open. It creates a new
    /// WebNotice each time and clears the flag, so each URL opens once.
    /// </summary>
    public void Update()
    {
        if (_isShowWebView)
        {
            WebNotice webNotice = new WebNotice();
            webNotice.OnOpenURL(_sbTempString.ToString());
            _isShowWebView = false;
        }
    }

    private bool _isShowWebView = false;
    /// <summary>
    /// The key goes into the slot of whatever _reqType is current when it arrives; a null or empty
    /// key is stored but starts nothing.
    /// </summary>
    public void SetOTPAuthKey(string authKey)
    {
        otpAuthKey[(int)_reqType] = authKey;

        if (false == string.IsNullOrEmpty(otpAuthKey[(int)_reqType]))
        {
            ProcessOTPReady();
        }
    }
}
