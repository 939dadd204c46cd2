/*
 * Spawns a map's buff objects in a battle room and respawns them by timed and weather conditions.
 * The constructor reads the map's semicolon-separated buff object kinds into BuffObject entries.
 * Update, throttled to once per second, asks CheckRegenCondition of each entry and calls
 * MakeBuffObject when it passes. While an entry's unit is alive nothing happens. Once it is gone,
 * SetRegenCondition rolls that cycle's spawn times and CheckRegenCondition waits for them, plus a
 * weather ending where configured. MakeBuffObject then creates the unit and clears regenCheck, so
 * the next cycle rolls new times.
 */
using System.Collections.Generic;
using BaseTable;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Simulator
{
    public class BattleBuffObject
    {
        /// <summary>
        /// Per-entry spawn state: the table row, the unit currently spawned (null before the first
        /// spawn) and the rolled spawn times, which start at -1.
        /// </summary>
        public class BuffObject
        {
            public NrPvpBuffObject buffData;
            public BattleUnit buffUnit;
            /// <summary>
            /// True while the current cycle's times are rolled. SetRegenCondition sets it and
            /// MakeBuffObject clears it.
            /// </summary>
            public bool regenCheck = false;
            public float firstMakeTime = -1f;
            public float lastMakeTime = -1f;
        }
        private const float updateInterval = 1f; // 최소 1.0초 간격으로 업데이트 한다.
        
        private float elapsedTime;
        private SimBattleRoom battleRoom;
        private float lastUpdateTime = 0f;
        private List<BuffObject> buffObjectList = new List<BuffObject>();
        
        public BattleBuffObject(SimBattleRoom _battleroom, int mapKind)
        {
            battleRoom = _battleroom;
            SetMapBattleObject(mapKind);
        }

        public void SetMapBattleObject(int mapKind)
        {
            NrPvpMapInfo info = TablePvpMapInfo.Instance.Get(mapKind);
            if (info == null) return;
            SetBuffObject(info.buffObject);
        }
        
        /// <summary>
        /// Replaces the whole list. Every piece must parse as an integer, so an empty piece, such
        /// as from a trailing ';', makes int.Parse throw. Kinds ≤ 0 and kinds missing from the
        /// table are skipped; for example "3;0;5" yields entries for 3 and 5 if both exist.
        /// </summary>
        public void SetBuffObject(string _strBuffObject)
        {
            string[] str = _strBuffObject.Split(';');
            buffObjectList.Clear();
            for (int i = 0; i < str.Length; i++)
            {
                int objKind = int.Parse(str[i]);
                if (objKind <= 0)
                    continue;
                NrPvpBuffObject buffObj = TablePvpBuffObject.Instance.Get(objKind);
                if (buffObj != null)
                {
                    BuffObject newBuffObject = new BuffObject();
                    newBuffObject.buffData = buffObj;
                    buffObjectList.Add(newBuffObject);
                }
            }
        }
        
        public void Update(float _elapsedTime)
        {
            elapsedTime = _elapsedTime;

            // Example: a pass at 10.2 sets lastUpdateTime to 11.2, and calls before then return at
            // once.
            if (lastUpdateTime > elapsedTime)
                return;
            
            lastUpdateTime = elapsedTime + updateInterval;

            for (int i = 0; i < buffObjectList.Count; i++)
            {
                BuffObject buffObj = buffObjectList[i];
                if (CheckRegenCondition(buffObj))
                    MakeBuffObject(buffObj);
            }
        }

        /// <summary>
        /// Rolls times once per spawn cycle. FirstTime is an absolute time: value plus a random
        /// offset up to value2, so value 60 and value2 10 gives about 60–70. CoolTime is now +
        /// value + a random offset, skipped while firstMakeTime is still ahead, so the first spawn
        /// waits only on FirstTime. List order matters, because the CoolTime test reads
        /// firstMakeTime as set by any earlier FirstTime entry.
        /// </summary>
        public void SetRegenCondition(BuffObject buffObj)
        {
            if (buffObj.regenCheck == true)
                return;
            buffObj.regenCheck = true;
            
            for (int i = 0; i < buffObj.buffData.regenConditionList.Count; i++)
            {
                NrPvpBuffObject.regenCon buffRegenInfo = buffObj.buffData.regenConditionList[i];

                if (buffRegenInfo.regenType == NrPvpBuffObject.eRegenType.FirstTime)
                {
                    buffObj.firstMakeTime = buffRegenInfo.value + battleRoom.simRandom.Range(0f, buffRegenInfo.value2);
                    continue;
                }
                else if (buffRegenInfo.regenType == NrPvpBuffObject.eRegenType.CoolTime)
                {
                    if (SyncData.IsT1OverT2(buffObj.firstMakeTime, elapsedTime))
                        continue;
                    buffObj.lastMakeTime = elapsedTime + buffRegenInfo.value + battleRoom.simRandom.Range(0f, buffRegenInfo.value2);
                    continue;
                }
                else if (buffRegenInfo.regenType == NrPvpBuffObject.eRegenType.AfterWeather)
                {
                    // 날씨 변화 있을 때 해당 날씨 이후부터 계산함. 변화가 없으면 날씨 끝났을 때부터 계산
                    continue;
                }
            }
        }

        /// <summary>
        /// A live buff unit blocks respawn outright. Otherwise every listed condition must pass:
        /// the rolled times must be reached, and an AfterWeather condition needs at least one of
        /// its weather categories to have ended before now.
        /// </summary>
        public bool CheckRegenCondition(BuffObject buffObj)
        {
            if (GameDef.IsTargetLive(buffObj.buffUnit))
                return false;
            
            SetRegenCondition(buffObj);
            
            for (int i = 0; i < buffObj.buffData.regenConditionList.Count; i++)
            {
                NrPvpBuffObject.regenCon buffRegenInfo = buffObj.buffData.regenConditionList[i];
                
                if (buffRegenInfo.regenType == NrPvpBuffObject.eRegenType.FirstTime)
                {
                    if (buffObj.firstMakeTime > elapsedTime)
                        return false;
                    continue;
                }
                else if (buffRegenInfo.regenType == NrPvpBuffObject.eRegenType.CoolTime)
                {
                    if (buffObj.lastMakeTime > elapsedTime)
                        return false;
                    continue;
                }
                else if (buffRegenInfo.regenType == NrPvpBuffObject.eRegenType.AfterWeather)
                {
                    // 카테고리 번호로 날씨값을 들고있는다.
                    bool checkWeather = true;
                    for (int j = 0; j < buffRegenInfo.valueList.Count; ++j)
                    {
                        int category = buffRegenInfo.valueList[j];
                        float weatherEndTime = battleRoom.battleWeather.GetWeatherEndTime(category);
                        // -1이면 종료 기록(날씨 정보 아직 서버에서 받지 않아)이 없거나, 종료되지 않은 날씨임..
                        if (weatherEndTime > 0 && weatherEndTime < elapsedTime)
                        {
                            checkWeather = false;
                            // 날씨 끝난 것 체크했으니 다음에는 체크 안하도록.. -1로..
                            battleRoom.battleWeather.SetWeatherEndTime(category, -1f);
                            continue;
                        }                        
                    }

                    if (checkWeather == true)
                        return false;                    
                }                
            }
            return true;
        }

        /// <summary>
        /// For each make position it marks that rectangle as the empty board and picks a random
        /// free spot sized to the unit. buffUnit ends up referring to the unit created last, so
        /// respawn waits only on that one.
        /// </summary>
        public void MakeBuffObject(BuffObject buffObj)
        {
            if (GameDef.IsTargetLive(buffObj.buffUnit))
                return;
            
            for (int i = 0; i < buffObj.buffData.makePositionList.Count; i++)
            {
                NrUnitInfo unitInfo = TableUnitInfo.Instance.Get(buffObj.buffData.targetKind, buffObj.buffData.targetLevel, battleRoom.Type);
                if(unitInfo != null)
                {
                    NrPvpBuffObject.makePos buffPosInfo = buffObj.buffData.makePositionList[i];
                    
                    //버프 오브젝트를 배치할 빈 공간을 설정
                    battleRoom.CellManager.SetPvPEmptyBoard(battleRoom.CellManager.IsBuffObjectCell, buffPosInfo.left, buffPosInfo.bottom, buffPosInfo.right, buffPosInfo.top);
                    
                    //설정된 빈 공간에서 버프 오브젝트가 배치될 임시 위치 계산
                    NavMeshPlus.Plugin.Point getReadyPos;
                    battleRoom.CellManager.GetPvPEmptyRandomPos(unitInfo.Size, unitInfo.Size, out getReadyPos);
                    // An x of -1 means no free spot. Returning here leaves regenCheck set, so each
                    // later Update retries with the same rolled times.
                    if (getReadyPos.x == -1)
                    {
                        MPLOG.LogError("버프 오브젝트 "+buffObj.buffData.kind+" 를 배치할 빈 공간이 없습니다. ");
                        return;
                    }

                    buffObj.buffUnit = battleRoom.CreateUnit(-1, buffObj.buffData.targetKind, buffObj.buffData.targetLevel, getReadyPos.x, getReadyPos.y, false, null);
                    // The next cycle, after this unit dies, rolls fresh times because of this
                    // reset.
                    buffObj.regenCheck = false;
                }
            }
        }
    }
}
