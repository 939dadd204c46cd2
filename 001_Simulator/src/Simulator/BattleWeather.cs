/*
 * Runs a timed weather cycle for a simulated battle: it chooses a weather from the map's list,
 * announces it, applies stat and unit effects, then undoes them and chooses again. A delegate
 * holds the current state (choice, wait, apply, release), and each Update call advances it by the
 * time given. Weather conditions, effects and actions are table strings that name private methods
 * here, which are found by reflection and invoked. The active multipliers and flags are kept per
 * unit kind in dictionaries, which other code reads through the public getters. Each undo method
 * has the same name as its action with "DIS" in front.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;
using BaseTable;

namespace Simulator
{
    public class BattleWeather
    {
        /// <summary>
        /// State step run by Update; null until SetWeather has run, so Update does nothing before
        /// then.
        /// </summary>
        delegate void UPDATE_STATE();

        SimBattleRoom battleRoom = null;
        /// <summary>
        /// Latest battle time given to Update; every timer below is an absolute time on this clock.
        /// </summary>
        float elapsedTime = 0.0f;

        UPDATE_STATE UpdateState = null;

        /// <summary>
        /// Candidate weathers in table order; the choice state starts the first one whose
        /// conditions all pass.
        /// </summary>
        List<NrPvpWeather> weatherList = new List<NrPvpWeather>();
        /// <summary>
        /// Time each weather id last finished, or -1 if none is recorded.
        /// </summary>
        Dictionary<int, float> weatherEndTimeDic = new Dictionary<int, float>();

        Dictionary<int, float> weatherAtk = new Dictionary<int, float>();
        Dictionary<int, float> weatherDef = new Dictionary<int, float>();
        Dictionary<int, float> weatherSpd = new Dictionary<int, float>();
        Dictionary<int, bool> weatherNonAction = new Dictionary<int, bool>();
        Dictionary<int, string> weatherUnitEffect = new Dictionary<int, string>();

        
        NrPvpWeather selectWeather = null;
        float lastUpdateTime = 0.0f;

        float waitTime = 0.0f;
        float durationTime = 0.0f;
        float endWeatherTime = 0.0f;

        /// <summary>
        /// True while an ambient sound started by WeatherStart still has to be faded out.
        /// </summary>
        bool ambFlag = false;

        /// <summary>
        /// Time before which the COOLTIME condition fails; set by SETCOOLTIME.
        /// </summary>
        float weatherCoolTime = 0.0f;

        public BattleWeather(SimBattleRoom _battleRoom, int mapKind)
        {
            battleRoom = _battleRoom;
            // If the map kind is not in the table, no weather is loaded, UpdateState stays null
            // and Update never acts.
            SetMapWeather(mapKind);
        }

        public float GetWeatherEndTime(int weatherId)
        {
            if (weatherEndTimeDic.ContainsKey(weatherId))
                return weatherEndTimeDic[weatherId];
            return -1;
        }
        public float SetWeatherEndTime(int weatherId, float weatherEndTime)
        {
            weatherEndTimeDic[weatherId] = weatherEndTime;
            // The key was just written, so this returns the stored value and never -1.
            if (weatherEndTimeDic.ContainsKey(weatherId))
                return weatherEndTimeDic[weatherId];
            return -1;
        }

        public void SetMapWeather(int mapKind)
        {
            BaseTable.NrPvpMapInfo kindInfo = NrTSingleton<BaseTable.TablePvpMapInfo>.Instance.Get(mapKind);
            if (kindInfo == null)
                return;

            SetWeather(kindInfo.weather);
        }

        public void SetWeather(string _strWeatherID)
        {
            string value = _strWeatherID;
            // Ids are separated by ';'. A 0 entry is skipped; an entry that is not an integer,
            // such as an empty one, makes int.Parse throw. Calls add to the list and do not
            // replace it.
            string[] ids = value.Split(';');
            for (int i = 0; i < ids.Length; i++)
            {
                int weatherId = int.Parse(ids[i]);
                if (weatherId == 0)
                    continue;

                weatherList.Add(NrTSingleton<TablePvpWeather>.Instance.Get(weatherId));
            }

            UpdateState = State_WeatherChoice;
        }

        public void WeatherStart(NrPvpWeather _weatherInfo, float _durationTime)
        {
            selectWeather = _weatherInfo;
            // Actions wait 5 s after the start; State_WeatherWait releases them.
            waitTime = elapsedTime + 5.0f;
            durationTime = _durationTime;

            if(selectWeather.startLang_id > 0)
                battleRoom.simBattleViewer.SetSystemNotifyMessage(selectWeather.startLang_id, string.Empty, string.Empty, -1);

            endWeatherTime = elapsedTime + _durationTime;
            // The effect name takes no parameters, so it must match one of the EFF_ methods.
            InvokeFunc(selectWeather.effect);

            if (selectWeather.sound != string.Empty)
            {
                battleRoom.simBattleViewer.PlayAmb(selectWeather.sound);
                ambFlag = true;
            }

            UpdateState = State_WeatherWait;
        }

        public void WeatherEnd()
        {
            // Moves the end to 2.5 s from now. In the release state this also makes the 3 s
            // ambient fade check pass on its next tick.
            endWeatherTime = elapsedTime + 2.5f;

            battleRoom.simBattleViewer.RemoveWeatherEffect(10.0f);
        }

        public void Update(float _elapsedTime)
        {
            elapsedTime = _elapsedTime;
            // Runs at most one state step per call; each step sets the next state.
            if (UpdateState != null)
                UpdateState();
        }

        void State_WeatherChoice()
        {
            // Checks the candidates at most once per second of battle time.
            if (lastUpdateTime > elapsedTime)
                return;
            lastUpdateTime = elapsedTime + 1.0f;

            for (int i = 0; i < weatherList.Count; i++)
            {
                NrPvpWeather weatherInfo = weatherList[i];
                int successNum = 0;
                // Counts conditions until one fails. An empty condition list counts as passed.
                // condition_param must be at least as long as condition.
                for (; successNum < weatherInfo.condition.Length; successNum++)
                {
                    string condition = weatherInfo.condition[successNum];
                    string param = weatherInfo.condition_param[successNum];

                    if (InvokeReturnFunc(condition, param) == false)
                        break;
                }

                if (successNum == weatherInfo.condition.Length)
                {
                    float minTime = weatherInfo.active_time_min;
                    float maxTime = weatherInfo.active_time_max;
                    // Duration drawn from the weather's min..max active time. This local hides the
                    // field, which WeatherStart sets.
                    float durationTime = battleRoom.simRandom.Range(minTime, maxTime);

                    WeatherStart(weatherInfo, durationTime);
                    // Only the first passing weather starts, so list order sets priority.
                    break;
                }
            }
        }

        void State_WeatherWait()
        {
            if (waitTime > elapsedTime)
                return;

            if (selectWeather.explainLang_id > 0)
                battleRoom.simBattleViewer.SetSystemNotifyMessage(selectWeather.explainLang_id, string.Empty, string.Empty, -1);

            // Apply then runs in the next Update call, not in this one.
            UpdateState = State_WeatherApply;
        }


        void State_WeatherApply()
        {
            // All actions run once, each with the param at the same index; action_param must be at
            // least as long as action.
            for (int i = 0; i < selectWeather.action.Length; i++)
            {
                string actionStr = selectWeather.action[i];
                string param = selectWeather.action_param[i];

                InvokeFunc(actionStr, param);
            }

            UpdateState = State_WeatherRelease;
        }

        void State_WeatherRelease()
        {
            // Fades the ambient sound once the end is less than 3 s away. The flag stops the fade
            // from repeating on later ticks.
            if (ambFlag && endWeatherTime < elapsedTime + 3.0f)
            {
                ambFlag = false;
                battleRoom.simBattleViewer.FadeOutAmb(selectWeather.sound);
            }

            if (endWeatherTime > elapsedTime)
                return;


            // Undoes each action by calling "DIS" plus its name with no argument. For example
            // ATKPOWER calls DISATKPOWER, which resets the attack factors to 1.
            for (int i = 0; i < selectWeather.action.Length; i++)
            {
                string disActionStr = string.Format("DIS{0}", selectWeather.action[i]);
                InvokeFunc(disActionStr);
            }

            if (weatherEndTimeDic.ContainsKey(selectWeather.id) == false)
                weatherEndTimeDic.Add(selectWeather.id, -1);

            // Records when this weather ended so GetWeatherEndTime can report it.
            weatherEndTimeDic[selectWeather.id] = elapsedTime;

            if (selectWeather.endLang_id > 0)
                battleRoom.simBattleViewer.SetSystemNotifyMessage(selectWeather.endLang_id, string.Empty, string.Empty, -1);



            UpdateState = State_WeatherChoice;
        }


        bool InvokeReturnFunc(string funcName, string param)
        {
            object[] paramArray ={ param };
            // Both flags are needed because the target methods are private instance methods. A
            // missing name is logged and the check returns false, so the weather is not chosen.
            MethodInfo func = typeof(BattleWeather).GetMethod(funcName, BindingFlags.NonPublic | BindingFlags.Instance);
            if (func == null)
            {
                MPLOG.LogError(funcName + " 함수가 존재하지 않습니다");
                return false;
            }
            // The named method must return bool, or the cast throws.
            return (bool)func.Invoke(this, paramArray);
        }

        void InvokeFunc(string funcName, string param)
        {
            object[] paramArray ={ param };
            MethodInfo func = typeof(BattleWeather).GetMethod(funcName, BindingFlags.NonPublic | BindingFlags.Instance);
            if (func == null)
            {
                MPLOG.LogError(funcName + " 함수가 존재하지 않습니다");
                return;
            }
            func.Invoke(this, paramArray);
        }

        void InvokeFunc(string funcName)
        {
            MethodInfo func = typeof(BattleWeather).GetMethod(funcName, BindingFlags.NonPublic | BindingFlags.Instance);
            if (func == null)
            {
                MPLOG.LogError(funcName + " 함수가 존재하지 않습니다");
                return;
            }
            func.Invoke(this, null);
        }

        //=====================================
        //효과
        //=====================================
        void EFF_RAIN()
        {
            string bundlePah = string.Format("Prefabs/Effects/{0}", selectWeather.effect_pref);
            // Same call in all three EFF_ methods: the prefab comes from the weather's
            // effect_pref, and the length is the duration minus 5 s (30 s gives 25).
            battleRoom.simBattleViewer.MakeWeatherEffect(bundlePah, Vector3.zero, 1.0f, durationTime - 5.0f, 10.0f);
        }

        void EFF_SNOW()
        {
            string bundlePah = string.Format("Prefabs/Effects/{0}", selectWeather.effect_pref);
            battleRoom.simBattleViewer.MakeWeatherEffect(bundlePah, Vector3.zero, 1.0f, durationTime - 5.0f, 10.0f);
        }

        void EFF_WIND()
        {
            string bundlePah = string.Format("Prefabs/Effects/{0}", selectWeather.effect_pref);
            battleRoom.simBattleViewer.MakeWeatherEffect(bundlePah, Vector3.zero, 1.0f, durationTime - 5.0f, 10.0f);
        }

        //=====================================
        //조건
        //=====================================
        bool NONE(string param)
        {
            // Always passes, so a weather with only NONE starts on its first check. DISNONE lets
            // NONE also be listed as an action.
            return true;
        }

        //=====================================
        //행동
        //=====================================
        void DISNONE() 
        {
       
        }

        bool RANDOM_RATE(string param)
        {
            // Passes when the draw is not above the param; with param 300, draws of 300 or less
            // pass. Each check uses a simRandom draw.
            int randomRate = battleRoom.simRandom.Range(1, 1000);
            int parmVal = int.Parse(param);
            if (parmVal >= randomRate)
                return true;

            return false;
        }

        bool COOLTIME(string param)
        {
            // Fails until battle time reaches the cool-down set by SETCOOLTIME; it starts at 0, so
            // it passes at first.
            if (weatherCoolTime > elapsedTime)
                return false;

            return true;
        }

        bool AFTERTIME(string param)
        {
            // The param is an absolute battle time in seconds, parsed with invariant culture so
            // "30.5" reads the same in every locale.
            float aftTime = float.Parse(param, System.Globalization.CultureInfo.InvariantCulture);
            if (aftTime > elapsedTime)
                return false;

            return true;
        }

        void ATKPOWER(string param)
        {
            // Format is "factor/kind/kind...". For example "1.2/3/5" sets the attack factor of
            // kinds 3 and 5 to 1.2 and leaves other kinds at 1.
            string[] paramArr = param.Split('/');
            float atkVal = float.Parse(paramArr[0], System.Globalization.CultureInfo.InvariantCulture);

            for (int i = 1; i < paramArr.Length; i++)
            {
                int kind = int.Parse(paramArr[i]);
                if (weatherAtk.ContainsKey(kind))
                    weatherAtk[kind] = atkVal;
                else
                    weatherAtk.Add(kind, atkVal);
            }
        }

        void DISATKPOWER()
        {
            // Keys are copied first so the dictionary is not changed while its Keys are being
            // enumerated. Entries are set back to 1 but stay in the dictionary.
            List<int> key = new List<int>();
            foreach (int index in weatherAtk.Keys)
                key.Add(index);

            for (int i = 0; i < key.Count; i++)
                weatherAtk[key[i]] = 1.0f;
        }


        void DEFPOWER(string param)
        {
            // Same "factor/kind/kind..." format as ATKPOWER, stored as defence factors.
            string[] paramArr = param.Split('/');
            float defVal = float.Parse(paramArr[0], System.Globalization.CultureInfo.InvariantCulture);

            for (int i = 1; i < paramArr.Length; i++)
            {
                int kind = int.Parse(paramArr[i]);
                if (weatherDef.ContainsKey(kind))
                    weatherDef[kind] = defVal;
                else
                    weatherDef.Add(kind, defVal);
            }
        }

        void DISDEFPOWER()
        {
            List<int> key = new List<int>();
            foreach (int index in weatherDef.Keys)
                key.Add(index);

            for (int i = 0; i < key.Count; i++)
                weatherDef[key[i]] = 1.0f;
        }

        void SPEED(string param)
        {
            string[] paramArr = param.Split('/');
            float spdVal = float.Parse(paramArr[0], System.Globalization.CultureInfo.InvariantCulture);

            for (int i = 1; i < paramArr.Length; i++)
            {
                int kind = int.Parse(paramArr[i]);
                if (weatherSpd.ContainsKey(kind))
                    weatherSpd[kind] = spdVal;
                else
                    weatherSpd.Add(kind, spdVal);
            }

            // Scales every current unit's agent speed by its kind's factor; kinds without a factor
            // use 1.
            List<BattleUnit> units = battleRoom.GetAllUnitList();
            for (int i = 0; i < units.Count; i++)
            {
                BattleUnit unit = units[i];
                unit.agent.speed *= GetSpdVal(unit.Kind);
            }
        }

        void DISSPEED()
        {
            // Divides by the same factors before they are reset, so this order must hold. A factor
            // of 0.5 turns speed 4 into 2, and this turns it back into 4.
            List<BattleUnit> units = battleRoom.GetAllUnitList();
            for (int i = 0; i < units.Count; i++)
            {
                BattleUnit unit = units[i];
                unit.agent.speed *= (1.0f / GetSpdVal(unit.Kind));
            }

            List<int> key = new List<int>();
            foreach (int index in weatherSpd.Keys)
                key.Add(index);

            for (int i = 0; i < key.Count; i++)
                weatherSpd[key[i]] = 1.0f;
        }

        void SETCOOLTIME(string param)
        {
            string[] paramArr = param.Split('/');
            // Format is "min/max". The cool-down ends at now + duration + a draw in min..max.
            // Apply runs about 5 s after the start, so with start 25, duration 20 and a draw of 12
            // the cool-down ends at 62.
            float coolTime = elapsedTime + durationTime;
            coolTime += battleRoom.simRandom.Range(float.Parse(paramArr[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(paramArr[1], System.Globalization.CultureInfo.InvariantCulture));
            weatherCoolTime = coolTime;
        }

        /// <summary>
        /// Empty, so the cool-down stays in force after the weather ends.
        /// </summary>
        void DISSETCOOLTIME()
        {
            
        }

        void UNIT_EFFECT(string param)
        {
            // Format is "effectKey/kind/kind...". A later call overwrites the key stored for a
            // kind.
            string[] paramArr = param.Split('/');
            string effectKey = paramArr[0];
            for (int i = 1; i < paramArr.Length; i++)
            {
                int kind = int.Parse(paramArr[i]);
                if (weatherUnitEffect.ContainsKey(kind))
                    weatherUnitEffect[kind] = effectKey;
                else
                    weatherUnitEffect.Add(kind, effectKey);
            }

            List<BattleUnit> units = battleRoom.GetAllUnitList();
            for (int i = 0; i < units.Count; i++)
            {
                BattleUnit unit = units[i];
                string efffectName = GetWeatherUnitEffect(unit.Kind);
                // Spawns the effect only on units whose kind now maps to this key.
                if (efffectName == effectKey)
                    unit.simViewer.MakeWeatherEffectForUnit(efffectName, unit.Pos, 1.0f);
            }
        }

        void DISUNIT_EFFECT()
        {
            List<BattleUnit> units = battleRoom.GetAllUnitList();
            for ( int i = 0; i < units.Count; i++)
            {
                BattleUnit unit = units[i];
                // Removes the effect through the key stored for the unit's kind, so this must run
                // before the keys are cleared.
                string effectKey = GetWeatherUnitEffect(unit.Kind);
                if (effectKey != string.Empty)
                    unit.simViewer.RemoveWeatherEffectForUnit(effectKey);
            }

            List<int> key = new List<int>();
            foreach (int index in weatherUnitEffect.Keys)
                key.Add(index);

            for (int i = 0; i < key.Count; i++)
                weatherUnitEffect[key[i]] = string.Empty;
        }

        void NO_ACT(string param)
        {
            // Every field is a unit kind; no value comes first. Each listed kind gets the
            // no-action flag.
            string[] paramArr = param.Split('/');
            for (int i = 0; i < paramArr.Length; i++)
            {
                int kind = int.Parse(paramArr[i]);
                if (weatherNonAction.ContainsKey(kind))
                    weatherNonAction[kind] = true;
                else
                    weatherNonAction.Add(kind, true);
            }

            List<BattleUnit> units = battleRoom.GetAllUnitList();
            for (int i = 0; i < units.Count; i++)
            {
                BattleUnit unit = units[i];
                // Copies the flag for the unit's kind onto every unit. Buildings get
                // BuildingBroken(false) whatever their kind.
                unit.weatherNonAction = GetWeatherNonAction(unit.Kind);
                if (unit.UnitType == GameDef.eUnitType.Building)
                    unit.simViewer.BuildingBroken(false);
            }
        }

        void DISNO_ACT()
        {
            List<BattleUnit> units = battleRoom.GetAllUnitList();
            for (int i = 0; i < units.Count; i++)
            {
                BattleUnit unit = units[i];
                // Clears the flag on every unit, not only the flagged kinds, and calls
                // BuildingBroken(true) on every building.
                unit.weatherNonAction = false;
                if (unit.UnitType == GameDef.eUnitType.Building)
                    unit.simViewer.BuildingBroken(true);
            }

            List<int> key = new List<int>();
            foreach (int index in weatherNonAction.Keys)
                key.Add(index);

            for (int i = 0; i < key.Count; i++)
                weatherNonAction[key[i]] = false;
        }

        /// <summary>
        /// The neutral value is 1 for attack, defence and speed, false for no-action, and empty for
        /// unit effects.
        /// </summary>
        public float GetAtkVal(int kind)
        {
            // Used by other code as a multiplier; ATKPOWER sets it and DISATKPOWER resets it.
            if (weatherAtk.ContainsKey(kind))
                return weatherAtk[kind];

            return 1.0f;
        }

        public float GetDefVal(int kind)
        {
            if(weatherDef.ContainsKey(kind))
                return weatherDef[kind];

            return 1.0f;
        }

        public float GetSpdVal(int kind)
        {
            if (weatherSpd.ContainsKey(kind))
                return weatherSpd[kind];

            return 1.0f;
        }

        /// <summary>
        /// Read by NO_ACT to set each unit's flag.
        /// </summary>
        public bool GetWeatherNonAction(int kind)
        {
            if (weatherNonAction.ContainsKey(kind))
                return weatherNonAction[kind];

            return false;
        }

        public string GetWeatherUnitEffect(int kind)
        {
            // An empty result means no unit effect is active for this kind; DISUNIT_EFFECT relies
            // on this.
            if (weatherUnitEffect.ContainsKey(kind))
                return weatherUnitEffect[kind];

            return string.Empty;
        }
    }
}
