/*
 * Base for the items kept in a trigger's lists; Parent is not serialized and points back to the
 * owning trigger.
 */
namespace EventTriggerSystem
{
    public class EventTriggerItem : EventTriggerObject
    {
        [System.NonSerialized]
        public EventTrigger Parent;
        
        public virtual string GetComment()
        {
            return string.Empty;
        }
    }
}
