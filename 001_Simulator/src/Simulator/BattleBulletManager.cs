/*
 * Holds the room's in-flight bullets in one queue and advances them once per Update. Each bullet
 * is dequeued, given the current time and asked to Update itself. It is re-queued if it reports
 * REUSE, or dropped with an OnBulletRemoved callback to its owner if it reports REMOVE.
 * BattleBullet is the shared base: its two InitBullet overloads copy owner identity, team and
 * position from a unit or a player. Subclasses pass these copies on to magic effects, and
 * elapsedTime with beforeTime gives each Update its time step.
 */
using System.Collections.Generic;
using BaseTable;
using UnityEngine;

namespace Simulator
{
    public class BattleBulletManager
    {
        private SimBattleRoom battleRoom;
        
        public int BulletCount { get; private set; }
        public Queue<BattleBullet> BulletQue;
        
        public BattleBulletManager(SimBattleRoom _battleRoom)
        {
            BulletQue = new Queue<BattleBullet>();
            
            battleRoom = _battleRoom;
        }
        
        public void Update(float elapsedTime)
        {
            BattleBullet bullet = null;
            // Only bullets present at the start are processed. REUSE bullets go to the back and
            // bullets created during this pass wait for the next Update.
            int tmpCount = BulletQue.Count;

            while (tmpCount-- > 0)
            {
                bullet = BulletQue.Dequeue();
                bullet.elapsedTime = elapsedTime;

                // The bullet returned by Update is the one that gets beforeTime set and is
                // re-queued.
                bullet = bullet.Update();
                // This makes elapsedTime - beforeTime the time since this bullet's previous update
                // on the next pass; updates at 1.0 and 1.1 give a 0.1 step.
                bullet.beforeTime = bullet.elapsedTime;
                
                if (bullet.result == STATE_BULLET.REMOVE)
                {
                    if (bullet.owner != null)
                        bullet.owner.OnBulletRemoved(bullet);
                    
                    continue;
                }
                else if (bullet.result == STATE_BULLET.REUSE)
                    BulletQue.Enqueue(bullet);
            }
        }

        /// <summary>
        /// Attaches the manager's room and queues the bullet, which first moves on the next Update.
        /// </summary>
        public BattleBullet Create(BattleBullet bulletData)
        {
            bulletData.battleRoom = battleRoom;
            BulletQue.Enqueue(bulletData);

            return bulletData;
        }
    }

    public class BattleBullet
    {
        public BattleUnit owner;
        public BattlePlayer ownerPlayer;
        public short ownerID;
        public int ownerKind;
        public long ownerUid;
        public int ownerTeamId;
        public Vector3 ownerPos;
        public BattleUnit target;

        public SimBattleRoom battleRoom;

        public float elapsedTime;
        public float beforeTime;

        public int magicKind = -1;
        public Vector3 startPosition;
        public Vector3 targetPosition;
        public Vector3 bulletPosition;

        public STATE_BULLET result = STATE_BULLET.REUSE;    //기본은 리유즈로 시작
        public float endMotionTime = -1;

        public BattleBullet()
        {
        }
        
        /// <summary>
        /// beforeTime starts equal to elapsedTime, so the first step is measured from the creation
        /// time.
        /// </summary>
        public void InitBullet(BattleUnit _owner)
        {
            owner = _owner;
            ownerID = _owner.ID;
            ownerKind = _owner.Kind;
            ownerUid = _owner.UID;
            ownerTeamId = _owner.TeamID;
            ownerPos = _owner.CenterPos;
            battleRoom = _owner.BattleRoom;
            
            elapsedTime = owner.BattleRoom.ElapsedTime;
            beforeTime = elapsedTime;

            ownerPlayer = owner.CurPlayer;
        }

        /// <summary>
        /// Player-cast bullets have no unit owner: ID and kind are -1, and the cast position is
        /// kept as the owner position.
        /// </summary>
        public void InitBullet(BattlePlayer _ownerPlayer, Vector3 _magicPos)
        {
            owner = null;
            ownerID = -1;
            ownerKind = -1;
            ownerUid = _ownerPlayer.uid;
            ownerTeamId = _ownerPlayer.teamID;
            ownerPos = _magicPos;
            battleRoom = _ownerPlayer.BattleRoom;
            
            elapsedTime = _ownerPlayer.BattleRoom.ElapsedTime;
            beforeTime = elapsedTime;

            ownerPlayer = _ownerPlayer;
        }
        
        public virtual BattleBullet Update()
        {
            return null;
        }
    }
}
