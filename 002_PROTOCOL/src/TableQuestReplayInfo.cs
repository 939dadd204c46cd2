/*
 * Singleton lookup of NrQuestReplay rows by their string QuestKind, filled through Add and read
 * through Get.
 */
using System.Collections.Generic;
using UnityEngine;
using ValtaNix;

/// <summary>
/// The replay that a quest shows, by quest kind (questreplay.txt).
/// </summary>
public class TableQuestReplayInfo : NrTSingleton<TableQuestReplayInfo>, ITable
{
	Dictionary<string, NrQuestReplay> replayInfo = new Dictionary<string, NrQuestReplay>();

	TableQuestReplayInfo() {}

	public bool Initialize()
	{
		return true;
	}

	public void Add(ISetRow isr)
	{
		NrQuestReplay info = isr as NrQuestReplay;
		if (info == null)
		{
			Debug.LogError("NrQuestReplay cast error!");
			return;
		}
		// A repeated QuestKind overwrites the earlier row; a null QuestKind makes the indexer
		// throw.
		replayInfo[info.QuestKind] = info;
	}

	public NrQuestReplay Get(string questKind)
	{
		NrQuestReplay info;
		// An unknown kind gives null.
		replayInfo.TryGetValue(questKind, out info);
		return info;
	}
}
