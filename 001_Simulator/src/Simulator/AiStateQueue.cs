/*
 * Runs a round-robin queue of AI states: each Update executes up to Count states from the front
 * and re-queues those returning CountState or NoCountState, dropping any other result; Stop pauses
 * Update.
 */
using System.Collections.Generic;

namespace Simulator
{
	public class AiStateQueue : IAiStateContainer
	{
		System.Collections.Generic.Queue<IAiState> m_asQueue = new System.Collections.Generic.Queue<IAiState>();
		
		private bool update_flag = true;
		public int processAiNum = -1;
		
		public bool GetActiveState() { return update_flag; }
		
		public void Stop() { update_flag = false; }

		public void Resume() { update_flag = true; }
		
		public void Update()
		{
			if( !update_flag )
				return;
			
			IAiState ias = null;
			
			for ( int num = Count; num > 0; num--)
			{
				ias = Dequeue();
				if( ias != null )
				{
					AiStateReturn ret = ias.Execute(this);
					if (ret == AiStateReturn.CountState)
					{
						Enqueue(ias);
						// CountState costs two steps of the budget: with Count 5, three such
						// states take num 5→3→1→-1 and the pass ends.
						num--;
					}
					else if(ret == AiStateReturn.NoCountState)
					{
						Enqueue(ias);
					}
				}
			}
		}
		
		public int Count 
		{ 
			get 
			{ 
				// A processAiNum above zero caps each pass; the default -1 means the whole queue.
				if( processAiNum > 0 )
				{
					return processAiNum < m_asQueue.Count ? processAiNum : m_asQueue.Count;
				}
				return m_asQueue.Count;
			}
		}
		
		public void Enqueue(IAiState ias) 
		{ 
			m_asQueue.Enqueue(ias); 
		}
		
		public IAiState Dequeue()	
		{
			if (Count > 0)
			{
				return m_asQueue.Dequeue();
			}
			return null;
		}
		
		public void Clear() { m_asQueue.Clear(); }
	}
}
