using System;
using UnityEngine;

/// <summary>
/// The frame-rate counter that the battle views and the debug dialogs read: Update is called once a
/// frame and the rate is measured over the real time since the last Reset or the last half second.
/// </summary>
public static class Fps
{
	const float INTERVAL = 0.5f;

	static float startTime = Time.realtimeSinceStartup;
	static int frames = 0;
	static float fps = 0f;

	public static void Reset()
	{
		startTime = Time.realtimeSinceStartup;
		frames = 0;
		fps = 0f;
	}

	public static void Update()
	{
		frames++;
		float elapsed = Time.realtimeSinceStartup - startTime;
		if (elapsed >= INTERVAL)
		{
			fps = frames / elapsed;
			startTime = Time.realtimeSinceStartup;
			frames = 0;
		}
	}

	public static float GetFPS()
	{
		return fps;
	}

	public static int GetgcCount()
	{
		return GC.CollectionCount(0);
	}

	public static long GetgcTotalMemory()
	{
		return GC.GetTotalMemory(false);
	}
}
