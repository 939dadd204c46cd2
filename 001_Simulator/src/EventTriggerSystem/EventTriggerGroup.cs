/*
 * Holds the triggers of one group kind and switches them together. Activating the group turns on
 * only the triggers that have at least one event or state and whose Enable flag is set; the rest
 * are switched off. Deactivating the group switches off every trigger. A single trigger can only
 * be switched while the group is active.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EventTriggerSystem
{
    public class EventTriggerGroup : ScriptableObject
    {
        public bool Active;
        public string GroupKind = string.Empty;
        public List<EventTrigger> TriggerList = new List<EventTrigger>();

        public void SetActive(bool active)
        {
            Active = active;

            foreach (var trigger in TriggerList)
            {
                if (Active)
                {
                    if (trigger.ConditionCount > 0)
                    {
                        trigger.SetActive(trigger.Enable);
                    }
                    else
                    {
                        trigger.SetActive(false);
                    }
                }
                else
                {
                    trigger.SetActive(false);
                }
            }
        }

        public void SetTriggerActive(string eventtriggername, bool active)
        {
            if (Active == false)
                return;

            EventTrigger trigger = Find(eventtriggername);
            if (null != trigger)
            {
                trigger.SetActive(active);
            }
        }

        public EventTrigger Find(string eventtriggername)
        {
            // Returns the first trigger with that name, or null.
            return TriggerList.Find(trigger => (trigger.Name == eventtriggername) ? true : false);
        }
    }
}
