/// <summary>
/// Quest kinds of the basic package, numbered from 1; ATTENDANCE is the last of them.
/// </summary>
public enum eQUESTKIND : short
{
	ATTENDANCE	= 1,
}
