using System;
using UnityEngine;

public class PlayRockManager : MonoBehaviour
{
    public static PlayRockManager Instance;

    /// <summary>
    /// google play store engine에서 SDK로 넘어온 PlayRockToken 값.
    /// 프로그램 구동중에는 SDK에서 호출된 PlayRockToken 값
    /// </summary>
    private string _playRockToken = string.Empty;
    private PlayRockManager()
    {
        _playRockToken = string.Empty;
    }
    public static string _playRockObjectName = "@PlayRock";
    public string _PlayRockToken { get { return _playRockToken; } private set { } }

    public void Awake()
    {	
		Instance = this;
    }
    
    /// <summary>
    /// 초기화.
    /// </summary>
    public void Init()
    {
		// Order matters: the Google Play path runs second, so a non-empty token found there
		// replaces one read from the referrer receiver.
		try
		{
			SaveTokenPlayByPlayRock();
		}
		catch (Exception e)
		{
			Debug.Log("NORMAL, PlayRockManager.cs, Init(), SaveTokenPlayByPlayRock() failed");
			Debug.Log(e);
		}
		SaveTokenInstallByGooglePlay();
        Debug.Log("Unity PlayRockToken : " + _playRockToken);
    }

    //==================================================================================

    /// <summary>
    /// 외부 앱이나 유니티 앱에서 토큰값을 SDK로 넘겨 줌.
    /// </summary>
    /// <param name="playRockToken"></param>
    public void SetToken(string playRockToken)
    {
        SaveTokenDuringPlayGame(playRockToken);
        Debug.Log("Unity PlayRockToken(in Game) : " + _playRockToken);
    }

    /// <summary>
    /// 구글플레이를 통해 설치했을 경우.
    /// </summary>
    private void SaveTokenInstallByGooglePlay()
    {
        // 참조하는 값이 손실이 발생할 수 있다. 반드시 TRY앤 CATCH 만들어줘야함.
        try
        {
            // The class name comes from the global reference settings, so this lookup depends on
            // that value being set before Init runs.
            AndroidJavaClass fbUnity = new AndroidJavaClass(NrGlobalReference.Instance.AndroidJavaClassName);
            if (fbUnity == null)
            {
                Debug.LogError("ERROR, PlayRockManager.cs, SaveTokenInstallByGooglePlay(), fbUnity is Null : " + NrGlobalReference.Instance.AndroidJavaClassName);
                return;
            }

            // Any exception from the Java bridge is caught below and logged at normal level,
            // leaving the previous token in place.
            string tempPlayRockToken = fbUnity.GetStatic<string>("_playRockToken_PlayByPlayRock"); //PlayByPlayRock 참조

            // An empty or null value from Java never overwrites a token already found.
            if (string.IsNullOrEmpty(tempPlayRockToken))
                return;

            _playRockToken = tempPlayRockToken;
        }
        catch (Exception e)
        {
            Debug.Log("NORMAL, PlayRockManager.cs, SaveTokenInstallByGooglePlay(), _playRockToken_PlayByPlayRock Variable is Null");
            Debug.Log(e);
        }
    }

    /// <summary>
    /// 플레이락을 통해 게임을 시작.
    /// </summary>
    private void SaveTokenPlayByPlayRock()
    {
        //googleplay store 통해서 설치했을경우 처리
        string referrerReceiverClassName = "com.teldetec.installreferrerreceiver.InstallReferrerReceiver";
        // Unlike the other reader, this lookup has no try/catch, so a bridge exception is caught
        // in Init and the Google Play read still runs.
        AndroidJavaClass referrerReceiver = new AndroidJavaClass(referrerReceiverClassName);
        if (referrerReceiver == null)
        {
            Debug.LogError("ERROR, PlayRockManager.cs, SaveTokenPlayByPlayRock(), referrerReceiver is Null : " + referrerReceiverClassName);
            return;
        }

		string tempPlayRockToken = referrerReceiver.GetStatic<string>("_playRockToken_PlayByGoogleStore"); //PlayByGoogleStore 참조

        // Empty or null means no referral; the current token is kept.
        if (string.IsNullOrEmpty(tempPlayRockToken))
            return;

        _playRockToken = tempPlayRockToken;
    }

    /// <summary>
    /// PlayRock SDK에서 넘어온 토큰값을 저장.
    /// </summary>
    /// <param name="str">SDK에서 넘어온 PlayRockToken 문자열</param>
    private void SaveTokenDuringPlayGame(string playRockToken)
    {
        // Stored as given, so a null or empty value here does replace the token, unlike the two
        // Java readers.
        _playRockToken = playRockToken;
    }
}
