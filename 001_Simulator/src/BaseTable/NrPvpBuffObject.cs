/*
 * Holds one PvP buff object row and turns two packed text columns into lists. SetData reads the
 * columns in order and hands the regen condition and make position strings to parsers as it
 * reaches them. The parsers split on '_' into entries and on ';' into fields, and append one
 * regenCon or makePos per entry. Entries with too few fields are logged and skipped, while
 * unparsable numbers throw.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ValtaNix;

namespace BaseTable
{
public class NrPvpBuffObject : ISetRow
{
	public const int PARAM_ACTION_LENGTH = 3 ;
	
	public int kind;
	public int nameLangIdx;
	public int explainLangIdx;
	public string explain = string.Empty;
	int _captureType;
	public eCapture captureType;
	public int captureTeamID;
	public string regenCondition = string.Empty;
	public string makePosition = string.Empty;
	
	/// <summary>
	/// Both lists are only appended to, so calling SetData twice on one object adds the parsed
	/// entries a second time.
	/// </summary>
	public List<regenCon> regenConditionList = new List<regenCon>();
	public List<makePos> makePositionList = new List<makePos>();

	public int magicKind;

	public int notifyMessageKey;

	public int targetKind;
	public int targetLevel;
	public float removeTime;

	public NrPvpBuffObject()
	{
	}

	public void SetData(NDataReader.Row row)
	{
		int colIndex = 0;
		// explain is read from column 1, before the two language indexes, so the column order
		// differs from the field declaration order.
		row.GetColumn(colIndex++, out kind);
		row.GetColumn(colIndex++, out explain);
		row.GetColumn(colIndex++, out nameLangIdx);
		row.GetColumn(colIndex++, out explainLangIdx);
		// The capture column is read as an int and cast to eCapture, where 0 is Touch and 1 is
		// Kill.
		row.GetColumn(colIndex++, out _captureType);captureType = (eCapture)_captureType;
		row.GetColumn(colIndex++, out captureTeamID);
		row.GetColumn(colIndex++, out regenCondition);SetRegenCondition(regenCondition);
		row.GetColumn(colIndex++, out makePosition);SetMakePosition(makePosition);
		row.GetColumn(colIndex++, out magicKind);
		row.GetColumn(colIndex++, out notifyMessageKey);
		row.GetColumn(colIndex++, out targetKind);
		row.GetColumn(colIndex++, out targetLevel);
		row.GetColumn(colIndex++, out removeTime);
	}
	void SetRegenCondition(string _regenCondition)
	{
		// An empty string splits into one empty entry with a single field, which is logged as an
		// error and leaves the list empty.
		string[] lineString = _regenCondition.Split('_');
		
		for (int i=0; i<lineString.Length; i++)
		{
			string[] conditionString = lineString[i].Split(';');
			if (conditionString.Length < PARAM_ACTION_LENGTH)
			{
				MPLOG.LogError("[ regenCondition Error : " + _regenCondition + " ]");
				continue;
			}
			
			regenCon newRegenCon = new regenCon();
			
			// The type tag is compared exactly and case-sensitively, so any other text, including
			// a tag with spaces around it, becomes None.
			if (conditionString[0] == "FIRSTTIME")
			{
				newRegenCon.regenType = eRegenType.FirstTime;
				// float.Parse throws on malformed numbers, which aborts the row load.
				newRegenCon.value = float.Parse(conditionString[1], System.Globalization.CultureInfo.InvariantCulture);
				newRegenCon.value2 = float.Parse(conditionString[2], System.Globalization.CultureInfo.InvariantCulture);
			}
			else if (conditionString[0] == "COOLTIME")
			{
				newRegenCon.regenType = eRegenType.CoolTime;
				newRegenCon.value = float.Parse(conditionString[1], System.Globalization.CultureInfo.InvariantCulture);
				newRegenCon.value2 = float.Parse(conditionString[2], System.Globalization.CultureInfo.InvariantCulture);
			}
			else if (conditionString[0] == "AFTERWEATHER")
			{
				newRegenCon.regenType = eRegenType.AfterWeather;
				newRegenCon.valueList = new List<int>();
				// Every field after the tag becomes an int, so 'AFTERWEATHER;0;1001;1' gives
				// valueList [0, 1001, 1]; for the other types valueList stays null.
				for (int affterSize = 1; affterSize < conditionString.Length; affterSize++)
				{
					newRegenCon.valueList.Add(int.Parse(conditionString[affterSize]));
				}
			}
			else
			{
				// An unknown tag still adds an entry, with None and zero values.
				newRegenCon.regenType = eRegenType.None;
			}
			
			regenConditionList.Add(newRegenCon);
		}
	}
	
	void SetMakePosition(string _makePosition)
	{
		string[] lineString = _makePosition.Split('_');
		for (int i=0; i<lineString.Length; i++)
		{
			string[] positionString = lineString[i].Split(';');
			// Each entry needs at least four fields, and any extra fields are ignored.
			if (positionString.Length < 4)
			{
				MPLOG.LogError("[ regenPosition Error : " + _makePosition + " ]");
				continue;
			}
			
			makePos newMakePos = new makePos();
			// Fields are in the order left, bottom, right, top, so '0;0;10;20' gives left 0,
			// bottom 0, right 10 and top 20.
			newMakePos.left = int.Parse(positionString[0]);
			newMakePos.bottom = int.Parse(positionString[1]);
			newMakePos.right = int.Parse(positionString[2]);
			newMakePos.top = int.Parse(positionString[3]);
			
			makePositionList.Add(newMakePos);
		}
	}

	public enum eRegenType					// Table string name
	{
		None,
		FirstTime,		// [ FIRSTTIME ; 1 ; 10 ]
		CoolTime,		// [ COOLTIME ; 1 ; 3 ]
		AfterWeather,	// [ AFTERWEATHER ; 0 ; 1001 ; 1 ]	

	}
	
	public enum eCapture
	{
		Touch,
		Kill,
	}

	public struct regenCon
	{
		public eRegenType regenType;		// Condition Type
		public float value;
		public float value2;
		public List<int> valueList;
	}
	
	public struct makePos
	{
		public int bottom;
		public int left;
		public int top;
		public int right;
	}
}
}
