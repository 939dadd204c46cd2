/*
 * Provides shared stage coroutines. One switches to the empty level. The other runs garbage
 * collection on a background thread, waits for it frame by frame, logs the managed heap size, then
 * waits for Unity to finish unloading unused assets.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public static class TsGC  
{
	public static bool _isRunning = false;
	public static bool IsRunning { get { return _isRunning; } }
	
	public static void ThreadFunc()
	{
		System.GC.Collect();
		System.GC.Collect();
		System.GC.Collect();
		System.GC.Collect();
		System.GC.Collect();
		System.GC.Collect();
		System.GC.Collect();
		System.GC.Collect();
		System.GC.Collect();
		System.GC.Collect();
		System.GC.WaitForPendingFinalizers();
		_isRunning = false;
	}
	
	public static void Collect()
	{
		// The flag is set before the thread starts, so the poll in MemoryCleaning cannot see false
		// before the collection has run.
		_isRunning = true;
		
		System.Threading.Thread threadRun = new System.Threading.Thread(TsGC.ThreadFunc);
		threadRun.Start();
	}
}

public static class CommonStageProc 
{
	public static IEnumerator UnloadScene()
	{
		yield return 0;
		Application.LoadLevel("empty");
		yield return 0;
	}

    public static IEnumerator MemoryCleaning()
    {
		yield return 0;
		TsGC.Collect();
		while (TsGC._isRunning)
		{
			yield return 0;
		}

		LogHeapMemory();

		AsyncOperation wait = Resources.UnloadUnusedAssets();
		while (wait.isDone == false)
		{
			yield return 0;
		}
    }	

	private static void LogHeapMemory()
	{
		long HeapMemSize = Profiler.GetMonoUsedSize();
		// Converts bytes to kilobytes by integer division; for example, 5,242,880 bytes is logged
		// as 5120Kb.
		HeapMemSize = HeapMemSize/1024;
		NDebug.Log("{0} : {1}Kb", Application.loadedLevelName, HeapMemSize);
	}
}
