/*
 * Indexes the battle's units several ways at once: by ID, in one flat list, per user, per team,
 * per opposing team, in a resource list and in a coarse spatial grid. Each grid bucket is
 * DIVIDE_SIZE cells wide. Add puts a unit into every relevant index at once, while Remove only
 * queues it until UpdateRemoveUnit takes it out of all of them. Players must be registered with
 * AddPlayer before their units are added, and SetUnitDivide must run before the spatial methods.
 * The area queries return one shared list that each call overwrites.
 */
using System.Collections.Generic;
using Simulator;
using NavMeshPlus.Plugin;
using UnityEngine;

namespace Simulator
{
    /// <summary>
    /// 유닛 리스트 
    /// </summary>
    class UnitList
    {
        /// <summary>
        /// Width in grid cells of one spatial bucket.
        /// </summary>
        private const int DIVIDE_SIZE = 10;
        private List<BattleUnit>[,] unitDivide;
        private List<BattleUnit> list;
        private List<BattleUnit> resourceUnitList;
        /// <summary>
        /// Unit lookup by ID; it also guards Add against duplicates and Remove against unknown
        /// units.
        /// </summary>
        private Dictionary<short, BattleUnit> dictionary;
        private List<BattleUnit> removeUnitList;
        private Dictionary<long, List<BattleUnit>> dicUserList;
        private Dictionary<int, List<BattleUnit>> dicTeamList;
        /// <summary>
        /// Keyed by team ID; each list holds the units of every other team, so it serves as that
        /// team's enemy list.
        /// </summary>
        private Dictionary<long, List<BattleUnit>> dicEnemyList;
        private int divide_length;
        private int maxVal;
        private NavGridService navService;
        /// <summary>
        /// Shared result buffer for GetUnitInDivideDist; callers must use or copy it before the
        /// next query.
        /// </summary>
        List<BattleUnit> unitDivdeTemp;
        /// <summary>
        /// 생성자
        /// </summary>
        public UnitList()
        {
            list = new List<BattleUnit>();
            resourceUnitList = new List<BattleUnit>();
            dictionary = new Dictionary<short, BattleUnit>();
            removeUnitList = new List<BattleUnit>();
            dicUserList = new Dictionary<long, List<BattleUnit>>();
            dicTeamList = new Dictionary<int, List<BattleUnit>>();
            dicEnemyList = new Dictionary<long, List<BattleUnit>>();
            unitDivdeTemp = new List<BattleUnit>();
            // Every index starts with a -1 key, so units with a UID or TeamID of -1 can be added
            // without AddPlayer.
            dicUserList.Add(-1L, new List<BattleUnit>());
            dicTeamList.Add(-1, new List<BattleUnit>());
            dicEnemyList.Add(-1L, new List<BattleUnit>());
        }
        public void SetUnitDivide(NavGridService navService)
        {
            this.navService = navService;
            // Rounds up so a partial bucket covers the map edge, e.g. size 105 gives 10 + 1 = 11
            // buckets per side.
            divide_length = navService.GetSize() / DIVIDE_SIZE + (navService.GetSize() % DIVIDE_SIZE > 0 ? 1 : 0); //그리드 크기를 구한다.
            unitDivide = new List<BattleUnit>[divide_length, divide_length];
            for (int x = 0; x < divide_length; x++)
            {
                for (int y = 0; y < divide_length; y++)
                {
                    unitDivide[x, y] = new List<BattleUnit>();
                }
            }
        }

        /// <summary>
        /// 유닛 디비전에 유닛을 넣어줌
        /// </summary>
        /// <param name="unit"></param>
        public void AddUnitDivide(BattleUnit unit)
        {
            if (unitDivide == null)
            {
                return;
            }
            int x = 0, y = 0;
            Vector3 pos = Vector3.zero;
            if (unit != null)
            {
                // Initial placement uses createPos, whereas later moves use CenterPos.
                pos = unit.createPos;
            }

            GetUnitDivdeCoord(unit, pos, out x, out y);

            unitDivide[x, y].Add(unit);
            // The unit keeps a reference to its bucket, so it can be removed or moved without a
            // search.
            unit.divideUnitList = unitDivide[x, y];
        }

        /// <summary>
        /// 디비전 유닛에 유닛을 제거
        /// </summary>
        /// <param name="unit"></param>
        public void RemoveUnitDivide(BattleUnit unit)
        {
            if (unit.divideUnitList != null)
            {
                unit.divideUnitList.Remove(unit);
                unit.divideUnitList = null;
            }
        }

        /// <summary>
        /// 유닛 디비전 좌표가 변경됨
        /// </summary>
        /// <param name="unit"></param>
        public void ChangeUnitDivdePos(BattleUnit unit)
        {
            // A unit not yet in the grid is first placed by its creation position, then checked
            // against its current one.
            if (unit.divideUnitList == null)
            {
                AddUnitDivide(unit);
            }

            int x, y;
            GetUnitDivdeCoord(unit, unit.CenterPos, out x, out y);
            // Moves the unit only when it has crossed into a different bucket.
            if (unit.divideUnitList != unitDivide[x, y])
            {
                unit.divideUnitList.Remove(unit);
                unitDivide[x, y].Add(unit);
                unit.divideUnitList = unitDivide[x, y];
            }
        }

        /// <summary>
        /// 유닛 디비전 좌표 상태 체크
        /// </summary>
        /// <param name="unit"></param>
        /// <param name="pos"></param>
        /// <param name="posX"></param>
        /// <param name="posY"></param>
        private void GetUnitDivdeCoord(BattleUnit unit, Vector3 pos, out int posX, out int posY)
        {
            posX = 0;
            posY = 0;

            GridCell cell = navService.GetCell(pos);
            // A position with no cell maps to bucket (0, 0).
            if (cell == null)
            {
                return;
            }

            // Integer division groups cells, e.g. cell coord (37, 52) falls in bucket (3, 5).
            posX = cell.coord.x / DIVIDE_SIZE;
            posY = cell.coord.y / DIVIDE_SIZE;
        }

        public List<BattleUnit> GetUnitInDivideDist(Vector3 pos, float divideDist, NavGridService navService)
        {
            //z순서별 대로 받아옴
            float xOrigin = navService.GetXOrigin();
            float zOrigin = navService.GetZOrigin();
            // Highest map coordinate on each axis, used to clamp the far corner of the search
            // area.
            float maxMapX = xOrigin + navService.GetSize() - 1;
            float maxMapZ = zOrigin + navService.GetSize() - 1;
            Vector3 tlPos = pos;
            Vector3 brPos = pos;


            // Builds a square of half-width divideDist around pos and clamps it to the map, then
            // converts its two corners to bucket indexes.
            tlPos.x -= divideDist;
            tlPos.z -= divideDist;

            if (SyncData.IsT1OverT2(xOrigin, tlPos.x))
            {
                tlPos.x = xOrigin;
            }

            if (SyncData.IsT1OverT2(zOrigin, tlPos.z))
            {
                tlPos.z = zOrigin;
            }

            brPos.x += divideDist;
            brPos.z += divideDist;

            if (SyncData.IsT1OverT2(brPos.x, maxMapX))
            {
                brPos.x = maxMapX;
            }

            if (SyncData.IsT1OverT2(brPos.z, maxMapZ))
            {
                brPos.z = maxMapZ;
            }

            int startX, startY, endX, endY;

            // Corners are mapped with the field navService, while the bounds came from the
            // parameter.
            GetUnitDivdeCoord(null, tlPos, out startX, out startY);

            GetUnitDivdeCoord(null, brPos, out endX, out endY);

            unitDivdeTemp.Clear();
            // Every unit in each bucket the square overlaps is returned, so results can lie up to
            // a bucket beyond divideDist and are not filtered by distance.
            for (int x = startX; x <= endX; x++)
            {
                for (int y = startY; y <= endY; y++)
                {
                    unitDivdeTemp.AddRange(unitDivide[x, y]);
                }
            }

            return unitDivdeTemp;
        }

        /// <summary>
        /// Same search for an axis-aligned rectangle; y and height run along the z axis.
        /// </summary>
        public List<BattleUnit> GetUnitInDivideDist(float x, float y, float width, float height, NavGridService navService)
        {
            //z순서별 대로 받아옴
            float xOrigin = navService.GetXOrigin();
            float zOrigin = navService.GetZOrigin();
            float maxMapX = xOrigin + navService.GetSize() - 1;
            float maxMapZ = zOrigin + navService.GetSize() - 1;
            Vector3 tlPos = new Vector3(x, 0, y);
            Vector3 brPos = new Vector3(x + width, 0, y + height);

            if (SyncData.IsT1OverT2(xOrigin, tlPos.x))
            {
                tlPos.x = xOrigin;
            }

            if (SyncData.IsT1OverT2(zOrigin, tlPos.z))
            {
                tlPos.z = zOrigin;
            }

            if (SyncData.IsT1OverT2(brPos.x, maxMapX))
            {
                brPos.x = maxMapX;
            }

            if (SyncData.IsT1OverT2(brPos.z, maxMapZ))
            {
                brPos.z = maxMapZ;
            }

            int startX, startY, endX, endY;

            GetUnitDivdeCoord(null, tlPos, out startX, out startY);

            GetUnitDivdeCoord(null, brPos, out endX, out endY);

            unitDivdeTemp.Clear();
            for (int x1 = startX; x1 <= endX; x1++)
            {
                for (int y1 = startY; y1 <= endY; y1++)
                {
                    unitDivdeTemp.AddRange(unitDivide[x1, y1]);
                }
            }

            return unitDivdeTemp;
        }

        /// <summary>
        /// 플레이어 추가
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="teamid"></param>
        public void AddPlayer(long uid, int teamid)
        {
            // Creates empty user, team and enemy lists as needed; calling it again with known IDs
            // changes nothing.
            if (!dicUserList.ContainsKey(uid))
            {
                dicUserList.Add(uid, new List<BattleUnit>());
            }
            if (!dicTeamList.ContainsKey(teamid))
            {
                dicTeamList.Add(teamid, new List<BattleUnit>());
            }
            // An enemy list only receives units added after it exists, so units already present
            // are not copied into a newly registered team's list.
            if (!dicEnemyList.ContainsKey(teamid))
            {
                dicEnemyList.Add(teamid, new List<BattleUnit>());
            }
        }
        /// <summary>
        /// 유닛 추가
        /// </summary>
        /// <param name="unit"></param>
        public void Add(BattleUnit unit)
        {
            // A unit whose ID is already present is ignored.
            if (dictionary.ContainsKey(unit.ID))
            {
                return;
            }

            dictionary.Add(unit.ID, unit);
            list.Add(unit);
            // Resource objects are kept only in the flat list, the ID map and the resource list,
            // outside the user, team, enemy and spatial indexes.
            if (GameDef.IsResourceObject(unit.Kind))
            {
                resourceUnitList.Add(unit);
            }
            else
            {
                // These indexers throw KeyNotFoundException if the unit's UID or TeamID was never
                // registered through AddPlayer.
                dicUserList[unit.UID].Add(unit);
                dicTeamList[unit.TeamID].Add(unit);
                AddUnitDivide(unit);
                foreach (KeyValuePair<long, List<BattleUnit>> pair in dicEnemyList)
                {
                    if (pair.Key == unit.TeamID)
                    {
                        continue;
                    }

                    pair.Value.Add(unit);
                }
                // Units of Kind 3001 or 3002 are tracked both as normal units and in the resource
                // list.
                if (unit.Kind == 3001 || unit.Kind == 3002)
                {
                    resourceUnitList.Add(unit);
                }
            }
        }

        /// <summary>
        /// 유닛 삭제
        /// </summary>
        /// <param name="unit"></param>
        public void Remove(BattleUnit unit)
        {
            if (!dictionary.ContainsKey(unit.ID))
            {
                return;
            }
            // Removal is deferred, so the unit stays in every index until UpdateRemoveUnit runs. A
            // unit queued twice is processed twice, and the second pass finds nothing left to
            // remove.
            removeUnitList.Add(unit);
        }

        /// <summary>
        /// 유닛 가져오기
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public BattleUnit Get(short id)
        {
            if (!dictionary.ContainsKey(id))
            {
                return null;
            }
            return dictionary[id];
        }

        /// <summary>
        /// 제거할 유닛  업데이트
        /// </summary>
        public void UpdateRemoveUnit()
        {
            if (removeUnitList.Count <= 0)
            {
                return;
            }

            for (int i = 0; i < removeUnitList.Count; i++)
            {
                RemoveUnitDivide(removeUnitList[i]);
                list.Remove(removeUnitList[i]);
                dictionary.Remove(removeUnitList[i].ID);
                // Uses the unit's current UID and TeamID to find its lists, so these must not
                // change between Remove and this flush.
                dicUserList[removeUnitList[i].UID].Remove(removeUnitList[i]);
                dicTeamList[removeUnitList[i].TeamID].Remove(removeUnitList[i]);
                // Removal from the resource list is attempted for every unit and does nothing when
                // the unit is not there.
                resourceUnitList.Remove(removeUnitList[i]);
                foreach (KeyValuePair<long, List<BattleUnit>> pair in dicEnemyList)
                {
                    if (pair.Key == removeUnitList[i].TeamID)
                    {
                        continue;
                    }

                    pair.Value.Remove(removeUnitList[i]);
                }
            }

            removeUnitList.Clear();
        }

        /// <summary>
        /// 유닛 리스트
        /// </summary>
        /// <returns></returns>
        public List<BattleUnit> GetUnitList()
        {
            return list;
        }

        /// <summary>
        /// 사용자에 대한 리스트
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        public List<BattleUnit> GetUserUnitList(long uid)
        {
            // This and the following getters return the live lists and throw for unregistered
            // keys.
            return dicUserList[uid];
        }

        /// <summary>
        /// 팀에 대한 리스트
        /// </summary>
        /// <param name="teamID"></param>
        /// <returns></returns>
        public List<BattleUnit> GetTeamUnitList(int teamID)
        {
            return dicTeamList[teamID];
        }

        /// <summary>
        /// 적 팀에 대한 리스트
        /// </summary>
        /// <param name="teamID"></param>
        /// <returns></returns>
        public List<BattleUnit> GetEnemyUnitList(long teamID)
        {
            return dicEnemyList[teamID];
        }

        /// <summary>
        /// 자원 리스트
        /// </summary>
        /// <returns></returns>
        public List<BattleUnit> GetResourceUnitList()
        {
            return resourceUnitList;
        }

        /// <summary>
        /// 유닛이 팀이 변결될 때
        /// </summary>
        /// <param name="unit"></param>
        /// <param name="uid"></param>
        /// <param name="teamID"></param>
        public void ChangeTeamApply(BattleUnit unit, long uid, long teamID)
        {
            // The new player is looked up before anything changes.
            BattlePlayer curPlayer = unit.BattleRoom.GetPlayer(uid);
            Remove(unit);
            // Flushes at once while UID and TeamID still hold the old values, so the unit leaves
            // its old user, team and enemy lists. This also flushes any other units already
            // queued.
            UpdateRemoveUnit();

            unit.CurPlayer.RemoveUnit(unit);

            unit.UID = uid;
            unit.TeamID = (int)teamID;
            unit.CurPlayer = curPlayer;
            unit.CurPlayer.AddUnit(unit);

            // Re-adding with the new IDs rebuilds every index, including a fresh grid placement
            // from createPos.
            Add(unit);
        }
    }
}
