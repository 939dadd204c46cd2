/*
 * Routes game events by type name to trigger objects. Constructing EventHandler scans
 * Assembly-CSharp for direct subclasses of EventValue and makes one EventHandle per subclass, each
 * holding one reused value instance. RegEvent, CleanEvent and OnEvent find a handle by the given
 * type's Name and do nothing when none matches. Firing fills that shared value from the arguments
 * and passes it to every subscriber; an Event subclass subscribes its OnEvent, which runs its
 * registered function only when Verify accepts the value.
 */
using UnityEngine;
using System.Collections.Generic;

namespace EventTriggerSystem
{
	public class EventHandle
	{
		public event System.EventHandler Event;
		public EventValue Value;

		public EventHandle() {}

		public void OnEvent(params object[] values)
		{
			if (Event != null)
			{
				if (values != null) Value.SetValue(values);

				Event(this, Value);
			}
		}
	}

	public abstract class EventValue : System.EventArgs 
	{
		public abstract void SetValue(params object[] values);
	}

	public class EventHandler
	{
		private Dictionary<string, EventHandle> _HandlerList = new Dictionary<string, EventHandle>();

		public EventHandler()
		{
			RegisterHandler();
		}

		public void RegisterHandler()
		{
			System.Reflection.Assembly[] assemblys = System.AppDomain.CurrentDomain.GetAssemblies();
			foreach (System.Reflection.Assembly assembly in assemblys)
			{
				if (assembly.ManifestModule.Name == "Assembly-CSharp.dll")
				{
					foreach (System.Type type in assembly.GetTypes())
					{
						if (type.BaseType == typeof(EventValue))
						{
							EventHandle handle = new EventHandle();
							handle.Value = System.Activator.CreateInstance(type) as EventValue;
							// A subclass named EventValue_Login gets the key 'Event_Login', so
							// lookups by type.Name reach it only through a type named Event_Login.
							// Two subclasses that map to one key make Add throw inside the
							// constructor.
							string key = string.Format("Event_{0}", type.Name.Replace("EventValue_", string.Empty));

							_HandlerList.Add(key, handle);
						}
					}
				}
			}
		}

		public void RegEvent(System.Type type, System.EventHandler handlefunc)
		{
			if (_HandlerList.ContainsKey(type.Name))
			{
				EventHandle handle = _HandlerList[type.Name];
				handle.Event += handlefunc;
			}
		}

		public void CleanEvent(System.Type type, System.EventHandler handlefunc)
		{
			if (_HandlerList.ContainsKey(type.Name))
			{
				EventHandle handle = _HandlerList[type.Name];
				handle.Event -= handlefunc;
			}
		}

		public void OnEvent(System.Type type, params object[] value)
		{
			if (_HandlerList.ContainsKey(type.Name))
			{
				EventHandle handle = _HandlerList[type.Name];
				handle.OnEvent(value);
			}
		}
	}

    public abstract class Event : EventTriggerItem
	{
		private System.Action _EventFunc { get; set; }

		public void RegEventFunc(System.Action func)
		{
			_EventFunc = func;
		}

		public abstract bool Verify(System.EventArgs e);
		public void OnEvent(object sender, System.EventArgs e)
		{
			if (Verify(e) == true && _EventFunc != null)
			{
				_EventFunc();
			}
		}

		public void RegisterEvent()
		{
			EventTriggerManager.Instance.RegEvent(this.GetType(), OnEvent);
		}

		public void CleanEvent()
		{
			EventTriggerManager.Instance.ClearEvnet(this.GetType(), OnEvent);
		}
	};
}
