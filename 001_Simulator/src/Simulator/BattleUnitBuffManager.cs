/*
 * Holds the buffs currently applied to one BattleUnit. Add creates and activates them, Update
 * ticks them, and they are removed by key, by option type, on expiry or all at once. Update runs
 * at most every half second of battle time and passes each buff to BuffCehcek, which updates its
 * active options and drops it once its absolute keeptime has passed. A non-repeatable buff
 * replaces an existing buff with the same key.
 */
using System.Collections.Generic;
using Simulator;

namespace Simulator
{
    public class BattleUnitBuffManager
    {
        public LinkedList<BattleUnitBuff> buffList = new LinkedList<BattleUnitBuff>();
        /// <summary>
        /// Scratch list reused by RemoveBuff, so matches are collected before the linked list is
        /// changed.
        /// </summary>
        private List<BattleUnitBuff> removeList = new List<BattleUnitBuff>();
        private BattleUnit owner;

        /// <summary>
        /// Battle time before which Update does nothing.
        /// </summary>
        private float lastUpdateTime;

        public BattleUnitBuffManager(BattleUnit owner)
        {
            this.owner = owner;
        }

        public void Add(int _buffkey, bool repeat, float keepTime, params BuffOption[] buffParam)
        {
            // Owners of Kind 1023 or 1053 never receive buffs.
            if (owner.Kind == 1023 || owner.Kind == 1053)
            {
                return;
            }

            int tmpkey = _buffkey;
            // A key of -1 falls back to the owner's Kind as the buff key.
            if (tmpkey == -1)
            {
                tmpkey = owner.Kind;
            }

            // Only the first buff with the same key is removed, since RemoveRepeatBuff stops at
            // its first match.
            if (!repeat)
            {
                RemoveRepeatBuff(tmpkey);
            }
            BattleUnitBuff buff = new BattleUnitBuff(owner, tmpkey, repeat, keepTime, buffParam);
            // The buff is set up and started before it is stored, so its effects apply during this
            // call.
            buff.BuffSetting();
            buff.BuffStart();
            this.buffList.AddLast(buff);
        }

        public void Add(int _buffkey, bool repeat, float keepTime, List<BuffOption> buffParam)
        {
            if (owner.Kind == 1023 || owner.Kind == 1053)
            {
                return;
            }

            int tmpkey = _buffkey;
            if (tmpkey == -1)
            {
                tmpkey = owner.Kind;
            }

            if (!repeat)
            {
                RemoveRepeatBuff(tmpkey);
            }
            BattleUnitBuff buff = new BattleUnitBuff(owner, tmpkey, repeat, keepTime, buffParam);
            buff.BuffSetting();
            buff.BuffStart();
            this.buffList.AddLast(buff);
        }

        //버프 키로 같은 버프는 지워줌
        public void RemoveRepeatBuff(int buffkey)
        {
            // Removing inside the foreach is followed at once by break, so the enumerator never
            // advances over the changed list.
            foreach (BattleUnitBuff curBuff in this.buffList)
            {
                if (curBuff.buffKey == buffkey)
                {
                    curBuff.BuffRemove();
                    buffList.Remove(curBuff);
                    break;
                }
            }
        }

        //Buff의 type으로 일치하면 Buff를 제거 해줌
        public void RemoveBuff(BuffOption removeBuff)
        {
            if (removeBuff == null)
            {
                return;
            }

            removeList.Clear();
            foreach (BattleUnitBuff curBuff in this.buffList)
            {
                for (int i = 0; i < curBuff.buffOption.Count; i++)
                {
                    // Matches by runtime type only, so any buff holding an option of the same
                    // class is removed, whatever its values.
                    if (removeBuff.GetType() == curBuff.buffOption[i].GetType())
                    {
                        removeList.Add(curBuff);
                        break;
                    }
                }
            }

            for (int i = 0; i < removeList.Count; i++)
            {
                removeList[i].BuffRemove();
                buffList.Remove(removeList[i]);
            }
        }


        //버프 매니저 업데이트 
        public void Update(float elapsedTime)
        {
            if (lastUpdateTime > elapsedTime)
            {
                return;
            }

            // Throttles updates to every 0.5 seconds: a call at 10.0 sets the next allowed run to
            // 10.5, and calls in between are ignored.
            lastUpdateTime = elapsedTime + 0.5f;
            LinkedListNode<BattleUnitBuff> curNode = this.buffList.First;
            while (curNode != null)
            {
                // The next node is read before BuffCehcek because that call may remove the current
                // node from the list.
                LinkedListNode<BattleUnitBuff> tmpNext = curNode.Next;
                BattleUnitBuff target = curNode.Value;
                this.BuffCehcek(target);
                curNode = tmpNext;
            }
        }

        //버프 상태 체크
        public void BuffCehcek(BattleUnitBuff buff)
        {
            if (buff.state == BattleUnitBuff.eBuffState.ACTIVE)
            {
                for (int i = 0; i < buff.buffOption.Count; i++)
                {
                    if (GameDef.IsTargetDead(buff.buffOption[i].owner))
                    {
                        continue;
                    }
                    buff.buffOption[i].Update();
                }

                // Expiry is only noticed on these throttled checks, so a buff can outlive keeptime
                // by up to about half a second.
                if (buff.keeptime < owner.BattleRoom.ElapsedTime) //지속 시간이 지나면
                {
                    buff.BuffRemove();
                    buffList.Remove(buff);
                }
            }
        }

        //버프 모두 지워줌
        public void RemoveAll()
        {
            // Removes from the tail once per buff counted at the start; an empty list does
            // nothing.
            for (int i = this.buffList.Count; i > 0; i--)
            {
                BattleUnitBuff buff = this.buffList.Last.Value;
                buff.BuffRemove();
                this.buffList.Remove(buff);
            }
        }

        //버프 키 만들기
        public static int MakeBuffKey(string name)
        {
            int result = 0;
            // Sums each character code weighted by the square of its 1-based position, e.g. "ab"
            // gives 97*1 + 98*4 = 489. Different names can give the same key, and an empty name
            // gives 0.
            for (int i = 1; i <= name.Length; i++)
            {
                result += name[i - 1] * i * i;
            }
            return result;
        }
    }
}
