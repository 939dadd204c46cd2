/*
 * Runs chained event actions through an active-state queue: Enable queues this action's Execute
 * and a PopNext step, then calls Init. A false Execute deactivates the action. Once IsNext is
 * true, PopNext enables NextItem on the same container, which extends the chain.
 */
using UnityEngine;
using WelmeVel.Framework.ActiveState;

namespace EventTriggerSystem
{
    public abstract class Action : EventTriggerItem
	{
		[System.NonSerialized] public Action NextItem = null;
        public abstract void Init();
		public abstract bool Execute();
		public abstract bool IsNext();

        public bool Enable(IActiveStateContainer iasc)
		{			
			iasc.Enqueue(new ActiveStateDelegate(Execute /* Callback to execute event action */));
			iasc.Enqueue(new ActiveStateDelegate(PopNext));
			Init();
			return false;
		}
		
		private void ExecuteNextBehavior(IActiveStateContainer iasc)
		{
			if (NextItem != null )
			{
				NextItem.Enable(iasc);
			}
		}

		private bool Execute(IActiveStateContainer iasc)
		{
			bool Ret = Execute();
			if(!Ret) SetActive(false);
			return Ret;
		}

		private bool PopNext(IActiveStateContainer iasc)
		{
			if(IsNext())
			{
				ExecuteNextBehavior(iasc);
				return false;
			}
			return true;
		}
	};
}
