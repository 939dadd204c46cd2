// Stand-in for the Unity engine's UnityEngine.Profiler: the profiler is not supported; the heap sizes are the runtime's.
using System;

namespace UnityEngine
{
	public sealed class Profiler
	{
		public static bool supported
		{
			get { return false; }
		}

		public static uint usedHeapSize
		{
			get { return (uint)GC.GetTotalMemory(false); }
		}

		public static uint GetMonoUsedSize()
		{
			return (uint)GC.GetTotalMemory(false);
		}

		public static uint GetMonoHeapSize()
		{
			return (uint)GC.GetGCMemoryInfo().HeapSizeBytes;
		}

		public static int GetRuntimeMemorySize(Object o)
		{
			return 0;
		}
	}
}
