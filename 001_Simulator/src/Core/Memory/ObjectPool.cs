using System.Collections.Generic;

namespace Core.Memory
{
	/// <summary>
	/// Reuses objects of one type: Acquire hands out a free one (making growSize new ones when
	/// none is free), Release takes it back; past capacity free objects a released one is dropped.
	/// Each gets OnAcquire and OnRelease as it goes out and comes back.
	/// </summary>
	public class ObjectPool<T> where T : class, IPoolable, new()
	{
		readonly Stack<T> free = new Stack<T>();
		readonly int capacity;
		readonly int growSize;

		public ObjectPool(int capacity, int growSize)
		{
			this.capacity = capacity;
			this.growSize = growSize < 1 ? 1 : growSize;
		}

		public T Acquire()
		{
			if (free.Count == 0)
			{
				for (int i = 0; i < growSize; ++i)
				{
					free.Push(new T());
				}
			}
			T item = free.Pop();
			item.OnAcquire();
			return item;
		}

		public void Release(T item)
		{
			if (item == null)
			{
				return;
			}
			item.OnRelease();
			if (free.Count < capacity)
			{
				free.Push(item);
			}
		}
	}
}
