/*
 * Holds one quest group: its code, recommended level range, rewards, preconditions and the quests
 * it contains, keyed by quest kind and kept in line order. Loading takes two steps. The static
 * ReadData builds a group from a group table whose [TableLine] rows create empty Quest objects and
 * fix their order. ReadQuest then reads a quest table and routes each row to the already created
 * Quest whose kind matches the row's code, dropping rows for kinds missing from the line, so
 * ReadData must come first. The dictionary and QuestLine must hold the same kinds, and ReadLine
 * and AddQuest add to both together.
 */
using System;
using System.Collections.Generic;
using ValtaNix;
using Row = ValtaNix.NDataReader.Row;

namespace Quest
{
    public class QuestGroup
    {
        public byte PackageKind = 0;
        public byte Kind = 0;

        private string _Code = string.Empty;

        public string ImageKey = string.Empty;
        public short Recommand_MiniLevel = 0;	// 추천 레벨 하한
        public short Recommand_MaxLevel = 0;	// 추천 레벨 상한

        private List<QuestReward> _Reward = new List<QuestReward>();
        private List<QuestPreConditionData> _PreConditionList = new List<QuestPreConditionData>();
        private Dictionary<short, Quest> _QuestInfoList = new Dictionary<short, Quest>();
        public List<short> QuestLine = new List<short>();

        /// <summary>
        /// A blank code is an empty row. Fields are assigned before validation, so a rejected code
        /// still overwrites the image key and levels. Package and group parts must both be above
        /// zero; the quest part is not checked here.
        /// </summary>
        public bool ReadInfo(Row row)
        {
            string code = string.Empty;
            row.GetColumn(0, ref code);
            if (string.IsNullOrEmpty(code)) return true;
            this._Code = code;

            row.GetColumn(1, ref ImageKey);
            row.GetColumn(2, ref Recommand_MiniLevel);
            row.GetColumn(3, ref Recommand_MaxLevel);

            this.PackageKind = QuestManager.ParseQuestPackageKind(this._Code);
            this.Kind = QuestManager.ParseQuestGroupKind(this._Code);
            if (this.PackageKind <= 0 || this.Kind <= 0)
            {
                NDebug.LogWarning("[Quest] Read Fail - QuestGroup_ReadInfo : {0}", this._Code);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Group tables have no per-quest code column, so the reward name and params sit in columns
        /// 0 to 2, one lower than in Quest.ReadReward. Empty names are skipped and unknown ones are
        /// logged as failures.
        /// </summary>
        public bool ReadReward(Row row)
        {
            string code = string.Empty;
            string param1 = string.Empty;
            string param2 = string.Empty;

            row.GetColumn(0, ref code);
            row.GetColumn(1, ref param1);
            row.GetColumn(2, ref param2);

            try
            {
                this._Reward.Add(new QuestReward((QuestReward.QUESTREWARD)Enum.Parse(typeof(QuestReward.QUESTREWARD), code.ToUpper()), param1, param2));
            }
            catch
            {
                if (string.IsNullOrEmpty(code))
                    return true;

                NDebug.LogWarning("[Quest] Read Fail - QuestGroup_ReadReward : {0}", code);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same layout and handling as ReadReward, parsed as a PRECONDITION member; IsEnable needs
        /// all of these to pass.
        /// </summary>
        public bool ReadPreCondition(Row row)
        {
            string code = string.Empty;
            string param1 = string.Empty;
            string param2 = string.Empty;

            row.GetColumn(0, ref code);
            row.GetColumn(1, ref param1);
            row.GetColumn(2, ref param2);

            try
            {
                this._PreConditionList.Add(new QuestPreConditionData((QuestPreCondition.PRECONDITION)Enum.Parse(typeof(QuestPreCondition.PRECONDITION), code.ToUpper()), param1, param2));
            }
            catch
            {
                if (string.IsNullOrEmpty(code))
                    return true;

                NDebug.LogWarning("[Quest] Read Fail QuestGroup_ReadPreCondition : {0}", code);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Each row registers one quest kind, with its cool time from column 1, in the order the
        /// rows appear; that order is what GetQuestKindByIndex and GetQuestList return. Only the
        /// kind part of the code is used. A non-positive kind fails the row, and so does a kind
        /// already registered, which keeps the first entry and its cool time.
        /// </summary>
        public bool ReadLine(Row row)
        {
            string code = string.Empty;
            long coolTime = 0;

            row.GetColumn(0, ref code);
            row.GetColumn(1, ref coolTime);

            if (string.IsNullOrEmpty(code)) return true;

            short kind = QuestManager.ParseQuestKind(code);
            if (kind <= 0)
            {
                NDebug.LogWarning("[Quest] Read Fail - QuestGroup_ReadLine : {0}", code);
                return false;
            }

            if (!this._QuestInfoList.ContainsKey(kind))
                this._QuestInfoList.Add(kind, new Quest());
            else
            {
                NDebug.LogWarning("[Quest] Read Fail - QuestGroup_ReadLine : {0}", code);
                return false;
            }

            if (!this.QuestLine.Contains(kind))
                this.QuestLine.Add(kind);
            else
            {
                NDebug.LogWarning("[Quest] Read Fail - QuestGroup_ReadLine : {0}", code);
                return false;
            }

            if (this._QuestInfoList.ContainsKey(kind))
                this._QuestInfoList[kind].CoolTime = coolTime;

            return true;
        }

        /// <summary>
        /// Each section is optional and read in this fixed order. A failing row is only logged and
        /// reading goes on, so a group is always returned, possibly with default fields. Every
        /// non-blank [TableInfo] row overwrites the group's info, so the last one wins.
        /// </summary>
        public static QuestGroup ReadData(NDataReader dr)
        {
            QuestGroup group = new QuestGroup();

            if (dr.BeginSection("[TableInfo]"))
            {
                foreach (Row row in dr)
                {
                    if (!group.ReadInfo(row))
                        NDebug.LogWarning("[Quest] Read Fail - {0}", dr.FileName);
                }
            }

            if (dr.BeginSection("[TableReward]"))
            {
                foreach (Row row in dr)
                {
                    if (!group.ReadReward(row))
                        NDebug.LogWarning("[Quest] Read Fail - {0}", dr.FileName);
                }
            }

            if (dr.BeginSection("[TablePreCondition]"))
            {
                foreach (Row row in dr)
                {
                    if (!group.ReadPreCondition(row))
                        NDebug.LogWarning("[Quest] Read Fail - {0}", dr.FileName);
                }
            }

            if (dr.BeginSection("[TableLine]"))
            {
                foreach (Row row in dr)
                {
                    if (!group.ReadLine(row))
                        NDebug.LogWarning("[Quest] Read Fail - {0}", dr.FileName);
                }
            }

            return group;
        }


        /// <summary>
        /// code and begin are shared across all sections. A row is resolved to a Quest only when
        /// its code differs from the previous non-blank row's, so consecutive rows of one quest
        /// reuse the lookup, and the last code of one section carries into the next. Rows with
        /// codes A, A, B are resolved twice.
        /// </summary>
        public void ReadQuest(NDataReader dr)
        {
            string code = string.Empty;
            string begin = string.Empty;
            Quest quest = null;

            if (dr.BeginSection("[TableInfo]"))
            {
                foreach (Row row in dr)
                {
                    row.GetColumn(0, ref code);
                    if (!string.IsNullOrEmpty(code))
                    {
                        if (!begin.Equals(code))
                        {
                            // Only the kind part selects the quest; the package and group parts of
                            // the row code are not compared with this group. A kind not in the
                            // line gets null from GetQuest, and its rows are skipped without a
                            // warning.
                            short kind = QuestManager.ParseQuestKind(code);
                            if (kind > 0)
                                quest = this.GetQuest(kind);
                            else
                            {
                                NDebug.LogWarning(string.Format("[Quest] Read Fail - QuestInfo_TableInfo : {0}", code));
                                quest = null;
                            }
                        }

                        if (quest != null && !quest.ReadInfo(row))
                            NDebug.LogWarning(string.Format("[Quest] Read Fail - QuestInfo_TableInfo : {0}", code));

                        begin = code;
                    }
                }
            }

            if (dr.BeginSection("[TableReward]"))
            {
                foreach (Row row in dr)
                {
                    row.GetColumn(0, ref code);
                    if (!string.IsNullOrEmpty(code))
                    {
                        if (!begin.Equals(code))
                        {
                            short kind = QuestManager.ParseQuestKind(code);
                            if (kind > 0)
                                quest = this.GetQuest(kind);
                            else
                            {
                                NDebug.LogWarning(string.Format("[Quest] Read Fail - QuestInfo_TableReward : {0}", code));
                                quest = null;
                            }
                        }

                        if (quest != null && !quest.ReadReward(row))
                            NDebug.LogWarning(string.Format("[Quest] Read Fail - QuestInfo_TableInfo : {0}", code));

                        begin = code;
                    }
                }
            }

            if (dr.BeginSection("[TablePreCondition]"))
            {
                foreach (Row row in dr)
                {
                    row.GetColumn(0, ref code);
                    if (!string.IsNullOrEmpty(code))
                    {
                        if (!begin.Equals(code))
                        {
                            short kind = QuestManager.ParseQuestKind(code);
                            if (kind > 0)
                                quest = this.GetQuest(kind);
                            else
                            {
                                NDebug.LogWarning(string.Format("[Quest] Read Fail - QuestInfo_TalePreCondition : {0}", code));
                                quest = null;
                            }
                        }

                        if (quest != null && !quest.ReadPreCondition(row))
                            NDebug.LogWarning(string.Format("[Quest] Read Fail - QuestInfo_TableInfo : {0}", code));

                        begin = code;
                    }
                }
            }

            if (dr.BeginSection("[TableMission]"))
            {
                foreach (Row row in dr)
                {
                    row.GetColumn(0, ref code);
                    if (!string.IsNullOrEmpty(code))
                    {
                        if (!begin.Equals(code))
                        {
                            short kind = QuestManager.ParseQuestKind(code);
                            if (kind > 0)
                                quest = this.GetQuest(kind);
                            else
                            {
                                NDebug.LogWarning(string.Format("[Quest] Read Fail - QuestInfo_TaleMission : {0}", code));
                                quest = null;
                            }
                        }

                        if (quest != null && !quest.ReadMission(row))
                            NDebug.LogWarning(string.Format("[Quest] Read Fail - QuestInfo_TableInfo : {0}", code));

                        begin = code;
                    }
                }
            }

            // This runs after [TableMission], so only quests still without a mission get the
            // default DESTROYED mission with 50 and 0. It walks QuestLine, so every registered
            // quest is covered.
            for (int i = 0; i < this.GetQuestCount(); i++)
            {
                short kind = this.GetQuestKindByIndex(i);
                Quest quests = this.GetQuest(kind);
                if (quests == null) continue;
                if (quests.GetMissionCount() <= 0)
                    quests.AddMission(QuestMission.MISSION.DESTROYED, 50, 0);
            }


            #region 팀정보
            if (dr.BeginSection("[TableTeamSetting]")) //팀 정보 
            {
                foreach (Row row in dr)
                {
                    row.GetColumn(0, ref code);
                    if (!string.IsNullOrEmpty(code))
                    {
                        if (!begin.Equals(code))
                        {
                            byte packageKind = QuestManager.ParseQuestPackageKind(code);
                            byte kind = QuestManager.ParseQuestGroupKind(code);
                            short quest_kind = QuestManager.ParseQuestKind(code);
                            // Team rows are accepted only when the package part exceeds 10 and the
                            // kind part is positive; the group part is parsed but not checked.
                            if (packageKind > 10 && quest_kind > 0)
                            { quest = GetQuest(quest_kind); }
                            else
                            {
                                NDebug.LogWarning(string.Format("[Quest] Read Fail - QuestInfo_TableTeamSetting : {0}", code));
                                quest = null;
                            }
                        }

                        if (quest != null && !quest.ReadTeamSetting(row))
                            NDebug.LogWarning(string.Format("[Quest] Read Fail - QuestInfo_TableInfo : {0}", code));

                        begin = code;
                    }
                }
            }
            #endregion
        }

        public int GetQuestCount()
        {
            return this.QuestLine.Count;
        }

        /// <summary>
        /// Returns -1 when the kind is not in the line.
        /// </summary>
        public int GetQuestIndexByKind(short questkind)
        {
            return this.QuestLine.IndexOf(questkind);
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException for an index outside 0 to GetQuestCount() - 1.
        /// </summary>
        public short GetQuestKindByIndex(int questlineindex)
        {
            return this.QuestLine[questlineindex];
        }

        /// <summary>
        /// A kind that already exists is ignored silently, which keeps the first quest and leaves
        /// the dictionary and QuestLine in step.
        /// </summary>
        public void AddQuest(short kind, Quest quest)
        {
            if (!this._QuestInfoList.ContainsKey(kind))
            {
                this._QuestInfoList.Add(kind, quest);
                this.QuestLine.Add(kind);
            }
        }

        /// <summary>
        /// Returns null for unregistered kinds; ReadQuest relies on this to skip rows.
        /// </summary>
        public Quest GetQuest(short questkind)
        {
            if (this._QuestInfoList.ContainsKey(questkind))
                return this._QuestInfoList[questkind];

            return null;
        }

        public string GetTitle()
        {
            return ValtaNix.NTextManager.Instance.GetText("QuestTitle", this._Code, string.Empty);
        }

        /// <summary>
        /// Returns a copy, so changing the array does not alter the line.
        /// </summary>
        public short[] GetQuestList()
        {
            return QuestLine.ToArray();
        }

        public bool IsEnable(QuestPreCondition preconditioninfo)
        {
            foreach (var item in this._PreConditionList)
            {
                if (preconditioninfo.Verify(item.Condition, item.Param1, item.Param2) == false)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// True only when every stored quest is complete. Null entries are skipped, and a group
        /// with no quests counts as complete.
        /// </summary>
        public bool IsComplete()
        {
            foreach (var item in this._QuestInfoList.Values)
            {
                if (item == null) continue;

                if (item.IsComplete() == false)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Sums TakeStar over all quests; an empty group gives 0.
        /// </summary>
        public int GetTakenQuestStart()
        {
            int star = 0;
            foreach (var item in this._QuestInfoList.Values)
            {
                if (item == null) continue;
                star += item.TakeStar;
            }

            return star;
        }
    }
}
