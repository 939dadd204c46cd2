/// <summary>
/// Why an NPC unit is put on the territory; a hunt's monster comes with HUNT.
/// </summary>
public enum NpcDropConditionType
{
	HUNT	= 1,
}
