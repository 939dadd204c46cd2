/*
 * Files NrQuestTutorialInfo rows per quest, then per Step, as a singleton. Add packs package,
 * group and quest kind into one long key and creates the quest's step dictionary on first use.
 * IsTutorial, GetList and Get rebuild the same key to read the rows back.
 */
using System.Collections.Generic;
using UnityEngine;
using ValtaNix;

/// <summary>
/// Tutorial steps by quest (package, group and quest kind), each quest's steps by step number.
/// </summary>
public class TableQuestTutorial : NrTSingleton<TableQuestTutorial>, ITable
{
	Dictionary<long, Dictionary<byte, NrQuestTutorialInfo>> tutorialInfo = new Dictionary<long, Dictionary<byte, NrQuestTutorialInfo>>();

	TableQuestTutorial() {}

	public bool Initialize()
	{
		return true;
	}

	static long Key(byte packagekind, byte groupkind, short questkind)
	{
		// Package lands in bits 24-31, group in 16-23 and quest kind in 0-15, so (1, 2, 3) gives
		// 16908291. The ushort cast keeps quest kind -1 at 65535 instead of sign-extending over
		// the upper bits.
		return ((long)packagekind << 24) | ((long)groupkind << 16) | (ushort)questkind;
	}

	public void Add(ISetRow isr)
	{
		NrQuestTutorialInfo info = isr as NrQuestTutorialInfo;
		if (info == null)
		{
			Debug.LogError("NrQuestTutorialInfo cast error!");
			return;
		}

		long key = Key(info.PackageKind, info.GroupKind, info.QuestKind);
		if (!tutorialInfo.ContainsKey(key))
		{
			tutorialInfo.Add(key, new Dictionary<byte, NrQuestTutorialInfo>());
		}
		// A repeated Step for the same quest replaces the earlier row.
		tutorialInfo[key][info.Step] = info;
	}

	public bool IsTutorial(byte packagekind, byte groupkind, short questkind)
	{
		return tutorialInfo.ContainsKey(Key(packagekind, groupkind, questkind));
	}

	/// <summary>
	/// The quest's steps by step number; null for a quest without a tutorial.
	/// </summary>
	public Dictionary<byte, NrQuestTutorialInfo> GetList(byte packagekind, byte groupkind, short questkind)
	{
		Dictionary<byte, NrQuestTutorialInfo> steps;
		tutorialInfo.TryGetValue(Key(packagekind, groupkind, questkind), out steps);
		return steps;
	}

	public NrQuestTutorialInfo Get(byte packagekind, byte groupkind, short questkind, byte step)
	{
		Dictionary<byte, NrQuestTutorialInfo> steps = GetList(packagekind, groupkind, questkind);
		NrQuestTutorialInfo info;
		if (steps != null && steps.TryGetValue(step, out info))
		{
			return info;
		}
		return null;
	}
}
