/*
 * Holds one int, the day's play time in minutes.
 */
namespace PROTOCOL.GAME
{
	public class GS_DAYPLAYTIME_NFY
	{
		public int DayPlayTime_Minute;
	}
}
