using System.Collections.Generic;
using UnityEngine;
using ValtaNix;

/// <summary>
/// The tutorial's positions by map: a map's own setting replaces the position that the tutorial
/// step gives; where the map has none, the step's values stay.
/// </summary>
public class TableQuestTutorialSettings : NrTSingleton<TableQuestTutorialSettings>, ITable
{
	List<NrQuestTutorialSettingsInfo> settings = new List<NrQuestTutorialSettingsInfo>();

	TableQuestTutorialSettings() {}

	public bool Initialize()
	{
		return true;
	}

	public void Add(ISetRow isr)
	{
		NrQuestTutorialSettingsInfo info = isr as NrQuestTutorialSettingsInfo;
		if (info == null)
		{
			Debug.LogError("NrQuestTutorialSettingsInfo cast error!");
			return;
		}
		settings.Add(info);
	}

	NrQuestTutorialSettingsInfo Find(short mapuniq, int buildKind)
	{
		for (int i = 0; i < settings.Count; ++i)
		{
			if (settings[i].MapUniq == mapuniq && settings[i].BuildKind == buildKind)
			{
				return settings[i];
			}
		}
		return null;
	}

	public void GetBuildingPos(short mapuniq, int buildKind, ref int posX, ref int posY, ref int subKind)
	{
		NrQuestTutorialSettingsInfo info = Find(mapuniq, buildKind);
		if (info != null)
		{
			posX = info.PosX;
			posY = info.PosY;
			subKind = info.BuildSubKind;
		}
	}

	public void GetEnemyPos(short mapuniq, ref float posX, ref float posY)
	{
		NrQuestTutorialSettingsInfo info = Find(mapuniq, 0);
		if (info != null)
		{
			posX = info.PosX;
			posY = info.PosY;
		}
	}
}
