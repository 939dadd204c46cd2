using UnityEngine;

namespace EventTriggerSystem
{
	/// <summary>
	/// Base for every condition item. Each subclass must implement Verify().
	/// </summary>
	public abstract class State : EventTriggerItem
	{
		protected State() : base()
		{
		}

		// State 클래스의 Verify()는 반드시 구현되어야합니다.
		public abstract bool Verify();
	}
}
