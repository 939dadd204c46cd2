/*
 * Records only a completion flag per kind and combines it with rows of TableAchievementBasic and
 * the user's action flags. IsEnable checks a row's prerequisites, and CanGetReward adds that the
 * kind is not yet complete and that the flag named by the row's Condition is set. IsAllComplete
 * walks every table key in turn.
 */
using ValtaNix;
using System.Collections.Generic;
using UnityEngine;

class CAchievementBasicInfo
{
    bool _isComplete = false;
    public CAchievementBasicInfo() { }
    public bool IsComplete
    {
        get { return _isComplete; }
        set { _isComplete = value; }
    }
}

class CAchievementBasic : NrTSingleton<CAchievementBasic>
{
    Dictionary<int, CAchievementBasicInfo> _infoList = new Dictionary<int, CAchievementBasicInfo>();

    CAchievementBasic() { }

    public void Clear()
    {
        _infoList.Clear();
    }

    public void Add(int kind, bool isComplete)
    {
        if(_infoList.ContainsKey(kind))
            _infoList.Remove(kind);

        CAchievementBasicInfo info = new CAchievementBasicInfo();
        if (info != null)
        {
            info.IsComplete = isComplete;

            _infoList.Add(kind, info);
        }
    }

    public bool IsComplete(int kind)
    {
        // Unknown kinds read as not complete.
        if (_infoList.ContainsKey(kind) == false)
            return false;

        return _infoList[kind].IsComplete;
    }

    public bool IsAllComplete()
    {
        // Starts false, so a table with no usable rows also reports false; otherwise it stops at
        // the first incomplete kind.
        bool retValue = false;
        List<int> kindList = new List<int>(NrTSingleton<TableAchievementBasic>.Instance.GetKeys());

        foreach (int key in kindList)
        {
            NrAchievementBasic data = NrTSingleton<TableAchievementBasic>.Instance.Get(key);
            if (data == null)
                continue;
            retValue = this.IsComplete(key);
            if (retValue == false)
                break;
        }

        return retValue;
    }

    public bool IsEnable(int kind)
    {
        bool reqComplete = true;
        bool retValue = false;
        bool retValue2 = false;
        NrAchievementBasic achieveInfo = NrTSingleton<TableAchievementBasic>.Instance.Get(kind);

        if (achieveInfo != null)
        {
            // A RequireKind of 0 means no prerequisite kind, and a RequireActionFlag of 0 means no
            // flag is needed. Both conditions must hold, and a kind with no table row is never
            // enabled.
            if (achieveInfo.RequireKind == 0)
                retValue = true;
            else
                retValue = this.IsComplete(achieveInfo.RequireKind);

            if (achieveInfo.RequireActionFlag == 0L)
                retValue2 = true;
            else
                retValue2 = NrTSingleton<CUser>.Instance.GetActionFlag(achieveInfo.RequireActionFlag);

            retValue = (retValue == true && reqComplete == retValue2);
        }

        return retValue;
    }

    public bool CanGetReward(int kind)
    {
        bool retValue = false;

        bool isEnable = this.IsEnable(kind);
        if (isEnable == false)
            return false;

        // A completed kind returns false; otherwise the result is the user's action flag for the
        // row's Condition.
        bool isComplete = this.IsComplete(kind);
        if (isComplete == true)
            return false;

        NrAchievementBasic achieveInfo = NrTSingleton<TableAchievementBasic>.Instance.Get(kind);
        if (achieveInfo != null)
            retValue = NrTSingleton<CUser>.Instance.GetActionFlag(achieveInfo.Condition);

        return retValue;
    }
}
