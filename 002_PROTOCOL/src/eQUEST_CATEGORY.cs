/// <summary>
/// Quest group kinds, the second part of a quest code ("001.01.080" is group 1 of its package).
/// </summary>
public enum eQUEST_CATEGORY : byte
{
	MAIN	= 1,
}
