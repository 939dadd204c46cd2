/// <summary>
/// Keeps the game server connection alive: once the connection is set up (SetActivity(true) on the
/// encrypt key), Update sends a keep-alive request every GameDef.SEND_KEEPALIVE_TICK milliseconds.
/// </summary>
public class KeepAliveSender : NrTSingleton<KeepAliveSender>
{
	private bool m_bActivity = false;
	private long m_lLastSendTick = 0;

	private KeepAliveSender()
	{
	}

	public void SetActivity( bool activity )
	{
		m_bActivity = activity;
		m_lLastSendTick = PublicMethod.GetTick();
	}

	public void SendKeepAliveReq()
	{
		m_lLastSendTick = PublicMethod.GetTick();
		PROTOCOL.GAME.GS_KEEP_ALIVE_REQ req = new PROTOCOL.GAME.GS_KEEP_ALIVE_REQ();
		PROTOCOL.SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_KEEP_ALIVE_REQ, req );
	}

	public void Update()
	{
		if ( m_bActivity == false )
		{
			return;
		}

		if ( PublicMethod.GetTick() - m_lLastSendTick >= GameDef.SEND_KEEPALIVE_TICK )
		{
			SendKeepAliveReq();
		}
	}
}
