using System;
using System.Collections.Generic;

namespace Core.Memory
{
	/// <summary>
	/// One ObjectPool per class, sized by the class's PoolAttribute, made on first use.
	/// </summary>
	public static class ObjectPools
	{
		private static Dictionary<Type, object> pools_ = new Dictionary<Type, object>();

		private static ObjectPool<T> GetPool<T>() where T : class, IPoolable, new()
		{
			object pool;
			if (!pools_.TryGetValue(typeof(T), out pool))
			{
				PoolAttribute attr = (PoolAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(PoolAttribute));
				pool = new ObjectPool<T>(attr.Capacity, attr.Grow);
				pools_.Add(typeof(T), pool);
			}
			return (ObjectPool<T>)pool;
		}

		public static T Acquire<T>() where T : class, IPoolable, new()
		{
			return GetPool<T>().Acquire();
		}

		public static void Release<T>(T obj) where T : class, IPoolable, new()
		{
			GetPool<T>().Release(obj);
		}
	}
}
