// Stand-in for the billing server's client library (outside the project). No billing server is
// reached and nothing is ever paid: the public key request is answered with no key and the store's
// item list (ITEMS: the game server's cash kind, the store's product id), and every purchase
// request with CB_ERROR_NFY, each on the next Update. Built into Game (see Game.csproj), beside the
// billing PROTOCOL it uses.
using System.Collections.Generic;

namespace ValtaNix.BillingServer
{
	public class Connector
	{
		private static Connector _instance = null;

		private const string ITEMS = "[Table]\n1\tcom.example.projecttt.cash.1100\n";

		private BillingServerHandler _handler;
		private Queue<object> _answers = new Queue<object>();

		public static Connector Instance
		{
			get { return _instance; }
		}

		public static void Start(string serverName, string serverType, BillingServerHandler handler, string localRoot, string remoteRoot, bool threaded)
		{
			_instance = new Connector();
			_instance._handler = handler;
		}

		public void Update()
		{
			while (_answers.Count > 0)
			{
				object answer = _answers.Dequeue();
				if (answer is PROTOCOL.CB_GETPUBLICKEY_ACK)
				{
					_handler.On_CB_GETPUBLICKEY_ACK((PROTOCOL.CB_GETPUBLICKEY_ACK)answer);
				}
				else
				{
					_handler.On_CB_ERROR_NFY((PROTOCOL.CB_ERROR_NFY)answer);
				}
			}
		}

		private void Unpaid()
		{
			PROTOCOL.CB_ERROR_NFY error = new PROTOCOL.CB_ERROR_NFY();
			error.ErrorMsg = "unpaid";
			_answers.Enqueue(error);
		}

		public void GetPublicKey(string marketType)
		{
			PROTOCOL.CB_GETPUBLICKEY_ACK ack = new PROTOCOL.CB_GETPUBLICKEY_ACK();
			ack.PublicKey = string.Empty;
			ack.ItemList = ITEMS;
			_answers.Enqueue(ack);
		}

		public void GetOTPKey_REQ(int billingType, string hashID, long userSN, string hashIDTarget, long userSNTarget, string marketType, string productID)
		{
			Unpaid();
		}

		public void Verified_REQ(string hashID, long userSN, string serverIdentify, string otpKey, string marketType, string productID, int type, int value, string receipt, string signature)
		{
			Unpaid();
		}

		public void Invetory_REQ(string hashID, long userSN, string serverIdentify, string otpKey, string marketType, string productID, int type, int value, string receipt, string signature)
		{
			Unpaid();
		}

		public void PROMO_NFY(string hashID, long userSN, string serverIdentify, string marketType, string itemID, int type, int value, string receipt, string signature)
		{
		}

		public void LOG_NFY(string hashID, long userSN, string serverIdentify, string marketType, string itemID, int code, string msg)
		{
		}

		public void OFF_NFY()
		{
			_answers.Clear();
		}
	}
}
