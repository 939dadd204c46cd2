using System.Collections.Generic;

/// <summary>
/// Singleton store of PvP basic task completion, keyed by kind; the tasks and their requirements
/// are the rows of TablePvPAchievementBasic.
/// </summary>
class CPvPAchievementBasic : NrTSingleton<CPvPAchievementBasic>
{
	Dictionary<int, bool> _completeList = new Dictionary<int, bool>();

	CPvPAchievementBasic() { }

	public void Clear()
	{
		_completeList.Clear();
	}

	/// <summary>
	/// Replaces any existing entry for the kind.
	/// </summary>
	public void Add(int kind, bool isComplete)
	{
		_completeList[kind] = isComplete;
	}

	public bool IsComplete(int kind)
	{
		bool isComplete = false;
		_completeList.TryGetValue(kind, out isComplete);

		return isComplete;
	}

	/// <summary>
	/// True only when every task of the table is complete; an empty table gives false.
	/// </summary>
	public bool IsAllComplete()
	{
		bool retValue = false;

		foreach (int key in NrTSingleton<TablePvPAchievementBasic>.Instance.GetKeys())
		{
			retValue = this.IsComplete(key);
			if (retValue == false)
				break;
		}

		return retValue;
	}

	/// <summary>
	/// A task is open when its required task is done (or none, RequireKind 0) and the user has its
	/// required action flag (or none, flag 0). Unknown kinds are never open.
	/// </summary>
	public bool IsEnable(int kind)
	{
		NrPvPAchievementBasic achieveInfo = NrTSingleton<TablePvPAchievementBasic>.Instance.Get(kind);
		if (achieveInfo == null)
			return false;

		bool reqKind = (achieveInfo.RequireKind == 0) || this.IsComplete(achieveInfo.RequireKind);
		bool reqFlag = (achieveInfo.RequireActionFlag == 0) || NrTSingleton<CUser>.Instance.GetActionFlag(achieveInfo.RequireActionFlag);

		return reqKind && reqFlag;
	}

	/// <summary>
	/// The reward is there for an open task not yet complete whose condition action flag is set.
	/// </summary>
	public bool CanGetReward(int kind)
	{
		if (this.IsEnable(kind) == false || this.IsComplete(kind))
			return false;

		NrPvPAchievementBasic achieveInfo = NrTSingleton<TablePvPAchievementBasic>.Instance.Get(kind);

		return NrTSingleton<CUser>.Instance.GetActionFlag(achieveInfo.Condition);
	}
}
