/*
 * Keeps one record per achievement kind holding the current step and progress value, filled
 * through Add, SetStep and SetParam and emptied by Clear. The reading methods pair that record
 * with two rows of TableAchievementInfo: the row for the current step and the row for the next
 * step. They prefer the next row and fall back to the current one when no next row exists. From
 * those rows they derive the title, the status text, target and baseline values, a progress
 * fraction, a count of ready kinds and a random kind that is near its target.
 */
using ValtaNix;
using System;
using System.Collections.Generic;
using UnityEngine;

class CAchievement : NrTSingleton<CAchievement>
{
    /// <summary>
    /// One entry per kind; a missing kind reads as step 0 and progress 0 in the getters below.
    /// </summary>
    Dictionary<int, CAchievementInfo> achievementInfoList = new Dictionary<int, CAchievementInfo>();

    CAchievement() { }

    public void Clear()
    {
        this.achievementInfoList.Clear();
    }

    public void Add(int i32Kind, byte ui8Step, int i32Param)
    {
        // This kind is never stored, so Get returns null for it and the setters below leave it
        // out.
        if (i32Kind == (int)PktAchieveInfo.eAKind.eAK_ACQUISITION_LEADERSHIP)
            return;

        // Adding an existing kind replaces its entry instead of throwing on a duplicate key.
        if (this.achievementInfoList.ContainsKey(i32Kind))
            this.achievementInfoList.Remove(i32Kind);

        CAchievementInfo info = new CAchievementInfo();

        if (info != null)
        {
            info.Kind = i32Kind;
            info.Step = ui8Step;
            info.Param = i32Param;

            this.achievementInfoList.Add(i32Kind, info);
        }
    }

    public CAchievementInfo Get(int i32Kind)
    {
        CAchievementInfo info = null;
        this.achievementInfoList.TryGetValue(i32Kind, out info);

        return info;
    }

    public void SetStep(int i32Kind, byte ui8Step)
    {
        // A new kind is created with progress 0. The second check is needed because Add skips the
        // excluded kind, and indexing that kind would throw.
        if (this.achievementInfoList.ContainsKey(i32Kind) == false)
            this.Add(i32Kind, ui8Step, 0);

        if (this.achievementInfoList.ContainsKey(i32Kind))
            this.achievementInfoList[i32Kind].Step = ui8Step;
    }

    public byte GetStep(int i32Kind)
    {
        if (this.achievementInfoList.ContainsKey(i32Kind))
            return this.achievementInfoList[i32Kind].Step;

        return 0;
    }

    public void SetParam(int i32Kind, int i32Param)
    {
        if (this.achievementInfoList.ContainsKey(i32Kind) == false)
            this.Add(i32Kind, 0, i32Param);

        if (this.achievementInfoList.ContainsKey(i32Kind))
            this.achievementInfoList[i32Kind].Param = i32Param;
    }

    public int GetParam(int i32Kind)
    {
        if (this.achievementInfoList.ContainsKey(i32Kind))
            return this.achievementInfoList[i32Kind].Param;

        return 0;
    }

    public string GetTitle(int kind)
    {
        CAchievementInfo info = NrTSingleton<CAchievement>.Instance.Get(kind);
        // No record means step 0, so the lookups start from the first table rows.
        byte step = ((info == null) ? (byte)0 : info.Step);

        NrAchievementInfo data = NrTSingleton<TableAchievementInfo>.Instance.Get(kind, step);
        // The next step's row is the goal being worked on; without it the current row is used.
        // Example: step 2 shows the title of row 3, or of row 2 when row 3 is absent.
        NrAchievementInfo data2 = NrTSingleton<TableAchievementInfo>.Instance.Get(kind, (byte)(step + 1));

        if (data2 == null)
            data2 = data;

        return data2.TitleText;
    }

    public string GetStatusText(int kind)
    {
        CAchievementInfo info = NrTSingleton<CAchievement>.Instance.Get(kind);
        byte step = ((info == null) ? (byte)0 : info.Step);

        NrAchievementInfo data = NrTSingleton<TableAchievementInfo>.Instance.Get(kind, step);
        NrAchievementInfo data2 = NrTSingleton<TableAchievementInfo>.Instance.Get(kind, (byte)(step + 1));

        if (data2 == null)
            data2 = data;

        return data2.StatusText;
    }
    

    public int GetMaxMount(int kind)
    {
        CAchievementInfo info = NrTSingleton<CAchievement>.Instance.Get(kind);
        byte step = ((info == null) ? (byte)0 : info.Step);

        NrAchievementInfo data = NrTSingleton<TableAchievementInfo>.Instance.Get(kind, step);
        NrAchievementInfo data2 = NrTSingleton<TableAchievementInfo>.Instance.Get(kind, (byte)(step + 1));

        if (data2 == null)
            data2 = data;

        // Target of the next step, or the current step's own value once no next row exists.
        return data2.Param;
    }

    public int GetPreMount(int kind)
    {
        CAchievementInfo info = NrTSingleton<CAchievement>.Instance.Get(kind);
        byte step = ((info == null) ? (byte)0 : info.Step);

        NrAchievementInfo data = NrTSingleton<TableAchievementInfo>.Instance.Get(kind, step);
        NrAchievementInfo data2 = NrTSingleton<TableAchievementInfo>.Instance.Get(kind, (byte)(step + 1));

        if (data2 == null)
            data2 = data;

        // Value of the current step's row, the start of the range that GetMaxMount ends; 0 when
        // that row is missing.
        return data == null ? 0 : data.Param;
    }

    public bool IsComingSoon(int kind)
    {
        CAchievementInfo info = NrTSingleton<CAchievement>.Instance.Get(kind);
        byte step = ((info == null) ? (byte)0 : info.Step);

        NrAchievementInfo data = NrTSingleton<TableAchievementInfo>.Instance.Get(kind, step);
        NrAchievementInfo data2 = NrTSingleton<TableAchievementInfo>.Instance.Get(kind, (byte)(step + 1));

        if (data2 == null)
            data2 = data;

        int mount = data2.Param;
        int need = data2.effect_condition;

        int cur = (info == null) ? 0 : info.Param;

        // True only while progress lies in [need, target): with need 8 and target 10, progress 9
        // gives true, while 7 or 10 give false.
        if (cur < need)
            return false;
        if (cur >= mount)
            return false;

        return true;
    }

    public bool IsAllComplete(int kind)
    {
        CAchievementInfo info = NrTSingleton<CAchievement>.Instance.Get(kind);
        byte step = ((info == null) ? (byte)0 : info.Step);

        // Only the stored step matters here: any kind at or above MAX_ACHIEVEMENT_STEP counts as
        // fully done, whatever its progress.
        if (step < DEFINE.GameDefine.MAX_ACHIEVEMENT_STEP)
            return false;

        return true;
    }

    public float GetStepRate(int kind)
    {
        CAchievementInfo info = NrTSingleton<CAchievement>.Instance.Get(kind);
        byte step = ((info == null) ? (byte)0 : info.Step);

        NrAchievementInfo data = NrTSingleton<TableAchievementInfo>.Instance.Get(kind, step);
        NrAchievementInfo data2 = NrTSingleton<TableAchievementInfo>.Instance.Get(kind, (byte)(step + 1));

        if (data2 == null)
            data2 = data;

        int dataParam = data2.Param;
        int dataPreParam = (data == null) ? 0 : data.Param;

        int infoParam = (info == null) ? 0 : info.Param;

        // Fraction of the way from the current step's value to the next step's: values 10 and 30
        // with progress 20 give (20-10)/(30-10) = 0.5; it can fall below 0 or exceed 1.
        float retParam = (float)(infoParam - dataPreParam) / (float)(dataParam - dataPreParam);

        // When no next row exists both values are equal, so dividing by zero yields NaN or
        // infinity, which is reported as 0.
        if (float.IsNaN(retParam) || float.IsInfinity(retParam))
            retParam = 0.0f;

        return retParam;
    }

    public int GetOrder(int kind)
    {
        int order = 0;
        // Scans the control entries of the named form and grid and returns the Order of the first
        // entry whose TargetKind matches, or 0.
        SortedDictionary<int, NrPrefabControlInfo> list = NrTSingleton<TablePrefabControl>.Instance.GetList("QuestAchievement_New2", "AchievementGrid");

        if (list == null)
            return 0;

        foreach (NrPrefabControlInfo data in list.Values)
        {
            if (kind == data.TargetKind)
            {
                order = data.Order;
                break;
            }
        }

        return order;
    }

    public int GetCompleteCnt()
    {
        int cnt = 0;

        Dictionary<int, Dictionary<byte, NrAchievementInfo>> aList = NrTSingleton<TableAchievementInfo>.Instance.GetList();

        foreach (int key11 in aList.Keys)
        {
            if (key11 == (int)PktAchieveInfo.eAKind.eAK_SIEGE_WIN || key11 == (int)PktAchieveInfo.eAKind.eAK_LERACHIEVE_BUILD_COOLTIME)
                continue;

            byte nStep = NrTSingleton<CAchievement>.Instance.GetStep(key11);
            NrAchievementInfo tableAInfo = NrTSingleton<TableAchievementInfo>.Instance.Get(key11, (byte)(nStep + 1));

            if (tableAInfo == null)
                tableAInfo = NrTSingleton<TableAchievementInfo>.Instance.Get(key11, nStep);

            if (tableAInfo == null)
                continue;

            // isMaxStep holds true while the step is below MAX_ACHIEVEMENT_STEP. A kind is counted
            // only then, and only if its progress has reached the goal of the next row, or of the
            // current row when none follows.
            bool isMaxStep = (nStep < DEFINE.GameDefine.MAX_ACHIEVEMENT_STEP) ? true : false;

            bool isComplete = false;
            int nProgress = NrTSingleton<CAchievement>.Instance.GetParam(key11);
            int nGoal = tableAInfo.Param;

            if (nGoal <= nProgress)
                isComplete = true;
            else
                isComplete = false;

            if (isMaxStep && isComplete)
                cnt++;
        }

        return cnt;
    }

    public void SetNotice(bool isShow)
    {
        // With nothing ready the notice is hidden even if the caller asked to show it.
        if (0 >= GetCompleteCnt())
            isShow = false;

        NrTSingleton<MenuNoticeManager>.Instance.set_menu_notice(MenuNoticeManager.eNoticeType.ACHIEVEMENT, isShow);
    }

    Dictionary<int, CAchievementInfo> tempAchieveComingSoon = new Dictionary<int, CAchievementInfo>();
    public CAchievementInfo GetComingSoon(ref int kind, ref byte step)
    {
        Dictionary<int, Dictionary<byte, NrAchievementInfo>> aList = NrTSingleton<TableAchievementInfo>.Instance.GetList();

        if (aList == null)
            return null;

        tempAchieveComingSoon.Clear();

        foreach (int key in aList.Keys)
        {
            bool chk = IsComingSoon(key);

            if (chk != true)
                continue;

            // The value is null for a kind with no local record; such a kind still qualifies when
            // its need is 0 or less and its target is above 0.
            tempAchieveComingSoon.Add(key, Get(key));
        }

        if (0 >= tempAchieveComingSoon.Count)
            return null;

        int max = tempAchieveComingSoon.Count;
        // The int overload of Random.Range excludes its upper bound, so rand is one of the
        // candidate positions 0 to max-1.
        int rand = UnityEngine.Random.Range(0, max);
        int cnt = 0;
        CAchievementInfo info = null;

        // Walks the candidates in enumeration order and stops at position rand, writing its kind
        // and step (0 for a null record) to the ref arguments; these stay untouched when nothing
        // qualified.
        foreach (int key in tempAchieveComingSoon.Keys)
        {
            kind = key;
            step = ((tempAchieveComingSoon[key] == null) ? (byte)0 : tempAchieveComingSoon[key].Step);
            info = tempAchieveComingSoon[key];

            if (rand == cnt)
                break;

            cnt++;
        }

        return info;
    }
}
