/*
 * Holds the same per-kind step and progress store as the main achievement list. Here, though,
 * table rows are looked up by kind, step and the palace level from CTerritory, and the stored step
 * is first clamped to the table's maximum step for that kind and level. The readers fetch the
 * current-step and next-step rows, prefer the next, and return empty text, 0 or false when neither
 * exists. On top sit completion checks across all kinds, the rule for showing the daily button,
 * and SetEnableButton, which pushes that decision and the count of ready kinds to the main and PvP
 * forms. IsAchievementSiege adds a per-kind check against building capacity.
 */
using ValtaNix;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Per-kind record: Kind, the current Step, and Param, the progress compared against table targets.
/// </summary>
class CDayAchievementInfo
{
    int kind;
    byte step;
    int param;
    public CDayAchievementInfo() { }
    public int Kind
    {
        get { return this.kind; }
        set { this.kind = value; }
    }
    public byte Step
    {
        get { return this.step; }
        set { this.step = value; }
    }
    public int Param
    {
        get { return this.param; }
        set { this.param = value; }
    }
}

class CDayAchievement : NrTSingleton<CDayAchievement>
{
    /// <summary>
    /// One entry per kind; missing kinds read as step 0 and progress 0.
    /// </summary>
    Dictionary<int, CDayAchievementInfo> achievementInfoList = new Dictionary<int, CDayAchievementInfo>();

    CDayAchievement() { }

    public void Clear()
    {
        this.achievementInfoList.Clear();
    }

    public void Add(int i32Kind, byte ui8Step, int i32Param)
    {
        // Re-adding a kind replaces its record; unlike the main list, no kind is excluded.
        if (this.achievementInfoList.ContainsKey(i32Kind))
            this.achievementInfoList.Remove(i32Kind);

        CDayAchievementInfo info = new CDayAchievementInfo();

        if (info != null)
        {
            info.Kind = i32Kind;
            info.Step = ui8Step;
            info.Param = i32Param;

            this.achievementInfoList.Add(i32Kind, info);
        }
    }

    public CDayAchievementInfo Get(int i32Kind)
    {
        CDayAchievementInfo info = null;
        this.achievementInfoList.TryGetValue(i32Kind, out info);

        return info;
    }

    public void SetStep(int i32Kind, byte ui8Step)
    {
        // A missing kind is created with progress 0 before the step is written.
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
        // A missing kind is created at step 0 before the progress is written.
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
        // The table is split by palace level, so the same kind and step can give different rows at
        // different levels.
        int palaceLevel = NrTSingleton<CTerritory>.Instance.GetPalaceLevel();

        CDayAchievementInfo info = NrTSingleton<CDayAchievement>.Instance.Get(kind);
        byte step = ((info == null) ? (byte)0 : info.Step);

        // Clamp the stored step to this level's maximum step: with maximum 3 and a stored step of
        // 5, rows 3 and 4 are requested instead of 5 and 6.
        if (step > (byte)NrTSingleton<TableDayAchievementInfo>.Instance.GetMaxStep(kind, palaceLevel))
            step = (byte)NrTSingleton<TableDayAchievementInfo>.Instance.GetMaxStep(kind, palaceLevel);

        NrDayAchievementInfo data = NrTSingleton<TableDayAchievementInfo>.Instance.Get(kind, step, palaceLevel);
        // The next step's row is preferred; when it is missing the current row is used, and with
        // neither an empty string is returned.
        NrDayAchievementInfo data2 = NrTSingleton<TableDayAchievementInfo>.Instance.Get(kind, (byte)(step + 1), palaceLevel);

        if (data2 == null)
            data2 = data;

        if (data2 == null)
            return string.Empty;

        return data2.Title_Text;
    }

    public string GetStatusText(int kind)
    {
        int palaceLevel = NrTSingleton<CTerritory>.Instance.GetPalaceLevel();

        CDayAchievementInfo info = NrTSingleton<CDayAchievement>.Instance.Get(kind);
        byte step = ((info == null) ? (byte)0 : info.Step);

        if (step > (byte)NrTSingleton<TableDayAchievementInfo>.Instance.GetMaxStep(kind, palaceLevel))
            step = (byte)NrTSingleton<TableDayAchievementInfo>.Instance.GetMaxStep(kind, palaceLevel);

        NrDayAchievementInfo data = NrTSingleton<TableDayAchievementInfo>.Instance.Get(kind, step, palaceLevel);
        NrDayAchievementInfo data2 = NrTSingleton<TableDayAchievementInfo>.Instance.Get(kind, (byte)(step + 1), palaceLevel);

        if (data2 == null)
            data2 = data;

        if (data2 == null)
            return string.Empty;
        return data2.Status_Text;
    }

    public int GetMaxMount(int kind)
    {
        int palaceLevel = NrTSingleton<CTerritory>.Instance.GetPalaceLevel();

        CDayAchievementInfo info = NrTSingleton<CDayAchievement>.Instance.Get(kind);
        byte step = ((info == null) ? (byte)0 : info.Step);

        if (step > (byte)NrTSingleton<TableDayAchievementInfo>.Instance.GetMaxStep(kind, palaceLevel))
            step = (byte)NrTSingleton<TableDayAchievementInfo>.Instance.GetMaxStep(kind, palaceLevel);

        NrDayAchievementInfo data = NrTSingleton<TableDayAchievementInfo>.Instance.Get(kind, step, palaceLevel);
        NrDayAchievementInfo data2 = NrTSingleton<TableDayAchievementInfo>.Instance.Get(kind, (byte)(step + 1), palaceLevel);

        if (data2 == null)
            data2 = data;

        if (data2 == null)
            return 0;

        // Target of the next step, or of the current step when no next row exists; 0 when there is
        // no row at all.
        return data2.Param;
    }

    public int GetPreMount(int kind)
    {
        int palaceLevel = NrTSingleton<CTerritory>.Instance.GetPalaceLevel();

        CDayAchievementInfo info = NrTSingleton<CDayAchievement>.Instance.Get(kind);
        byte step = ((info == null) ? (byte)0 : info.Step);

        if (step > (byte)NrTSingleton<TableDayAchievementInfo>.Instance.GetMaxStep(kind, palaceLevel))
            step = (byte)NrTSingleton<TableDayAchievementInfo>.Instance.GetMaxStep(kind, palaceLevel);

        NrDayAchievementInfo data = NrTSingleton<TableDayAchievementInfo>.Instance.Get(kind, step, palaceLevel);
        NrDayAchievementInfo data2 = NrTSingleton<TableDayAchievementInfo>.Instance.Get(kind, (byte)(step + 1), palaceLevel);

        if (data2 == null)
            data2 = data;

        // Value of the current step's row, the start of the range ending at GetMaxMount; 0 without
        // that row.
        return (data == null ? 0 : data.Param);
    }

    public bool IsComingSoon(int kind)
    {
        int palaceLevel = NrTSingleton<CTerritory>.Instance.GetPalaceLevel();

        CDayAchievementInfo info = NrTSingleton<CDayAchievement>.Instance.Get(kind);
        byte step = ((info == null) ? (byte)0 : info.Step);

        if (step > (byte)NrTSingleton<TableDayAchievementInfo>.Instance.GetMaxStep(kind, palaceLevel))
            step = (byte)NrTSingleton<TableDayAchievementInfo>.Instance.GetMaxStep(kind, palaceLevel);

        NrDayAchievementInfo data = NrTSingleton<TableDayAchievementInfo>.Instance.Get(kind, step, palaceLevel);
        NrDayAchievementInfo data2 = NrTSingleton<TableDayAchievementInfo>.Instance.Get(kind, (byte)(step + 1), palaceLevel);

        if (data2 == null)
            data2 = data;

        // No row for this kind and level means nothing to show.
        if (data2 == null)
            return false;

        int mount = data2.Param;
        int need = data2.Effect_Condition;

        int cur = (info == null) ? 0 : info.Param;

        // True only while progress is at least Effect_Condition and still below the target: need 8
        // and target 10 give true for 9, false for 7 or 10.
        if (cur < need)
            return false;
        if (cur >= mount)
            return false;

        return true;
    }

    public bool IsAllComplete(int kind)
    {
        int palaceLevel = NrTSingleton<CTerritory>.Instance.GetPalaceLevel();

        CDayAchievementInfo info = NrTSingleton<CDayAchievement>.Instance.Get(kind);
        byte step = ((info == null) ? (byte)0 : info.Step);

        if (step > (byte)NrTSingleton<TableDayAchievementInfo>.Instance.GetMaxStep(kind, palaceLevel))
            step = (byte)NrTSingleton<TableDayAchievementInfo>.Instance.GetMaxStep(kind, palaceLevel);

        // After clamping, this is true exactly when the stored step is at or above the level's
        // maximum step.
        if (step < NrTSingleton<TableDayAchievementInfo>.Instance.GetMaxStep(kind, palaceLevel))
            return false;

        return true;
    }

    public bool IsAllComplete()
    {
        // Starts false, so an empty table gives false; otherwise it stops at the first kind that
        // is not at its maximum step.
        bool retValue = false;

        foreach (int key in NrTSingleton<TableDayAchievementInfo>.Instance.GetList().Keys)
        {
            retValue = IsAllComplete(key);

            if (retValue == false)
                break;
        }

        return retValue;
    }

    public bool IsAchievementBasicAllClear()
    {
        bool ret = false;

        // The battle scene always counts as cleared, and any scene other than battle or PvP gives
        // false.
        if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.BATTLE)
            ret = true;
        else if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.PVP)
        {
            // PVP 씬에서 임나 일일과제 기본과제 완료 여부 체크.
            if (NrTSingleton<CPvPAchievementBasic>.Instance.IsAllComplete())
                ret = true;
        }

        return ret;
    }

    public bool IsShowDayAchievementButton()
    {
        // 버튼 노출
        bool ret = false;

        // Shown only when the basic list is cleared for this scene and IsAllComplete() is false,
        // meaning some kind is below its maximum step or the table is empty.
        if (IsAchievementBasicAllClear() && IsAllComplete() == false)
            ret = true;

        return ret;
    }

    public void SetEnableButton()
    {
        bool isShow = IsShowDayAchievementButton();

        // Each form is updated only if it is currently found; both get the same flag and the count
        // of kinds whose step rate has reached 1.
        MainDlg md = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New6");
        if (null != md)
            md.ShowDayAchievementButton(isShow, GetCompletableCnt());

        PVP_MainUIDlg pmd = UIFormManager.Instance.FindUIForm<PVP_MainUIDlg>("PVP_MainUI6");
        if (null != pmd)
            pmd.ShowDayAchievementButton(isShow, GetCompletableCnt());
    }

    public float GetStepRate(int kind)
    {
        int palaceLevel = NrTSingleton<CTerritory>.Instance.GetPalaceLevel();

        CDayAchievementInfo info = NrTSingleton<CDayAchievement>.Instance.Get(kind);
        byte step = ((info == null) ? (byte)0 : info.Step);

        if (step > (byte)NrTSingleton<TableDayAchievementInfo>.Instance.GetMaxStep(kind, palaceLevel))
            step = (byte)NrTSingleton<TableDayAchievementInfo>.Instance.GetMaxStep(kind, palaceLevel);

        NrDayAchievementInfo data = NrTSingleton<TableDayAchievementInfo>.Instance.Get(kind, step, palaceLevel);
        NrDayAchievementInfo data2 = NrTSingleton<TableDayAchievementInfo>.Instance.Get(kind, (byte)(step + 1), palaceLevel);

        if (data2 == null)
            data2 = data;

        if (data2 == null)
            return 0.0f;

        int dataParam = data2.Param;
        int dataPreParam = (data == null) ? 0 : data.Param;

        int infoParam = (info == null) ? 0 : info.Param;

        // Fraction of the way from the current row's value to the next row's: values 10 and 30
        // with progress 20 give 0.5.
        float retParam = (float)(infoParam - dataPreParam) / (float)(dataParam - dataPreParam);

        // When only the current row exists, both values are equal and the zero divisor yields NaN
        // or infinity, which is reported as 0.
        if (float.IsNaN(retParam) || float.IsInfinity(retParam))
            retParam = 0.0f;

        return retParam;
    }

    public int GetCompletableCnt()
    {
        int cnt = 0;

        Dictionary<int, Dictionary<int, Dictionary<byte, NrDayAchievementInfo>>> aList = NrTSingleton<TableDayAchievementInfo>.Instance.GetList();

        foreach (int kind in aList.Keys)
        {
            // A kind counts once its step rate reaches 1; a kind with no next row always rates 0
            // and so is never counted here.
            if (1f > NrTSingleton<CDayAchievement>.Instance.GetStepRate(kind))
                continue;
            cnt++;
        }

        return cnt;
    }

    public int GetOrder(int kind)
    {
        int order = 0;
        // Same lookup as the main list, against the daily form's grid: the first matching
        // TargetKind's Order, else 0.
        SortedDictionary<int, NrPrefabControlInfo> list = NrTSingleton<TablePrefabControl>.Instance.GetList("Day_QuestAchievement_New", "AchievementGrid");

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
        // The palace level is read once and used for every kind in the loop.
        int palaceLevel = NrTSingleton<CTerritory>.Instance.GetPalaceLevel();

        int cnt = 0;

        Dictionary<int, Dictionary<int, Dictionary<byte, NrDayAchievementInfo>>> aList = NrTSingleton<TableDayAchievementInfo>.Instance.GetList();

        foreach (int kind in aList.Keys)
        {
            // Unlike the readers above, the raw stored step is used here without clamping.
            byte nStep = NrTSingleton<CDayAchievement>.Instance.GetStep(kind);
            NrDayAchievementInfo tableAInfo = NrTSingleton<TableDayAchievementInfo>.Instance.Get(kind, (byte)(nStep + 1), palaceLevel);

            if (tableAInfo == null)
                tableAInfo = NrTSingleton<TableDayAchievementInfo>.Instance.Get(kind, nStep, palaceLevel);

            if (tableAInfo == null)
                continue;

            // isMaxStep holds true while the step is below this kind's maximum for the level. A
            // kind counts only then, and only if its progress has reached the goal of the next
            // row, or of the current row when none follows.
            bool isMaxStep = (nStep < NrTSingleton<TableDayAchievementInfo>.Instance.GetMaxStep(kind, palaceLevel)) ? true : false;

            bool isComplete = false;
            int nProgress = NrTSingleton<CDayAchievement>.Instance.GetParam(kind);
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
        if (0 >= GetCompleteCnt())
            isShow = false;

    }

    /// <summary>
    /// Scratch map reused by GetComingSoon and cleared at the start of each call.
    /// </summary>
    Dictionary<int, CDayAchievementInfo> tempAchieveComingSoon = new Dictionary<int, CDayAchievementInfo>();
    public CDayAchievementInfo GetComingSoon(ref int kind, ref byte step)
    {
        Dictionary<int, Dictionary<int, Dictionary<byte, NrDayAchievementInfo>>> aList = NrTSingleton<TableDayAchievementInfo>.Instance.GetList();

        // Returns null without touching the ref arguments when there is no table list.
        if (aList == null)
            return null;

        tempAchieveComingSoon.Clear();

        foreach (int key in aList.Keys)
        {
            bool chk = IsComingSoon(key);

            if (chk != true)
                continue;

            // A kind with no local record is stored with a null value and reported as step 0
            // below.
            tempAchieveComingSoon.Add(key, Get(key));
        }

        if (0 >= tempAchieveComingSoon.Count)
            return null;

        int max = tempAchieveComingSoon.Count;
        // The int overload excludes its upper bound, so rand is one of the positions 0 to max-1.
        // The loop below stops at that position and writes its kind and step to the ref arguments,
        // which stay unchanged when nothing qualifies.
        int rand = UnityEngine.Random.Range(0, max);
        int cnt = 0;
        CDayAchievementInfo info = null;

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
    /// <summary>
    /// 공성전 과제가 활성화 되어야 하는지.. 체크
    /// </summary>
    /// <param name="kind"></param>
    /// <returns></returns>
    public bool IsAchievementSiege(int kind)
    {
        // Any recorded progress for the kind makes it active without the building check.
        int cnt = GetParam(kind);

        if (0 < cnt)
            return true;

        int level = NrTSingleton<CTerritory>.Instance.GetPalaceLevel();

        // For kinds 8 to 25, each block passes its own fixed argument to both MaxCount and
        // GetBuildingCountWithoutBuild and computes the remaining count, floored at 0. The kind is
        // inactive when none remain. Example: a maximum of 3 with 1 built leaves 2 and continues,
        // while 3 or 5 built leaves 0 and returns false.
        if (kind == 8)
        {
            int maxCnt = NrTSingleton<TablePalaceInfo>.Instance.MaxCount(19, level);
            int curCnt = NrTSingleton<CTerritory>.Instance.GetBuildingCountWithoutBuild(19);
            int prevCnt = maxCnt - curCnt < 0 ? 0 : maxCnt - curCnt;

            if (0 >= prevCnt)
                return false;
        }
        if (kind == 9)
        {
            int maxCnt = NrTSingleton<TablePalaceInfo>.Instance.MaxCount(48, level);
            int curCnt = NrTSingleton<CTerritory>.Instance.GetBuildingCountWithoutBuild(48);
            int prevCnt = maxCnt - curCnt < 0 ? 0 : maxCnt - curCnt;

            if (0 >= prevCnt)
                return false;
        }
        if (kind == 10)
        {
            int maxCnt = NrTSingleton<TablePalaceInfo>.Instance.MaxCount(7, level);
            int curCnt = NrTSingleton<CTerritory>.Instance.GetBuildingCountWithoutBuild(7);
            int prevCnt = maxCnt - curCnt < 0 ? 0 : maxCnt - curCnt;

            if (0 >= prevCnt)
                return false;
        }
        if (kind == 11)
        {
            int maxCnt = NrTSingleton<TablePalaceInfo>.Instance.MaxCount(3, level);
            int curCnt = NrTSingleton<CTerritory>.Instance.GetBuildingCountWithoutBuild(3);
            int prevCnt = maxCnt - curCnt < 0 ? 0 : maxCnt - curCnt;

            if (0 >= prevCnt)
                return false;
        }
        if (kind == 12)
        {
            int maxCnt = NrTSingleton<TablePalaceInfo>.Instance.MaxCount(46, level);
            int curCnt = NrTSingleton<CTerritory>.Instance.GetBuildingCountWithoutBuild(46);
            int prevCnt = maxCnt - curCnt < 0 ? 0 : maxCnt - curCnt;

            if (0 >= prevCnt)
                return false;
        }
        if (kind == 13)
        {
            int maxCnt = NrTSingleton<TablePalaceInfo>.Instance.MaxCount(999, level);
            int curCnt = NrTSingleton<CTerritory>.Instance.GetBuildingCountWithoutBuild(999);
            int prevCnt = maxCnt - curCnt < 0 ? 0 : maxCnt - curCnt;

            if (0 >= prevCnt)
                return false;
        }
        if (kind == 14)
        {
            int maxCnt = NrTSingleton<TablePalaceInfo>.Instance.MaxCount(998, level);
            int curCnt = NrTSingleton<CTerritory>.Instance.GetBuildingCountWithoutBuild(998);
            int prevCnt = maxCnt - curCnt < 0 ? 0 : maxCnt - curCnt;

            if (0 >= prevCnt)
                return false;
        }
        if (kind == 15)
        {
            int maxCnt = NrTSingleton<TablePalaceInfo>.Instance.MaxCount(1003, level);
            int curCnt = NrTSingleton<CTerritory>.Instance.GetBuildingCountWithoutBuild(1003);
            int prevCnt = maxCnt - curCnt < 0 ? 0 : maxCnt - curCnt;

            if (0 >= prevCnt)
                return false;
        }
        if (kind == 16)
        {
            int maxCnt = NrTSingleton<TablePalaceInfo>.Instance.MaxCount(1001, level);
            int curCnt = NrTSingleton<CTerritory>.Instance.GetBuildingCountWithoutBuild(1001);
            int prevCnt = maxCnt - curCnt < 0 ? 0 : maxCnt - curCnt;

            if (0 >= prevCnt)
                return false;
        }
        if (kind == 17)
        {
            int maxCnt = NrTSingleton<TablePalaceInfo>.Instance.MaxCount(1002, level);
            int curCnt = NrTSingleton<CTerritory>.Instance.GetBuildingCountWithoutBuild(1002);
            int prevCnt = maxCnt - curCnt < 0 ? 0 : maxCnt - curCnt;

            if (0 >= prevCnt)
                return false;
        }
        if (kind == 18)
        {
            int maxCnt = NrTSingleton<TablePalaceInfo>.Instance.MaxCount(1000, level);
            int curCnt = NrTSingleton<CTerritory>.Instance.GetBuildingCountWithoutBuild(1000);
            int prevCnt = maxCnt - curCnt < 0 ? 0 : maxCnt - curCnt;

            if (0 >= prevCnt)
                return false;
        }
        if (kind == 19)
        {
            int maxCnt = NrTSingleton<TablePalaceInfo>.Instance.MaxCount(997, level);
            int curCnt = NrTSingleton<CTerritory>.Instance.GetBuildingCountWithoutBuild(997);
            int prevCnt = maxCnt - curCnt < 0 ? 0 : maxCnt - curCnt;

            if (0 >= prevCnt)
                return false;
        }
        if (kind == 20)
        {
            int maxCnt = NrTSingleton<TablePalaceInfo>.Instance.MaxCount(2001, level);
            int curCnt = NrTSingleton<CTerritory>.Instance.GetBuildingCountWithoutBuild(2001);
            int prevCnt = maxCnt - curCnt < 0 ? 0 : maxCnt - curCnt;

            if (0 >= prevCnt)
                return false;
        }
        if (kind == 21)
        {
            int maxCnt = NrTSingleton<TablePalaceInfo>.Instance.MaxCount(2002, level);
            int curCnt = NrTSingleton<CTerritory>.Instance.GetBuildingCountWithoutBuild(2002);
            int prevCnt = maxCnt - curCnt < 0 ? 0 : maxCnt - curCnt;

            if (0 >= prevCnt)
                return false;
        }
        if (kind == 22)
        {
            int maxCnt = NrTSingleton<TablePalaceInfo>.Instance.MaxCount(2003, level);
            int curCnt = NrTSingleton<CTerritory>.Instance.GetBuildingCountWithoutBuild(2003);
            int prevCnt = maxCnt - curCnt < 0 ? 0 : maxCnt - curCnt;

            if (0 >= prevCnt)
                return false;
        }
        if (kind == 23)
        {
            int maxCnt = NrTSingleton<TablePalaceInfo>.Instance.MaxCount(49, level);
            int curCnt = NrTSingleton<CTerritory>.Instance.GetBuildingCountWithoutBuild(49);
            int prevCnt = maxCnt - curCnt < 0 ? 0 : maxCnt - curCnt;

            if (0 >= prevCnt)
                return false;
        }
        if (kind == 24)
        {
            int maxCnt = NrTSingleton<TablePalaceInfo>.Instance.MaxCount(42, level);
            int curCnt = NrTSingleton<CTerritory>.Instance.GetBuildingCountWithoutBuild(42);
            int prevCnt = maxCnt - curCnt < 0 ? 0 : maxCnt - curCnt;

            if (0 >= prevCnt)
                return false;
        }
        if (kind == 25)
        {
            int maxCnt = NrTSingleton<TablePalaceInfo>.Instance.MaxCount(13, level);
            int curCnt = NrTSingleton<CTerritory>.Instance.GetBuildingCountWithoutBuild(13);
            int prevCnt = maxCnt - curCnt < 0 ? 0 : maxCnt - curCnt;

            if (0 >= prevCnt)
                return false;
        }
        // Kinds outside 8 to 25, and kinds with room left, are active.
        return true;
    }


}
