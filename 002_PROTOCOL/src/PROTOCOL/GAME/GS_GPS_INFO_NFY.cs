/*
 * Holds a longitude and latitude as two doubles.
 */
namespace PROTOCOL.GAME
{
	public class GS_GPS_INFO_NFY
	{
		public double longitude;
		public double latitude;
	}
}
