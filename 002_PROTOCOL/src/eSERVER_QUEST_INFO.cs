/// <summary>
/// Quest kinds of the main group that the server also keeps track of (the third part of a quest
/// code).
/// </summary>
public enum eSERVER_QUEST_INFO : short
{
	UNIT_GET	= 1,
}
