/*
 * Kinds of HP gauge; NONE is zero, the enum's default value.
 */
namespace BaseTable
{
	public enum eHpGaugeType
	{
		NONE,
		SOLDIER,
		GENERAL,
		BUILDING,
		PALACE
	}
}
