/*
 * Runs queued states cooperatively: each Update executes, once, every state that was queued when
 * it began. States that return true are queued again, and those that return false are dropped.
 */
namespace WelmeVel.Framework.ActiveState
{
	using System;
	using System.Collections.Generic;

	public class ActiveStateDelegate : IActiveState
	{
		public delegate Boolean Callback( IActiveStateContainer asc );
		private Callback callback { get; set; }
		public ActiveStateDelegate( Callback cb )
		{
			callback = cb;
		}
		public Boolean Execute( IActiveStateContainer asc )
		{
			return callback( asc );
		}
	}

	public class ActiveStateQueue : IActiveStateContainer
	{
		private Queue<IActiveState> m_asQueue = new Queue<IActiveState>();
		public int Count { get { return m_asQueue.Count; } }
		public void Update()
		{
			IActiveState ias = null;
			// The count is fixed at the start, so states enqueued during this pass wait for the
			// next Update.
			for ( int i = Count; i > 0; i-- )
			{
				ias = Dequeue();
				if ( ias != null && ias.Execute( this ) == true )
					Enqueue( ias );
			}
		}
		public void Enqueue( IActiveState ias )
		{
			m_asQueue.Enqueue( ias );
		}
		public IActiveState Dequeue()
		{
			if ( Count > 0 )
				return m_asQueue.Dequeue();
			return null;
		}
		public void Clear()
		{
			m_asQueue.Clear();
		}
	}
}
