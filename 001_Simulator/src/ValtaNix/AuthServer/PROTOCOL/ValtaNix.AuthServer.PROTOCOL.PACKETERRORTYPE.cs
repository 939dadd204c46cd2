/*
 * Packet error kinds: send, receive or reconnect.
 */
namespace ValtaNix.AuthServer.PROTOCOL
{
	public enum PACKETERRORTYPE
	{
		SENDERR,
		RECVERR,
		RECONNECTERR
	}
}
