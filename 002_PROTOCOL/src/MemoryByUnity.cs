using UnityEngine;

/// <summary>
/// The memory the engine reports for its own objects, for the memory check screens.
/// </summary>
public static class MemoryByUnity
{
	/// <summary>
	/// The runtime size, in bytes, of every loaded object of every type added up.
	/// </summary>
	public static int GetObjectTypeTotalMemory()
	{
		int total = 0;
		foreach (Object obj in Resources.FindObjectsOfTypeAll(typeof(Object)))
		{
			total += Profiler.GetRuntimeMemorySize(obj);
		}
		return total;
	}
}
