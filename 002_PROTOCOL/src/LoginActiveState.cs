
/// <summary>
/// Base of the login state chain. Each Execute looks up this state's send-message state in
/// LoginStageWorker, keyed by class name, and calls the matching handler. The handler's bool is
/// returned to the container. A false result also deletes the stored state for this class and
/// resets the stage event type to LSET_NONE. Subclasses move on by enqueuing the next state through
/// OwnerEnqueue and returning false.
/// </summary>
public class LoginActiveState : WelmeVel.Framework.ActiveState.IActiveState
{
	protected WelmeVel.Framework.ActiveState.IActiveStateContainer m_OwnerContainer;

	protected string m_strClassName;
	
	public LoginActiveState ()
	{
		SendMessageTypeFuns [0] = SendMessageFun_None;
		SendMessageTypeFuns [1] = SendMessageFun_Waiting;
		SendMessageTypeFuns [2] = SendMessageFun_Receive_Success;
		SendMessageTypeFuns [3] = SendMessageFun_Receive_Failed;

		// ToString is not overridden, so this is the runtime type name, for example
		// ServicesAgreementCheck. That is the key other code passes to SetSendMessageSate.
		m_strClassName = this.ToString();
	}
	
	protected virtual void OwnerEnqueue (LoginActiveState ActiveState)
	{
		// m_OwnerContainer is set only inside Execute, so this must not be called before the first
		// Execute.
		m_OwnerContainer.Enqueue (ActiveState);
        NDebug.Log("LoginActiveState Log = OwnerEnqueue : {0}", ActiveState);
	}

	public virtual bool Execute (WelmeVel.Framework.ActiveState.IActiveStateContainer asc)
	{
		if (null == m_OwnerContainer) {
			m_OwnerContainer = asc;
		}

		bool bIsNext = false;

		switch (NrTSingleton<LoginStageWorker>.Instance.GetSendMessageState(m_strClassName))
		{
			case LoginStageWorker.eSendMessageState.SMS_NONE :
			{
				bIsNext = SendMessageFun_None ();
			}
			break;
				
			case LoginStageWorker.eSendMessageState.SMS_WAITING :
			{
				bIsNext = SendMessageFun_Waiting ();
			}
			break;
				
			case LoginStageWorker.eSendMessageState.SMS_RECEIVE_SUCCESS :
			{
				bIsNext = SendMessageFun_Receive_Success ();
			}
			break;
			
			case LoginStageWorker.eSendMessageState.SMS_RECEIVE_FAILED :
			{
				bIsNext = SendMessageFun_Receive_Failed ();
			}
			break;

			// An unrecognised state returns true without calling any handler.
			default:
				bIsNext = true;
				break;

		}
			
		if (!bIsNext)
		{
			NrTSingleton<LoginStageWorker>.Instance.DeleteSendMeddageState(m_strClassName);
			NrTSingleton<LoginStageWorker>.Instance.SetLoginStageEventType (LoginStageWorker.eLoginStageEventType.LSET_NONE);
		}
		
		return bIsNext;
	}

	protected delegate bool SendMessageTypeFun ();
	
	protected LoginActiveState.SendMessageTypeFun[] SendMessageTypeFuns = new LoginActiveState.SendMessageTypeFun [4];

	public virtual bool SendMessageFun_None ()
	{
		// The base handlers all return true, so the guard each subclass puts on its base call
		// always passes.
		return true;
	}
	
	public virtual bool SendMessageFun_Waiting ()
	{
		return true;
	}
	
	public virtual bool SendMessageFun_Receive_Success ()
	{
		return true;
	}
	
	public virtual bool SendMessageFun_Receive_Failed ()
	{
		return true;
	}
}
