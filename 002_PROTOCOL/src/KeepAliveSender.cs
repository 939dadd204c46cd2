using System;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;

/// <summary>
/// Once GS_ENCRYPTKEY_NFY has switched it on, sends GS_KEEP_ALIVE_REQ every
/// GameDef.SEND_KEEPALIVE_TICK milliseconds so the game server keeps the link; CheckNetAlive also sends one at once to probe the link.
/// </summary>
public class KeepAliveSender : NrTSingleton<KeepAliveSender>
{
	private bool m_bActivity = false;
	private long m_lLastSendTick = 0;

	private KeepAliveSender()
	{
	}

	public void SetActivity(bool bActivity)
	{
		m_bActivity = bActivity;
		m_lLastSendTick = Environment.TickCount64;
	}

	public void Update()
	{
		if (m_bActivity && Environment.TickCount64 - m_lLastSendTick >= GameDef.SEND_KEEPALIVE_TICK)
		{
			SendKeepAliveReq();
		}
	}

	public void SendKeepAliveReq()
	{
		m_lLastSendTick = Environment.TickCount64;
		PROTOCOL.SendPacket.GetInstance().SendObject(ePACKET_ID.GS_KEEP_ALIVE_REQ, new GS_KEEP_ALIVE_REQ());
	}
}
