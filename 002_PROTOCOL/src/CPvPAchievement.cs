using System.Collections.Generic;

/// <summary>
/// Singleton store of the player's PvP achievement progress, one CPvPAchievementInfo per kind.
/// The rows of a kind's steps come from TablePvPAchievementInfo; a kind has 10 steps.
/// </summary>
class CPvPAchievement : NrTSingleton<CPvPAchievement>
{
	private const byte MAX_STEP = 10;

	Dictionary<int, CPvPAchievementInfo> achievementInfoList = new Dictionary<int, CPvPAchievementInfo>();

	CPvPAchievement() { }

	public void Clear()
	{
		this.achievementInfoList.Clear();
	}

	/// <summary>
	/// Replaces any existing entry for the kind; step 0 means not yet achieved.
	/// </summary>
	public void Add(int i32Kind, byte ui8Step, int i32Param)
	{
		CPvPAchievementInfo info = new CPvPAchievementInfo();
		info.Kind = i32Kind;
		info.Step = ui8Step;
		info.Param = i32Param;

		this.achievementInfoList[i32Kind] = info;
	}

	public CPvPAchievementInfo Get(int i32Kind)
	{
		CPvPAchievementInfo info = null;
		this.achievementInfoList.TryGetValue(i32Kind, out info);

		return info;
	}

	public void SetStep(int i32Kind, byte ui8Step)
	{
		if (this.achievementInfoList.ContainsKey(i32Kind) == false)
			this.Add(i32Kind, ui8Step, 0);

		this.achievementInfoList[i32Kind].Step = ui8Step;
	}

	public byte GetStep(int i32Kind)
	{
		CPvPAchievementInfo info = Get(i32Kind);
		return (info == null) ? (byte)0 : info.Step;
	}

	public void SetParam(int i32Kind, int i32Param)
	{
		if (this.achievementInfoList.ContainsKey(i32Kind) == false)
			this.Add(i32Kind, 0, i32Param);

		this.achievementInfoList[i32Kind].Param = i32Param;
	}

	public int GetParam(int i32Kind)
	{
		CPvPAchievementInfo info = Get(i32Kind);
		return (info == null) ? 0 : info.Param;
	}

	/// <summary>
	/// The table rows of the kind's current step and of the next one; the next is the current at
	/// the last step. Both are null for a kind the table does not hold.
	/// </summary>
	private void GetRows(int kind, out NrPvPAchievementInfo cur, out NrPvPAchievementInfo next)
	{
		byte step = GetStep(kind);

		cur = NrTSingleton<TablePvPAchievementInfo>.Instance.Get(kind, step);
		next = NrTSingleton<TablePvPAchievementInfo>.Instance.Get(kind, (byte)(step + 1));
		if (next == null)
			next = cur;
	}

	/// <summary>
	/// The next step's title, or the current step's at the last step.
	/// </summary>
	public string GetTitle(int kind)
	{
		NrPvPAchievementInfo cur, next;
		GetRows(kind, out cur, out next);

		return (next == null) ? string.Empty : next.TitleText;
	}

	/// <summary>
	/// Target of the next step, or of the current step at the last step.
	/// </summary>
	public int GetMaxMount(int kind)
	{
		NrPvPAchievementInfo cur, next;
		GetRows(kind, out cur, out next);

		return (next == null) ? 0 : next.Param;
	}

	/// <summary>
	/// True while progress is at least the next step's effect_condition and still below its target.
	/// </summary>
	public bool IsComingSoon(int kind)
	{
		NrPvPAchievementInfo cur, next;
		GetRows(kind, out cur, out next);
		if (next == null)
			return false;

		int param = GetParam(kind);

		return next.effect_condition <= param && param < next.Param;
	}

	public bool IsAllComplete(int kind)
	{
		return GetStep(kind) >= MAX_STEP;
	}

	/// <summary>
	/// Fraction of the way from the current step's target to the next; 0 where the two are equal.
	/// </summary>
	public float GetStepRate(int kind)
	{
		NrPvPAchievementInfo cur, next;
		GetRows(kind, out cur, out next);
		if (next == null)
			return 0.0f;

		int preParam = (cur == null) ? 0 : cur.Param;
		float rate = (float)(GetParam(kind) - preParam) / (float)(next.Param - preParam);

		if (float.IsNaN(rate) || float.IsInfinity(rate))
			rate = 0.0f;

		return rate;
	}

	/// <summary>
	/// Position of the kind in the PvP achievement grid's layout; 0 when the layout does not list it.
	/// </summary>
	public int GetOrder(int kind)
	{
		SortedDictionary<int, NrPrefabControlInfo> list = NrTSingleton<TablePrefabControl>.Instance.GetList("PVP_Achievement", "PVP_AchievementGrid_Contents");
		if (list == null)
			return 0;

		foreach (NrPrefabControlInfo data in list.Values)
		{
			if (kind == data.TargetKind)
				return data.Order;
		}

		return 0;
	}

	/// <summary>
	/// Counts kinds not yet at the last step whose progress has reached the next step's target.
	/// </summary>
	public int GetCompleteCnt()
	{
		int cnt = 0;

		foreach (int kind in NrTSingleton<TablePvPAchievementInfo>.Instance.GetList().Keys)
		{
			if (IsAllComplete(kind) == false && GetMaxMount(kind) <= GetParam(kind))
				cnt++;
		}

		return cnt;
	}

	/// <summary>
	/// The notice is forced off when nothing is ready to collect.
	/// </summary>
	public void SetNotice(bool isShow)
	{
		if (0 >= GetCompleteCnt())
			isShow = false;

		NrTSingleton<MenuNoticeManager>.Instance.set_menu_notice(MenuNoticeManager.eNoticeType.PVP_ACHIEVEMENT, isShow);
	}
}
