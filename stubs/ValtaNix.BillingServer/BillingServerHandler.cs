// Stand-in for the billing server's client library (outside the project): the handler the game's
// BSHandler derives from. Built into Game (see Game.csproj), beside the billing PROTOCOL it uses.
namespace ValtaNix.BillingServer
{
	public abstract class BillingServerHandler
	{
		public abstract void OnTEST(PROTOCOL.SU_TEST_ACK packet);

		public abstract void On_CB_GETPUBLICKEY_ACK(PROTOCOL.CB_GETPUBLICKEY_ACK packet);

		public abstract void On_CB_GETOTPKEY_ACK(PROTOCOL.CB_GETOTPKEY_ACK packet);

		public abstract void On_CB_ERROR_NFY(PROTOCOL.CB_ERROR_NFY packet);

		public abstract void On_CB_CONSUME_NFY(PROTOCOL.CB_CONSUME_NFY packet);

		public virtual void Occur_PacketError(PROTOCOL.PACKETERRORTYPE type)
		{
		}

		public abstract void Occur_SettingError(string msg);
	}
}
