using System.Collections.Generic;

/// <summary>
/// Click locks for PvP buttons that send a request: a button is locked when pressed and released
/// when the server's answer arrives, so a second press meanwhile sends nothing. A lock is an int id:
/// a PvP_BtnType value or a number the screen keeps itself.
/// </summary>
public class PVP_ButtonManager : NrTSingleton<PVP_ButtonManager>
{
	public enum PvP_BtnType
	{
		MISSION_BUTTON = 1,		// PVP_MainUI's buttons; released when the opened screen is done
		REWARD_CHECK = 2,		// achievement reward
		GUILDBATTLE_JOIN = 3,	// guild battle join, user join and result
	}

	HashSet<int> _checked = new HashSet<int>();

	PVP_ButtonManager()
	{
	}

	public void Set_ButtonCheck(int id)
	{
		_checked.Add(id);
	}

	public bool Is_ButtonCheck(int id)
	{
		return _checked.Contains(id);
	}

	public void Release_ButtonCheck(int id)
	{
		_checked.Remove(id);
	}

	/// <summary> True when the button is already locked; otherwise locks it and gives false. </summary>
	public bool Is_AlreadyClick(int id)
	{
		if (_checked.Contains(id))
			return true;

		_checked.Add(id);
		return false;
	}
}
