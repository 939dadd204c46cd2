/*
 * Runs a list of active states one at a time in insertion order: only the first state executes,
 * and it is removed once Execute returns false, so the next one starts on a later call. Update
 * throttles this to once per updateInterval of Time.time, while FixedUpdate executes the head on
 * every call.
 */
using UnityEngine;
using System.Collections.Generic;

namespace WelmeVel.Framework.ActiveState
{
	public class ActiveStateSingle : IActiveStateContainer
	{
		private LinkedList<IActiveState> m_aActiveState = new LinkedList<IActiveState>();
		
		// measure timer
		// 일정시간이 흐르면 Update() 로직을 호출해주어야하는데 
		// 현재 1초에 10번 정도 하면 무난하듯.. 따라서 0.1초씩 처리 
		private float nextUpdate;
		private float updateInterval = 0.1f;
		
		protected float time;
		
		public ActiveStateSingle()
		{
		   
		}
		
		public void Update()
		{
			if (Time.time < nextUpdate)
				return;
			
			nextUpdate = Time.time + updateInterval;
			
	         if (m_aActiveState.Count > 0 )
	         {
	            if (m_aActiveState.First.Value.Execute(this) == false)
	                m_aActiveState.RemoveFirst();
	         }			
		}
		
		public void FixedUpdate( float dt )			
		{
	         if( m_aActiveState.Count > 0 )
	         {
	            if (m_aActiveState.First.Value.Execute(this) == false)
	                m_aActiveState.RemoveFirst();
	         }				
		}
		
		public int Count { get { return m_aActiveState.Count; } }
		
		public void Enqueue(IActiveState ias)
		{
			m_aActiveState.AddLast(ias);
		}
		
		public IActiveState Dequeue()
		{
			// Dequeue needs a non-empty list, since First is null when the list is empty; Current
			// returns null in that case instead.
			IActiveState ias = m_aActiveState.First.Value;
			m_aActiveState.RemoveFirst();
			return ias;
		}
		
		public IActiveState Current
		{
			get {
				if (m_aActiveState.Count == 0)
					return null;
				return m_aActiveState.First.Value;
			}
		}
	}
}
