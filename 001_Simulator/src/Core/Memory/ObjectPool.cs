using System;
using System.Collections.Generic;

namespace Core.Memory
{
	/// <summary>
	/// Reuses objects of one class: Acquire takes a released one (making Grow new ones when none
	/// is left), Release gives it back, keeping at most Capacity of them.
	/// </summary>
	public class ObjectPool<T> where T : class, IPoolable, new()
	{
		private Stack<T> free_ = new Stack<T>();
		private int capacity_;
		private int grow_;

		public ObjectPool(int capacity, int grow)
		{
			capacity_ = capacity;
			grow_ = Math.Max(1, grow);
		}

		public T Acquire()
		{
			if (free_.Count == 0)
			{
				for (int i = 0; i < grow_; ++i)
					free_.Push(new T());
			}

			T obj = free_.Pop();
			obj.OnAcquire();
			return obj;
		}

		public void Release(T obj)
		{
			obj.OnRelease();
			if (free_.Count < capacity_)
				free_.Push(obj);
		}
	}
}
