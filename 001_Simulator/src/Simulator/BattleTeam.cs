/*
 * Holds one team's id, offense or defense type, its players and its warp portals. Portals are
 * added with source, destination, range and delay, removed by id, and looked up by the shortest 2D
 * distance from a position.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Simulator
{
    public class WarpPortal
    {
        public short id;
        public Vector3 Src;
        public Vector3 Dst;
        public float Range;
        /// <summary>
        /// Starts at 0 when a portal is added and changes only through SetNextUseTime.
        /// </summary>
        public float nextUseTime;
        public float delay;
        public int waitUnitNum;
        public BattleUnit unit;

        public void SetNextUseTime(float time) { nextUseTime = time; }
    }

    public class BattleTeam
    {
		public enum eTeamType
        {
            Offense		= 0,
            Defense		= 1,
        }

        int					id;
        eTeamType			type;
        public List<BattlePlayer>	playerList	= new List<BattlePlayer>();

        public List<WarpPortal> portalList = new List<WarpPortal>();

		public BattleTeam(int teamid, eTeamType teamtype)
        {
            id = teamid;
            type = teamtype;
        }

        public int ID
        {
            get { return id; }
        }

        public eTeamType Type
        {
            get { return type; }
        }

        public void AddPlayer(BattlePlayer user)
        {
            playerList.Add(user);
        }
        /// <summary>
        /// Builds a portal with no waiting units. Ids are not checked, so duplicates can be added.
        /// </summary>
        public void AddWarpPortal(BattleUnit unit, short id, Vector3 pos, Vector3 dst, float range, float dealy)
        {
            WarpPortal portal = new WarpPortal();
            portal.Src = pos;
            portal.Dst = dst;
            portal.Range = range;
            portal.delay = dealy;
            portal.waitUnitNum = 0;
            portal.unit = unit;
            portal.id = id;
            portalList.Add(portal);
        }
        public void RemoveWarpPortal(short id)
        {
            for (int i=0;i< portalList.Count;++i)
            {
                // Only the first portal with a matching id is removed. The loop stops so the
                // shifted list is not iterated further.
                if (portalList[i].id == id)
                {
                    portalList.RemoveAt(i);
                    break;
                }
            }
        }

        public WarpPortal GetNearestPortal(Vector3 pos)
        {
            // Returns null when the team has no portals.
            WarpPortal ret = null;
            float minDist = float.MaxValue;
            for(int i=0;i<portalList.Count;++i)
            {
                float dist = NkUtil.Distance2DFromVec3(pos, portalList[i].Src);
                // Strict less-than keeps the earlier portal on equal distances. Distance is
                // measured with NkUtil.Distance2DFromVec3 against each portal's source.
                if (dist < minDist)
                {
                    minDist = dist;
                    ret = portalList[i];
                }
            }
            return ret;
        }
    }
}
