/*
 * Defines one purchasable cash entry read from a table row, and a singleton table that stores
 * these entries by CashKind. Rows reach the table in two ways: through Add, or through LoadTXT,
 * which parses the "[Table]" section itself. In both paths the first row seen for a CashKind is
 * kept and later rows with the same CashKind are dropped. Get looks an entry up by CashKind.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using ValtaNix;

public class NrBuyCashInfo : ISetRow
{
    public string Type = string.Empty;
    public int CashKind;
    public int Mount;
    public int Mount2;
    private int m_i32Cost;
    private float m_i32Cost_IOS;
    public string Title_Type = string.Empty;
    public string Title_Idx = string.Empty;
    public string Title = string.Empty;
    public string Img = string.Empty;
    public byte IsShow;

    public int Cost { get { return m_i32Cost; } }

    /// <summary>
    /// Columns are read in a fixed order: 0 CashKind, 1 Type, 2 Mount, 3 cost, 4 the float cost, 5
    /// Title_Type, 6 Title_Idx, 7 Title, 9 Img, 10 IsShow and 11 Mount2; column 8 is stepped over.
    /// </summary>
    public void SetData(ValtaNix.NDataReader.Row row)
    {
        int i = 0;
        row.GetColumn(i++, ref CashKind);
        row.GetColumn(i++, ref Type);
        row.GetColumn(i++, ref Mount);
        row.GetColumn(i++, ref m_i32Cost);
        row.GetColumn(i++, ref m_i32Cost_IOS);
        row.GetColumn(i++, ref Title_Type);
        row.GetColumn(i++, ref Title_Idx);
        row.GetColumn(i++, ref Title);
        // The raw Title from column 7 is replaced by the text that NTextManager returns for the
        // Title_Type and Title_Idx pair, so both of those fields must be read before this line.
        Title = NTextManager.Instance.GetText(Title_Type, Title_Idx, string.Empty);
        // Skips column 8, so that Img comes from column 9.
        ++i;
        row.GetColumn(i++, ref Img);
        row.GetColumn(i++, ref IsShow);
        row.GetColumn(i++, ref Mount2);
    }
}


public class TableBuyCash : NrTSingleton<TableBuyCash> , ITable
{
    public Dictionary<int, NrBuyCashInfo> buyCashInfoList = new Dictionary<int, NrBuyCashInfo>();
    
    TableBuyCash()
    {
    }

    public bool Initialize()
    {
        return true;
    }

    public void Add(ISetRow isr)
    {
        NrBuyCashInfo info = isr as NrBuyCashInfo;

        if (info != null)
        {
            AddLevelInfo(info);
        }
        else
        {
            Debug.LogError("NrBuyCashInfo cast error!");
        }
    }

    /// <summary>
    /// First one wins: when a row's CashKind is already present, the row is ignored rather than
    /// overwriting the stored one.
    /// </summary>
    private void AddLevelInfo(NrBuyCashInfo info)
    {
        if (buyCashInfoList.ContainsKey(info.CashKind) == false)
        {
            buyCashInfoList.Add(info.CashKind, info);
        }
    }


    /// <summary>
    /// Fills the dictionary directly, without going through Add. The count includes rows that were
    /// skipped as duplicates.
    /// </summary>
    void CommonParse(NDataReader dr)
    {
        if (!dr.BeginSection("[Table]"))
        {
            return;
        }

        int count = 0;

        foreach (NDataReader.Row row in dr)
        {
            NrBuyCashInfo info = new NrBuyCashInfo();
            info.SetData(row);

            if (buyCashInfoList.ContainsKey(info.CashKind) == false)
            {
                buyCashInfoList.Add(info.CashKind, info);
            }

            ++count;
        }

        NDebug.Log("buycash Count = {0}", count);

    }

    public void LoadTXT(string filepath)
    {
        NDataReader dr = new NDataReader();

        if (MonoPatch.Helper_TxtToGameData(filepath, ref dr))
            CommonParse(dr);
    }


    /// <summary>
    /// Returns null for an unknown CashKind.
    /// </summary>
    public NrBuyCashInfo Get(int cashKind)
    {
        if( buyCashInfoList.ContainsKey(cashKind) == false )
        {
            return null;
        }

        return buyCashInfoList[cashKind];
    }
}
