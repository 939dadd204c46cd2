/// <summary>
/// The skin a created unit's effects use; NONE is the unit's own.
/// </summary>
public enum eSFX_SKIN_TYPE
{
	NONE = 0,
}
