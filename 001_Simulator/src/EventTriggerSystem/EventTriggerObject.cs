/*
 * Base for all trigger objects. SetActive stores the flag, then calls OnActive or OnDeActive,
 * which subclasses override; setting the same value again still runs the hook.
 */
using UnityEngine;

namespace EventTriggerSystem
{
    [System.SerializableAttribute] public abstract class EventTriggerObject : ScriptableObject
    {
        public bool Active { get { return _Active; } }
        private bool _Active = false;
        public void SetActive(bool active)
        {
            _Active = active;
            if (active == false)
            {
                OnDeActive();
            }
            else
            {
                OnActive();
            }
        }

        public virtual void OnActive()
        {
        }
        public virtual void OnDeActive()
        {
        }
    }
}
