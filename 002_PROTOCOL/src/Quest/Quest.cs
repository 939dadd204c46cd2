/*
 * Holds one quest's static data and completion state: its code and the package, group and kind
 * parsed from it, plus rewards, preconditions, missions, follow-up kinds and team display data. It
 * is filled either row by row from a quest table, with QuestGroup.ReadQuest routing each section's
 * rows to ReadInfo, ReadReward, ReadPreCondition, ReadMission or ReadTeamSetting, or in one step
 * from an NrQuestInfo through ParseNrQuestInfo. Queries then check preconditions through a
 * caller-supplied QuestPreCondition and build display text through the text manager and the quest
 * mission table.
 */
using System;
using System.Collections.Generic;
using ValtaNix;
using Row = ValtaNix.NDataReader.Row;

namespace Quest
{
    public class Quest
    {
        public byte PackageKind = 0;
        public byte GroupKind = 0;
        public short Kind = 0;

        private string _Code = string.Empty;
        public string Code { get { return this._Code; } }
        private int _ReadyBattleTime = 0;
        public int ReadyBattleTime { get { return this._ReadyBattleTime; } }
        private long _CoolTime = 0;
        public long CoolTime { get { return this._CoolTime; } set { this._CoolTime = value; } }
        public bool Completed = false;
        public int RewardRice = 0;
        public int TakeRice = 0;
        public int RewardTree = 0;
        public int TakeTree = 0;
        public int TakeStar = 0;

        private List<QuestReward> _Reward = new List<QuestReward>();
        private List<QuestPreConditionData> _PreConditionList = new List<QuestPreConditionData>();
        private List<QuestMissionData> _MissionList = new List<QuestMissionData>();

        /// <summary>
        /// Two follow-up quest kinds, read from columns 5 and 6 or copied from NrQuestInfo.
        /// </summary>
        public int[] NextQuestKind = new int[2];

        #region 팀정보 접속해보지못한 유저가 넘어왔을때 표시하기 위한 정보.
        public int[] Team = new int[5];		// 팀 정보
        public int[] Population_Team = new int[5];	//인구수
        public int[] Rice_Team = new int[5];	//쌀
        public string[] NickName_Team = new string[5];	//닉네임
        public int[] Nation = new int[5];	//ns_def.h의 NATION_PACKAGE_CODE참조
        #endregion

        /// <summary>
        /// Column 0 holds the quest code, and a blank code marks an empty row that is accepted
        /// without changes. Column 1 is not read here.
        /// </summary>
        public bool ReadInfo(Row row)
        {
            string code = string.Empty;
            row.GetColumn(0, ref code);
            if (string.IsNullOrEmpty(code)) return true;
            this._Code = code;

            row.GetColumn(2, ref RewardRice);
            row.GetColumn(3, ref RewardTree);
            row.GetColumn(4, ref _ReadyBattleTime);
            row.GetColumn(5, ref NextQuestKind[0]);
            row.GetColumn(6, ref NextQuestKind[1]);

            if (string.IsNullOrEmpty(_Code))
                return true;

            // The code is split by QuestManager. If any part is zero or less the row fails, though
            // the reward and time values read above stay assigned.
            PackageKind = QuestManager.ParseQuestPackageKind(_Code);
            GroupKind = QuestManager.ParseQuestGroupKind(_Code);
            Kind = QuestManager.ParseQuestKind(_Code);
            if (PackageKind <= 0 || GroupKind <= 0 || Kind <= 0)
            {
                NDebug.LogWarning("[Quest] Read Fail Quest_ReadInfo : {0}", this._Code);
                return false;
            }

            // A negative ready time falls back to 60; zero is kept as read.
            if (_ReadyBattleTime < 0)
                _ReadyBattleTime = 60;

            return true;
        }

        /// <summary>
        /// Column 0 carries the quest code read by the caller, so pre-incrementing i walks columns
        /// 1 to 20, four per array. Only slots 0 to 3 are filled; slot 4 of each five-element array
        /// keeps its default. Every row reports success.
        /// </summary>
        public bool ReadTeamSetting(Row row)
        {
            int i = 0;
            row.GetColumn(++i, ref Team[0]);
            row.GetColumn(++i, ref Team[1]);
            row.GetColumn(++i, ref Team[2]);
            row.GetColumn(++i, ref Team[3]);
            row.GetColumn(++i, ref Population_Team[0]);
            row.GetColumn(++i, ref Population_Team[1]);
            row.GetColumn(++i, ref Population_Team[2]);
            row.GetColumn(++i, ref Population_Team[3]);
            row.GetColumn(++i, ref Rice_Team[0]);
            row.GetColumn(++i, ref Rice_Team[1]);
            row.GetColumn(++i, ref Rice_Team[2]);
            row.GetColumn(++i, ref Rice_Team[3]);
            row.GetColumn(++i, ref NickName_Team[0]);
            row.GetColumn(++i, ref NickName_Team[1]);
            row.GetColumn(++i, ref NickName_Team[2]);
            row.GetColumn(++i, ref NickName_Team[3]);
            row.GetColumn(++i, ref Nation[0]); 
            row.GetColumn(++i, ref Nation[1]); 
            row.GetColumn(++i, ref Nation[2]); 
            row.GetColumn(++i, ref Nation[3]); 
            return true;
        }

        public bool ReadReward(Row row)
        {
            string code = string.Empty;
            string param1 = string.Empty;
            string param2 = string.Empty;

            row.GetColumn(1, ref code);
            row.GetColumn(2, ref param1);
            row.GetColumn(3, ref param2);

            // Column 0 is the quest code, so the reward name and params sit in columns 1 to 3. The
            // name is upper-cased and parsed as a QUESTREWARD member; Enum.Parse throws on an
            // empty or unknown name. The catch turns an empty name into a skipped row and an
            // unknown one into a logged failure.
            try
            {
                this._Reward.Add(new QuestReward((QuestReward.QUESTREWARD)Enum.Parse(typeof(QuestReward.QUESTREWARD), code.ToUpper()), param1, param2));
            }
            catch
            {
                if (string.IsNullOrEmpty(code))
                    return true;

                NDebug.LogWarning("[Quest] Read Fail Quest_ReadReward : {0}", code);
                return false;
            }

            return true;
        }

        public bool ReadPreCondition(Row row)
        {
            string code = string.Empty;
            string param1 = string.Empty;
            string param2 = string.Empty;

            row.GetColumn(1, ref code);
            row.GetColumn(2, ref param1);
            row.GetColumn(3, ref param2);

            // Same column layout and failure handling as ReadReward, parsed as a PRECONDITION
            // member.
            try
            {
                this._PreConditionList.Add(new QuestPreConditionData((QuestPreCondition.PRECONDITION)Enum.Parse(typeof(QuestPreCondition.PRECONDITION), code.ToUpper()), param1, param2));
            }
            catch
            {
                if (string.IsNullOrEmpty(code))
                    return true;

                NDebug.LogWarning("[Quest] Read Fail Quest_ReadPreCondition : {0}", code);
                return false;
            }

            return true;
        }

        public bool ReadMission(Row row)
        {
            string code = string.Empty;
            string param1 = string.Empty;
            string param2 = string.Empty;

            row.GetColumn(1, ref code);
            row.GetColumn(2, ref param1);
            row.GetColumn(3, ref param2);

            // Parsed as a MISSION member and appended in row order, which is the index order
            // GetMission and MissionComment use.
            try
            {
                this._MissionList.Add(new QuestMissionData((QuestMission.MISSION)Enum.Parse(typeof(QuestMission.MISSION), code.ToUpper()), param1, param2));
            }
            catch
            {
                if (string.IsNullOrEmpty(code))
                    return true;

                NDebug.LogWarning("[Quest] Read Fail Quest_ReadMission : {0}", code);
                return false;
            }

            return true;
        }

		public void ParseNrQuestInfo(NrQuestInfo questinfo)
		{
			// Package and group are forced to 0, so the code always has the form 000.00.KKK; kind
			// 7, for example, gives 000.00.007, which GetTitle then uses as its text key.
			this.PackageKind		= 0;
			this.GroupKind			= 0;
			this.Kind				= (short)questinfo.QuestKind;
			
			this._Code				= string.Format("{0:000}.{1:00}.{2:000}", PackageKind, GroupKind, Kind);
			this._ReadyBattleTime	= questinfo.ReadyBattleTime;

			// Preconditions are appended, not replaced, so calling this twice or after
			// ReadPreCondition duplicates them.
			for (int i = 0; i < questinfo.PreConditionList.Count; i++)
			{
				QuestPreConditionData preconditionData = questinfo.PreConditionList[i];
				this._PreConditionList.Add(preconditionData);
			}

			// The loop runs over the source array's length, so questinfo.NextQuestKind must have
			// at most two entries to fit this array.
			for (int i = 0; i < questinfo.NextQuestKind.Length; i++)
			{
				NextQuestKind[i] = questinfo.NextQuestKind[i];
			}

			// A cash reward is added only for a positive amount, and its second parameter is null.
			if (questinfo.i32RewardCash > 0)
				this._Reward.Add(new QuestReward(QuestReward.QUESTREWARD.CASH, questinfo.i32RewardCash.ToString(), null));
			
			// Adds the same DESTROYED mission with 50 and 0 that QuestGroup.ReadQuest gives table
			// quests left without missions.
			AddMission(QuestMission.MISSION.DESTROYED, 50, 0);
		}

        public string GetTitle()
        {
            return ValtaNix.NTextManager.Instance.GetText("QuestTitle", this._Code, string.Empty);
        }

        /// <summary>
        /// The mission entry is found by the code built from the arguments, not from this quest's
        /// own fields. Mission1 is the text key when isContents is true, otherwise Mission2. The
        /// code must exist in TableQuestMission, since the result is dereferenced directly.
        /// </summary>
        public string GetMissionText(byte packagekind, byte groupkind, short questkind, bool isContents)
        {
            string pvpQuestCode = QuestManager.MakeCode(packagekind, groupkind, questkind);

            NrQuestMissionInfo questinfo = NrTSingleton<TableQuestMission>.Instance.Get(pvpQuestCode);
            if (isContents)
                return ValtaNix.NTextManager.Instance.GetText("PvPQuestStory", questinfo.Mission1, string.Empty);

            return ValtaNix.NTextManager.Instance.GetText("PvPQuestStory", questinfo.Mission2, string.Empty);
        }

        /// <summary>
        /// Uses the same lookup as GetMissionText and returns the entry's portrait name.
        /// </summary>
        public string GetFaceName(byte packagekind, byte groupkind, short questkind)
        {
            string pvpQuestCode = QuestManager.MakeCode(packagekind, groupkind, questkind);

            NrQuestMissionInfo questinfo = NrTSingleton<TableQuestMission>.Instance.Get(pvpQuestCode);
            return questinfo.QuestPortrait;
        }


        // 퀘스트 정보
        #region
        public bool IsComplete()
        {
            return this.Completed;
        }

        /// <summary>
        /// Stops at the first precondition the verifier rejects; a quest with no preconditions is
        /// always enabled.
        /// </summary>
        public bool IsEnable(QuestPreCondition preconditioninfo)
        {
            foreach (QuestPreConditionData item in this._PreConditionList)
            {
                if (preconditioninfo.Verify(item.Condition, item.Param1, item.Param2) == false)
                    return false;
            }

            return true;
        }

        public int GetPreConditionCount()
        {
            return this._PreConditionList.Count;
        }

        /// <summary>
        /// The index is read before the verifier is checked, so an out-of-range index throws even
        /// when preconditioninfo is null.
        /// </summary>
        public string PreConditionComment(int index, QuestPreCondition preconditioninfo)
        {
            QuestPreConditionData precondition = this._PreConditionList[index];
            if (preconditioninfo == null)
                return string.Empty;

            return preconditioninfo.Comment(precondition.Condition, precondition.Param1, precondition.Param2);
        }

        /// <summary>
        /// Returns a new array in insertion order that is empty when nothing matches; FindReward
        /// works the same way.
        /// </summary>
        public QuestPreConditionData[] FindPreConditions(QuestPreCondition.PRECONDITION condition)
        {
            List<QuestPreConditionData> preconditionList = new List<QuestPreConditionData>();
            foreach (var item in this._PreConditionList)
            {
                if (item.Condition == condition)
                    preconditionList.Add(item);
            }

            return preconditionList.ToArray();
        }

        public QuestReward[] FindReward(QuestReward.QUESTREWARD reward)
        {
            List<QuestReward> rewardList = new List<QuestReward>();
            foreach (var item in this._Reward)
            {
                if (item.Reward == reward)
                    rewardList.Add(item);
            }

            return rewardList.ToArray();
        }

        public int GetMissionCount()
        {
            return _MissionList.Count;
        }

        public QuestMissionData GetMission(int index)
        {
            return _MissionList[index];
        }

        /// <summary>
        /// The index must lie within the mission list; only a stored null entry yields an empty
        /// string.
        /// </summary>
        public string MissionComment(int index, int count)
        {
            QuestMissionData mission = this._MissionList[index];
            if (mission == null)
                return string.Empty;

            return mission.Comment(count);
        }

        /// <summary>
        /// Parameters are stored as decimal strings, the same form the table columns supply.
        /// </summary>
        public void AddMission(QuestMission.MISSION mission, int param1, int param2)
        {
            this._MissionList.Add(new QuestMissionData(mission, param1.ToString(), param2.ToString()));
        }
        #endregion
    }
}
