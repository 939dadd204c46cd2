using UnityEngine;

/// <summary>
/// The game object SocialServceAndroid sets up to receive the Play Game Services plug-in's
/// messages: the sign-in's result goes to the login state that waits for it (the key of the login
/// try type), a signed-in player's id being the login's id and password.
/// </summary>
public class GooglePlayserviceEventListener : MonoBehaviour
{
	void OnEnable()
	{
		GPGManager.authenticationSucceededEvent += OnAuthenticationSucceeded;
		GPGManager.authenticationFailedEvent += OnAuthenticationFailed;
	}

	void OnDisable()
	{
		GPGManager.authenticationSucceededEvent -= OnAuthenticationSucceeded;
		GPGManager.authenticationFailedEvent -= OnAuthenticationFailed;
	}

	void OnAuthenticationSucceeded(string playerId)
	{
		NrTSingleton<SocialServiceManager>.Instance.CustomSignedIn();
		NrTSingleton<SocialServiceManager>.Instance.LoadPlayerInfo();
		NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate(NrTSingleton<LoginStageWorker>.Instance.GetMessageKeyByTtyType(), LoginStageWorker.eSendMessageState.SMS_RECEIVE_SUCCESS);
	}

	void OnAuthenticationFailed(string error)
	{
		NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate(NrTSingleton<LoginStageWorker>.Instance.GetMessageKeyByTtyType(), LoginStageWorker.eSendMessageState.SMS_RECEIVE_FAILED);
	}
}
