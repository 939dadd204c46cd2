/// <summary>
/// Quest package kinds, the first part of a quest code ("001.01.080" is package 1). Package 0
/// holds the tutorial quests ("000.00.004"), package 1 the main story.
/// </summary>
public enum eQUEST_TYPE : byte
{
	TUTORIAL	= 0,
	MAIN		= 1,
}
