/// <summary>
/// Texts of the "Interface" text table by number: IF_n is text n.
/// </summary>
public enum eTEXTID
{
	IF_2113 = 2113,
}
