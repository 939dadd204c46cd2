/*
 * Declares the same fields as GS_MAILBOX_GET_ACK, in the same order and with the same Length
 * values: MailID, the attachments, the sender name, Msg and Result.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_MAILBOX_HISTORY_GET_ACK
	{
		public long MailID;
		public int Cash;
		public int Rice;
		public int Tree;
		public int ItemKind;
		public int UnitKind;
		public int buildTimeSubtract;
		public int i32Exploit;
		public GameDef.eMAIL_TIMESUBTRACT_TYPE timeSubtractType;
		public int MailType;
		[Length(21)]
		public char[] CharName_Send;
		public int ItemNum;
		public int ItemLevel;
		public int UnitNum;
		[Length(201)]
		public char[] Msg;
		public int Result;
	}
}
