using System;
using System.Collections.Generic;

namespace Core.Memory
{
	/// <summary>
	/// One ObjectPool for each poolable class, made on first use with the size its Pool attribute
	/// gives (or 16, 1 without one).
	/// </summary>
	public static class ObjectPools
	{
		static readonly Dictionary<Type, object> pools = new Dictionary<Type, object>();

		static ObjectPool<T> Get<T>() where T : class, IPoolable, new()
		{
			object pool;
			if (!pools.TryGetValue(typeof(T), out pool))
			{
				PoolAttribute size = (PoolAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(PoolAttribute));
				pool = size == null ? new ObjectPool<T>(16, 1) : new ObjectPool<T>(size.Capacity, size.GrowSize);
				pools.Add(typeof(T), pool);
			}
			return (ObjectPool<T>)pool;
		}

		public static T Acquire<T>() where T : class, IPoolable, new()
		{
			return Get<T>().Acquire();
		}

		public static void Release<T>(T item) where T : class, IPoolable, new()
		{
			Get<T>().Release(item);
		}
	}
}
