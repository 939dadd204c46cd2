/// <summary>
/// Unit kinds the screens name: the two generals the NPC guide never offers for sale, and the
/// special kinds of eCHARKIND.
/// </summary>
public static class NrCharKindInfo
{
	public const int UNIT_KIND_GENERAL_1021 = 1021;
	public const int UNIT_KIND_GENERAL_1022 = 1022;

	/// <summary>
	/// The tables give the defence statue no kind of its own; no unit is it.
	/// </summary>
	public enum eCHARKIND
	{
		AI_CHAR_SPECIAL_DEFENCE_STATUE,
	}
}
