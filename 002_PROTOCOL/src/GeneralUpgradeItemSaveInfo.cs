/// <summary>
/// The state byte of a general's upgrade item order (GeneralUpgradeItemInfo.GetState): 0 while the
/// order waits for its item, STATE_USEEND once the item has been given and used up.
/// </summary>
public class GeneralUpgradeItemSaveInfo
{
	public enum SAVE_STATE
	{
		STATE_USEEND = 1,
	}
}
