/*
 * Groups a set of BuffOption effects on one BattleUnit under a single key and moves them through a
 * fixed lifecycle. A constructor calls BuffInit, which records the owner and turns the duration
 * into an absolute expiry time. The caller then runs BuffSetting, which binds each option to the
 * owner, then BuffStart, which activates the options. BuffRemove finally undoes them and empties
 * the list. The state field tracks these steps from INIT through SETTING and ACTIVE to DEACTIVE.
 */
using System.Collections.Generic;
using Simulator;

namespace Simulator
{
    public class BattleUnitBuff
    {
        public List<BuffOption> buffOption;
        public BattleUnit owner;
        /// <summary>
        /// Absolute battle time at which the buff expires, not a duration; BattleUnitBuffManager
        /// compares it with the room's ElapsedTime.
        /// </summary>
        public float keeptime;
        public bool repeat;
        public int buffKey;
        public eBuffState state;

        public enum eBuffState
        {
            IDLE,
            INIT,
            SETTING,
            ACTIVE,
            DEACTIVE,
        }

        public BattleUnitBuff(BattleUnit _owner, int _buffKey, bool _repeat, float _keepTime, params BuffOption[] buffParam)
        {
            // Copies the params array into a new list, so the buff holds a List it can later
            // clear.
            List<BuffOption> newBuffParam = new List<BuffOption>(buffParam.Length);
            for (int i = 0; i < buffParam.Length; i++)
            {
                newBuffParam.Add(buffParam[i]);
            }
            BuffInit(_owner, _buffKey, _repeat, _keepTime, newBuffParam);
        }

        public BattleUnitBuff(BattleUnit _owner, int _buffKey, bool _repeat, float _keepTime, List<BuffOption> buffParam)
        {
            BuffInit(_owner, _buffKey, _repeat, _keepTime, buffParam);
        }

        //버프 초기화
        public void BuffInit(BattleUnit _owner, int _buffKey, bool _repeat, float _keepTime, List<BuffOption> buffParam)
        {
            owner = _owner;
            buffKey = _buffKey;
            repeat = _repeat;
            // Adds the current room time, e.g. a 5 second buff created at 12.0 expires after 17.0.
            keeptime = _keepTime + _owner.BattleRoom.ElapsedTime;
            // On re-initialisation the previous option list is emptied before the new one replaces
            // it.
            if (buffOption != null)
            {
                buffOption.Clear();
                buffOption = null;
            }

            buffOption = buffParam;
            state = eBuffState.INIT;
        }

        //버프 셋팅
        public void BuffSetting()
        {
            // If the owner is null or dead, every option is skipped, yet the state still advances
            // to SETTING.
            for (int i = 0; i < buffOption.Count; i++)
            {
                if (owner == null || owner.Dead)
                {
                    continue;
                }

                buffOption[i].Setting(owner);
            }
            state = eBuffState.SETTING;
        }

        //버프 시작
        public void BuffStart()
        {
            for (int i = 0; i < buffOption.Count; i++)
            {
                // Relies on Setting having assigned each option's owner; options whose owner is
                // missing or dead are not activated.
                if (buffOption[i].owner == null || buffOption[i].owner.Dead)
                {
                    continue;
                }

                buffOption[i].Active();
            }
            state = eBuffState.ACTIVE;
        }

        //버프 삭제
        public void BuffRemove()
        {
            for (int i = 0; i < buffOption.Count; i++)
            {
                // Options whose owner is dead are not deactivated, so their DeActive effect never
                // runs; the list is emptied regardless.
                if (GameDef.IsTargetDead(buffOption[i].owner))
                {
                    continue;
                }
                buffOption[i].DeActive();
            }
            buffOption.Clear();
            state = eBuffState.DEACTIVE;
        }
    }
}
