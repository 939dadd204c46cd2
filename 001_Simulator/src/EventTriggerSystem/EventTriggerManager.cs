/*
 * Scene-wide singleton that owns the trigger groups, keyed by group kind, and runs fired triggers.
 * Load reads a group's file once through EventTriggerEditUtil and files each trigger with Add, and
 * SetActive switches a whole group. A trigger that fires enqueues itself with EnUpdateQueue, and
 * Update calls it every frame until it turns inactive. Event registration and dispatch are
 * forwarded to one shared handler.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EventTriggerSystem
{
    public class EventTriggerManager : MonoBehaviour
    {
        public List<EventTriggerGroup> TriggerInfoList = new List<EventTriggerGroup>();
        
        /// <summary>
        /// Cleared in OnDestroy, so the next access to Instance finds or builds a fresh one.
        /// </summary>
        public static EventTriggerManager _Instance = null;
        public static EventTriggerManager Instance
        {
            get
            {
                if (_Instance == null)
                {
                    // Looks for an object named @EventTriggerManager, reusing its component or
                    // adding one, and creates that object if none exists. GameObject.Find only
                    // sees active objects.
                    GameObject go = GameObject.Find(string.Format("@{0}", typeof(EventTriggerManager).Name));
                    if (go == null)
                    {
                        go = new GameObject(string.Format("@{0}", typeof(EventTriggerManager).Name));
                    }
                    _Instance = go.GetComponent<EventTriggerManager>();
                    if (_Instance == null)
                    {
                        _Instance = go.AddComponent<EventTriggerManager>();
                    }
                }
                return _Instance;
            }
        }
        
        public EventTriggerGroup FindInfo(string groupkind)
        {
            return TriggerInfoList.Find(info => 
                {
                    if (info == null) 
                        return false;

                    if (info.GroupKind == groupkind) 
                        return true;

                    return false;
                });
        }

        #region update condition

        public bool IsTriggerAction()
        {
            return (_UpdateList.Count > 0) ? true : false;
        }

        /// <summary>
        /// Hands out the live queue, so changes made by the caller affect what Update runs.
        /// </summary>
        public Queue<EventTrigger> GetActionTrigger()
        {
            return _UpdateList;
        }

        public bool IsActiveGroup(string groupkind)
        {
            EventTriggerGroup info = FindInfo(groupkind);
            if (info != null)
            {
                foreach (var trigger in info.TriggerList)
                {
                    // A group counts as active if any of its triggers is active, whatever the
                    // group's own flag says.
                    if (trigger.Active) return true;
                }
            }
            return false;
        }

        public void SetActive(string groupkind, bool active)
        {
            EventTriggerGroup info = FindInfo(groupkind);
            if (info != null)
            {
                info.SetActive(active);
            }
        }
        #endregion

        #region load / remove / find
        public bool IsLoad(string groupkind)
        {
            EventTriggerGroup info = FindInfo(groupkind);
            if (null == info)
                return false;
            // A group with an empty list counts as not loaded, so its file can be loaded again
            // after RemoveAll.
            if (info.TriggerList.Count > 0)
                return true;
            else
                return false;
        }
        public void Load(string groupkind, bool useMD5)
        {
            // Groups that are already loaded are not read again.
            if (IsLoad(groupkind))
                return;

            EventTrigger[] triggers = EventTriggerEditUtil.LoadFile(groupkind, useMD5);
            // A null or empty result from the file adds nothing and creates no group.
            if (triggers != null && triggers.Length > 0)
            {
                foreach (EventTrigger trigger in triggers)
                {
                    Add(groupkind, trigger);
                }
            }
        }

        public void Add(string groupkind, EventTrigger trigger)
        {
            EventTriggerGroup info = FindInfo(groupkind);
            // Groups are created on first use, so adding to an unknown kind makes a new, inactive
            // group.
            if (null == info)
            {
                info = ScriptableObject.CreateInstance<EventTriggerGroup>();
                info.GroupKind = groupkind;
                info.TriggerList = new List<EventTrigger>();
                TriggerInfoList.Add(info);
            }

            // A trigger already in the group is not added twice; a new one takes on the group's
            // kind.
            if (!info.TriggerList.Contains(trigger))
            {
                trigger.GroupKind = info.GroupKind;
                info.TriggerList.Add(trigger);
            }
        }
        public void Remove(string groupkind, EventTrigger trigger)
        {
            EventTriggerGroup info = FindInfo(groupkind);
            if (null == info)
                return;

            if (info.TriggerList.Contains(trigger))
            {
                // The trigger is switched off before removal, so its conditions and actions are
                // shut down.
                trigger.SetActive(false);
                info.TriggerList.Remove(trigger);
            }
        }
        public void RemoveAll(string groupkind)
        {
            EventTriggerGroup info = FindInfo(groupkind);
            if (null == info)
                return;

            // The group object stays in TriggerInfoList; only its triggers are switched off and
            // dropped.
            info.SetActive(false);
            info.TriggerList.Clear();
        }
        
        public EventTrigger Find(string groupkind, string eventtriggername)
        {
            EventTriggerGroup info = FindInfo(groupkind);
            if (null == info)
                return null;

            return info.Find(eventtriggername);
        }
        #endregion

        public int TriggerCount(string groupkind)
        {
            EventTriggerGroup info = FindInfo(groupkind);
            if (null == info)
                return 0;

            return info.TriggerList.Count;
        }

        #region Trigger UpdateAction

        Queue<EventTrigger> _UpdateList = new Queue<EventTrigger>();  
        
        public void EnUpdateQueue(EventTrigger trigger)
        {
            _UpdateList.Enqueue(trigger);
        }
        public void Update()
        {
            // Only the triggers queued when the loop starts are processed, so each runs at most
            // once per frame even though active ones are put back at the end.
            int Count = _UpdateList.Count;
            for (int icnt = 0; icnt < Count; icnt++)
            {
                EventTrigger trigger = _UpdateList.Dequeue();
                // Active is checked before Update, so a trigger that finishes during this call is
                // requeued once more and dropped on the next frame.
                if (trigger.Active)
                {
                    trigger.Update();
                    _UpdateList.Enqueue(trigger);
                }
            }
        }
        #endregion

        #region Trigger EventCondition EventHandler

        /// <summary>
        /// Event callbacks are registered, removed and raised per Type through this one shared
        /// handler.
        /// </summary>
        EventHandler _EventHandler = new EventHandler();

        public void RegEvent(Type type, System.EventHandler handlefunc)
        {
            _EventHandler.RegEvent(type, handlefunc);
        }
        public void ClearEvnet(Type type, System.EventHandler handlefunc)
        {
            _EventHandler.CleanEvent(type, handlefunc);
        }
        public void OnEvent(Type type, params object[] values)
        {
            _EventHandler.OnEvent(type, values);
        }
        #endregion

        void OnDestroy()
        {
            _Instance = null;
        }
    }
}
