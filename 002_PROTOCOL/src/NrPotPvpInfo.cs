/// <summary>
/// PvP score information; INCREASE_SCORE_TYPE is the step of a win that the result's WinnerStep
/// carries, which picks the title the result dialog shows.
/// </summary>
public class NrPotPvpInfo
{
	public enum INCREASE_SCORE_TYPE
	{
		MINIMUM = 0,
		VICTORY,
		PROFECT,
	}
}
