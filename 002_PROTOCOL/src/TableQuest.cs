/*
 * Builds all quest data from a folder. Load reads questlist.txt, takes file names from column 0 of
 * its order section, and loads each file in that order. questidx.txt feeds TableQuestIdx; every
 * other file is treated as one quest and runs through seven section loaders, which fill Quest
 * objects in QuestManager and the direction, trigger and unit singletons. The loaders share
 * _questKind: LoadQuestInfo sets it and the later loaders key their rows by it. LoadQuestInfo must
 * therefore run first for each file, and the field is reset to 0 before each file.
 */
using System.Collections.Generic;
using UnityEngine;

using ValtaNix;
using Quest;
using System;
using System.Text;

public class TableQuest : NrTSingleton<TableQuest>
{
    /// <summary>
    /// Kind of the last valid quest read from the current file's [TableQuestInfo] section; 0 means
    /// none, and that stops the direction and trigger loaders.
    /// </summary>
    private int _questKind = 0;

    // 한번만 로류 할려고
    bool bLoadStart = false;

	private TableQuest()
	{
	}

	public bool Initialize()
	{
		return true;
	}

    // 새로 하지 않을 경우 보여줄 퀘스트도 추가해준다.
    private void InitializeQuestPackage()
    {
        // Registers package kind 0 in QuestManager with a single group of kind 0.
        Quest.QuestPackage Package  = new Quest.QuestPackage();
        Package.Kind        = 0;
        
        Quest.QuestGroup QuestGroup = new Quest.QuestGroup();
        QuestGroup.Kind                    = 0;
        QuestGroup.PackageKind             = 0;
        
        Package.AddGroup( QuestGroup.Kind, QuestGroup );
        
        NrTSingleton<QuestManager>.Instance.AddAPackage( Package.Kind, Package );
    }

    // quest list를 만들어 읽어오도록
    public void Load(string foldername, bool useMD5 = false)
    {
        // Must come before the file loop, because LoadQuestInfo adds every quest to group (0, 0)
        // and relies on that group being registered.
        InitializeQuestPackage();

        StringBuilder pathBuider = new StringBuilder(foldername);
        // Everything below sits in one try block, so an exception in any file is logged and the
        // remaining files are not loaded.
        try
        {
            NDataReader dRssListReader = new NDataReader();
            dRssListReader.UseMD5 = useMD5;

            pathBuider.Append("/questlist.txt");
            // The list file path is resolved through TsLoader with the caller's useMD5 flag, the
            // same flag set on the reader above.
            string filePath = TsLoader.GetDataFilePath(pathBuider.ToString(), useMD5);

            dRssListReader.Load(filePath);

            // 읽을 파일 목록
            NDataSection sec = dRssListReader["order"];

            // Column 0 of each row in the order section is a file name relative to foldername, and
            // the list fixes the load order.
            List<string> levelFileName = new List<string>();
            foreach (NDataReader.Row row in sec)
            {
                levelFileName.Add(row.GetColumn(0));
            }

            // 리소스 로드
            foreach (string fileName in levelFileName)
            {
                // For folder "data" and file "q1.txt" this builds "data/q1.txt" before TsLoader
                // resolves the actual path.
                string sPathA = string.Format("{0}{1}{2}", foldername, "/", fileName);
                string filePathA = TsLoader.GetDataFilePath(sPathA, useMD5);

                // read dr.
                NDataReader dr = new NDataReader();
                // Each listed file's reader gets UseMD5 set to true whatever useMD5 was passed in.
                dr.UseMD5 = true;

                // A file that fails to load is skipped and the loop moves on to the next name.
                if (!dr.Load(filePathA))
                {
                    continue;
                }
                
                // Only an exact match on questidx.txt goes to the index loader; every other file
                // is parsed as a quest file.
                if (fileName.Equals("questidx.txt"))
                    LoadQuestIdx(dr);
                else
                {
                    // 파일 하나당 퀘스트 키 하나씩
                    _questKind = 0;

                    // Order matters: LoadQuestInfo sets _questKind, which the remaining loaders
                    // use as their key.
                    LoadQuestInfo(dr);
                    LoadQuestDirection(dr);
                    LoadQuestTrigger(dr);
                    LoadQuestSupportUnit(dr);
                    LoadQuestUseUnit(dr);
                    LoadQuestEnableUnit(dr);
                    LoadQuestDisableUnit(dr);
                }
            }
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError(e);
        }
    }


    // dr을 넘겨받아 읽어 데이터를 메모리에 기록
    private void CommonParse(NDataReader dr)
    {
        // Same dispatch as the loop in Load, but for a reader that is already loaded, and any file
        // name containing "questidx" counts as the index file.
        if(dr.FileName.Contains("questidx") == true)
        {
            LoadQuestIdx(dr);
        }
        else
        {
            _questKind = 0;

            LoadQuestInfo(dr);
            LoadQuestDirection(dr);
            LoadQuestTrigger(dr);
            LoadQuestSupportUnit(dr);
            LoadQuestUseUnit(dr);
            LoadQuestEnableUnit(dr);
            LoadQuestDisableUnit(dr);
        }
    }

    //  questidx
    void LoadQuestIdx(NDataReader dr)
    {
        // Rows of [TableIdx] become NrQuestIdx entries. A kind already present keeps its first
        // entry, and the logged count includes skipped duplicates.
        if (dr.BeginSection("[TableIdx]") == false)
            return;

        int nCount = 0;
        foreach (NDataReader.Row row in dr)
        {
            NrQuestIdx kData = new NrQuestIdx();
            kData.SetData(row);

            if (null == NrTSingleton<TableQuestIdx>.Instance.GetFromKind(kData.QuestKind))
            {
                NrTSingleton<TableQuestIdx>.Instance.Add(kData.QuestKind, kData);
            }

            nCount++;
        }
        NDebug.Log("questidx Count = {0}", nCount);
    }

    // 퀘스트 정보
    void LoadQuestInfo(NDataReader dr)
    {
        if (dr.BeginSection("[TableQuestInfo]") == false)
            return;

        // The try covers the whole loop, so a failing row logs only the exception message and
        // drops the rest of the section.
        try
        {
            foreach (NDataReader.Row row in dr)
            {
                NrQuestInfo kData = new NrQuestInfo();
                kData.SetData(row);

                // 없는거면 실패 처리
                if (0 >= kData.QuestKind)
                    continue;

                // Rows with kind 0 or less are skipped above. With several valid rows, _questKind
                // ends up holding the last one's kind, so kinds 101 then 102 leave 102.
                _questKind = kData.QuestKind;
            
                // 퀘스트 생성
                Quest.Quest kQuest      = new Quest.Quest();

                // The Quest's fields are filled from the row before it is filed in group (0, 0) of
                // package 0 under kQuest.Kind.
                kQuest.ParseNrQuestInfo( kData );

                Quest.QuestGroup kGroup = NrTSingleton<QuestManager>.Instance.GetGroup( 0, 0 );
                kGroup.AddQuest( kQuest.Kind, kQuest ); 

            }
        }
        catch (System.Exception e)
        {
            UnityEngine.Debug.LogError(e.Message);
        }
    }

    // 퀘스트 방향
    void LoadQuestDirection(NDataReader dr)
    {
        if (dr.BeginSection("[TableDirection]") == false)
            return;

        // Skips the whole section when the file had no valid quest row.
        if (0 >= _questKind)
            return;

        int nCount = 0;
        foreach (NDataReader.Row row in dr)
        {
            NrQuestDirection kData = new NrQuestDirection();
            kData.SetData(row);
            // 없는거면 실패 처리
            if (0 >= kData.Step)
                continue;
            
            // Unlike the trigger and unit loaders, direction rows are keyed by their own QuestKind
            // column, not by _questKind. The inner step map is created on first use, because
            // TableQuestDirection.Add ignores steps for a kind that has no map yet.
            if (null == NrTSingleton<TableQuestDirection>.Instance.GetList(kData.QuestKind))
            {
                Dictionary<byte, NrQuestDirection> questDir = new Dictionary<byte, NrQuestDirection>();
                NrTSingleton<TableQuestDirection>.Instance.Add(kData.QuestKind, questDir);
            }
            
            NrTSingleton<TableQuestDirection>.Instance.Add(kData.QuestKind, kData.Step, kData);
            nCount++;
        }
        NDebug.Log("questdirection Count = {0}", nCount);
    }

    // 퀘스트 트리거
    void LoadQuestTrigger(NDataReader dr)
    {
        if (dr.BeginSection("[TableTrigger]") == false)
            return;

        // As with directions, triggers are ignored when the file has no valid quest.
        if (0 >= _questKind)
            return;

        int nCount = 0;
        foreach (NDataReader.Row row in dr)
        {
            NrQuestTrigger kData = new NrQuestTrigger();
            kData.SetData(row);
            
            // 없는거면 실패 처리
            if (0 >= kData.TriggerStep)
                continue;
            
            // Creates the trigger map for _questKind on first use, before adding the row under its
            // TriggerStep.
            if (null == NrTSingleton<TableQuestTrigger>.Instance.Get(_questKind))
            {
                Dictionary<int, NrQuestTrigger> questTrigger = new Dictionary<int, NrQuestTrigger>();
                NrTSingleton<TableQuestTrigger>.Instance.Add(_questKind, questTrigger);
            }
            
            NrTSingleton<TableQuestTrigger>.Instance.Add(_questKind, kData.TriggerStep, kData);
            nCount++;
        }
        NDebug.Log("questtrigger Count = {0}", nCount);
    }

    // 지원 유닛
    void LoadQuestSupportUnit(NDataReader dr)
    {
        // There is no _questKind check here, so in a file without a valid quest these rows are
        // filed under quest kind 0.
        if (dr.BeginSection("[TableSupportUnit]") == false)
            return;
        
        int nCount = 0;
        foreach (NDataReader.Row row in dr)
        {
            NrQuestSupportUnit kData = new NrQuestSupportUnit();
            kData.SetData(row);
            // 없는거면 실패 처리
            if (0 >= kData.UnitNum)
                continue;
            
            // Builds three levels: the quest map, then the group map for SupportUnitGroup, then
            // the unit under UnitKind. Each level is created only when it is missing.
            if (null == NrTSingleton<TableQuestSupportUnit>.Instance.Get(_questKind))
            {
                Dictionary<int, Dictionary<int, NrQuestSupportUnit>> questSupportUnit = new Dictionary<int, Dictionary<int, NrQuestSupportUnit>>();
                NrTSingleton<TableQuestSupportUnit>.Instance.Add(_questKind, questSupportUnit);
            }


            if (null == NrTSingleton<TableQuestSupportUnit>.Instance.Get(_questKind, kData.SupportUnitGroup))
            {
                Dictionary<int, NrQuestSupportUnit> unit = new Dictionary<int, NrQuestSupportUnit>();
                NrTSingleton<TableQuestSupportUnit>.Instance.Add(_questKind, kData.SupportUnitGroup, unit);
            }

            NrTSingleton<TableQuestSupportUnit>.Instance.Add(_questKind, kData.SupportUnitGroup, kData.UnitKind, kData);
            nCount++;
        }
        NDebug.Log("questsupportunit Count = {0}", nCount);
    }

    // 사용 유닛
    void LoadQuestUseUnit(NDataReader dr)
    {
        if (dr.BeginSection("[TableUseUnit]") == false)
            return;
        
        int nCount = 0;
        foreach (NDataReader.Row row in dr)
        {
            NrQuestUseUnit kData = new NrQuestUseUnit();
            kData.SetData(row);
            // 없는거면 실패 처리
            if (0 >= kData.UnitNum)
                continue;
            
            // Same three-level build as the support units, keyed by _questKind, UseUnitGroup and
            // UnitKind; rows with UnitNum of 0 or less are skipped.
            if (null == NrTSingleton<TableQuestUseUnit>.Instance.Get(_questKind))
            {
                Dictionary<int, Dictionary<int, NrQuestUseUnit>> questSupportUnit = new Dictionary<int, Dictionary<int, NrQuestUseUnit>>();
                NrTSingleton<TableQuestUseUnit>.Instance.Add(_questKind, questSupportUnit);
            }


            if (null == NrTSingleton<TableQuestUseUnit>.Instance.Get(_questKind, kData.UseUnitGroup))
            {
                Dictionary<int, NrQuestUseUnit> unit = new Dictionary<int, NrQuestUseUnit>();
                NrTSingleton<TableQuestUseUnit>.Instance.Add(_questKind, kData.UseUnitGroup, unit);
            }

            NrTSingleton<TableQuestUseUnit>.Instance.Add(_questKind, kData.UseUnitGroup, kData.UnitKind, kData);
            nCount++;
        }
        NDebug.Log("questuseunit Count = {0}", nCount);
    }

    // 사용 가능 유닛
    void LoadQuestEnableUnit(NDataReader dr)
    {
        if (dr.BeginSection("[TableEnableUnit]") == false)
            return;
        
        int nCount = 0;
        foreach (NDataReader.Row row in dr)
        {
            NrQuestEnableUnit kData = new NrQuestEnableUnit();
            kData.SetData(row);
            // 없는거면 실패 처리
            if (0 >= kData.UnitKind)
                continue;
            
            // Keyed by _questKind, EnableUnitGroup and UnitKind; here the row filter is on
            // UnitKind rather than UnitNum.
            if (null == NrTSingleton<TableQuestEnableUnit>.Instance.Get(_questKind))
            {
                Dictionary<int, Dictionary<int, NrQuestEnableUnit>> questSupportUnit = new Dictionary<int, Dictionary<int, NrQuestEnableUnit>>();
                NrTSingleton<TableQuestEnableUnit>.Instance.Add(_questKind, questSupportUnit);
            }


            if (null == NrTSingleton<TableQuestEnableUnit>.Instance.Get(_questKind, kData.EnableUnitGroup))
            {
                Dictionary<int, NrQuestEnableUnit> unit = new Dictionary<int, NrQuestEnableUnit>();
                NrTSingleton<TableQuestEnableUnit>.Instance.Add(_questKind, kData.EnableUnitGroup, unit);
            }
            
            NrTSingleton<TableQuestEnableUnit>.Instance.Add(_questKind, kData.EnableUnitGroup, kData.UnitKind, kData);
            nCount++;
        }
        NDebug.Log("questenableunit Count = {0}", nCount);
    }

    // 사용 불가능 유닛
    void LoadQuestDisableUnit(NDataReader dr)
    {
        if( dr.BeginSection( "[TableDisableUnit]" ) == false)
            return;

        // Same layout as the enable-unit loader but keyed by DisableUnitGroup, and this loader
        // logs no count.
        foreach (NDataReader.Row row in dr)
        {
            NrQuestDisableUnit kData = new NrQuestDisableUnit();
            kData.SetData(row);
            
            // 없는거면 실패 처리
            if (0 >= kData.UnitKind)
                continue;

            if (null == NrTSingleton<TableQuestDisableUnit>.Instance.Get(_questKind))
            {
                Dictionary<int, Dictionary<int, NrQuestDisableUnit>> questSupportUnit = new Dictionary<int, Dictionary<int, NrQuestDisableUnit>>();
                NrTSingleton<TableQuestDisableUnit>.Instance.Add(_questKind, questSupportUnit);
            }

            if (null == NrTSingleton<TableQuestDisableUnit>.Instance.Get(_questKind, kData.DisableUnitGroup))
            {
                Dictionary<int, NrQuestDisableUnit> unit = new Dictionary<int, NrQuestDisableUnit>();
                NrTSingleton<TableQuestDisableUnit>.Instance.Add(_questKind, kData.DisableUnitGroup, unit);
            }

            NrTSingleton<TableQuestDisableUnit>.Instance.Add(_questKind, kData.DisableUnitGroup, kData.UnitKind, kData);
        }
    }

}
