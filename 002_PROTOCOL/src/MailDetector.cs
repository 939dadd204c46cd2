using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;

/// <summary>
/// Keeps the number of new mails. checkNewMail asks the server for the mailbox without its
/// entries (list type 1); the answer (GS_MAILBOX_LIST_GET_ACK) sets the number and the menus
/// show it.
/// </summary>
public class MailDetector : NrTSingleton<MailDetector>
{
	private int m_iMailNum = 0;

	private MailDetector()
	{
	}

	public void checkNewMail()
	{
		GS_MAILBOX_LIST_GET_REQ req = new GS_MAILBOX_LIST_GET_REQ();
		req.Page = 1;
		req.PageSize = 0;
		req.MailType_Begin = (int)PROTOCOL.ENUM.MAILBOX_TYPE.All;
		req.MailType_End = (int)PROTOCOL.ENUM.MAILBOX_TYPE.PRODUCT_REWARD;
		req.FirstMailID = 0;
		req.LastMailID = 0;
		req.NextRequest = 0;
		req.Type = 1;
		SendPacket.GetInstance().SendObject( ePACKET_ID.GS_MAILBOX_LIST_GET_REQ, req );
	}

	public void setMailNum( int num )
	{
		m_iMailNum = num;
	}

	public int getMailNum()
	{
		return m_iMailNum;
	}
}
