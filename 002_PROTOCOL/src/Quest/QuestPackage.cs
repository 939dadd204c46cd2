/*
 * Quest package loaded from a sectioned data file: ReadData reads the info, reward and line
 * sections in turn. It keeps the code, image key, rewards and an ordered list of group kinds.
 * Group objects are attached through AddGroup and stored by kind, apart from the ordered line.
 * Completion is judged over the attached groups only.
 */
using BaseTable;
using ValtaNix;
using System.Collections.Generic;

namespace Quest
{
	public class QuestPackage
	{
		public byte Kind = 0;
		string _Code = string.Empty;
		public string ImageKey = string.Empty;

		List<QuestReward> _QuestReward = new List<QuestReward>();

		//묶어단 퀘스트 리스트
		Dictionary<byte, QuestGroup> _QuestGroupList = new Dictionary<byte, QuestGroup>();

		//퀘스트 묶음들 (순서대로)
		public List<byte> QuestGroupLine = new List<byte>();

		public QuestPackage()
		{

		}

		/// <summary>
		/// 정보
		/// </summary>
		/// <param name="row"></param>
		/// <returns></returns>
		public bool ReadInfo( NDataReader.Row row )
		{
			string temp = string.Empty;

			row.GetColumn( 0, ref temp ); //Code
			// A row with an empty code is skipped as a success; each later non-empty row
			// overwrites the code and kind.
			if ( string.IsNullOrEmpty( temp ) )
				return true;
			_Code = temp;
			row.GetColumn( 1, ref ImageKey ); // Image
			Kind = QuestManager.ParseQuestPackageKind( _Code );
			// Kind is a byte, so this fails only when the code parses to 0.
			if ( Kind <= 0 )
			{
				NDebug.LogWarning( string.Format( "[Quest] Read Fail - QuestPackage_ReadInfo : {0}", _Code ) );
				return false;
			}

			return true;
		}

		/// <summary>
		/// 보상
		/// </summary>
		/// <param name="row"></param>
		/// <returns></returns>
		public bool ReadReward( NDataReader.Row row )
		{
			string reward = string.Empty;
			string param1 = string.Empty;
			string param2 = string.Empty;

			row.GetColumn( 0, ref reward ); //TypeName
			row.GetColumn( 1, ref param1 ); //Param1
			row.GetColumn( 2, ref param2 ); //Param2
			
			// Enum.Parse is case-sensitive here, so the name is upper-cased first; e.g. "cash"
			// becomes CASH.
			try
			{
				QuestReward.QUESTREWARD kRewardType = (QuestReward.QUESTREWARD)System.Enum.Parse( typeof(QuestReward.QUESTREWARD), reward.ToUpper() );
				_QuestReward.Add( new QuestReward( kRewardType, param1, param2 ) );
			}
			catch
			{
				// An empty type name makes Enum.Parse throw, and that is tolerated as a blank row;
				// only a non-empty unknown name fails.
				if ( false == string.IsNullOrEmpty( reward ) )
				{
					NDebug.LogWarning( string.Format( "[Quest] Read Fail - QuestPackage_ReadReward : {0}", reward ) );
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// 목차
		/// </summary>
		/// <param name="row"></param>
		/// <returns></returns>
		public bool ReadLine( NDataReader.Row row )
		{
			string temp = string.Empty;

			row.GetColumn( 0, ref temp ); // name
			if ( false == string.IsNullOrEmpty( temp ) )
			{
				// A duplicate group kind keeps its first position, and a zero kind is logged and
				// fails the row.
				byte kind = QuestManager.ParseQuestGroupKind( temp );
				if ( kind > 0 )
				{
					if ( false == QuestGroupLine.Contains( kind ) )
						QuestGroupLine.Add( kind );
				}
				else
				{
					NDebug.LogWarning( string.Format( "[Quest] Read Fail - QuestPackage_ReadLine : {0}", temp ) );
					return false;
				}
			}
			
			return true;
		}

		//////////////////////////////////////////////////////////////////////////
		//
		public static QuestPackage ReadData( NDataReader dr )
		{
			QuestPackage info = new QuestPackage();
			// Sections are read in a fixed order. A failing row only logs the file name and
			// loading carries on, so a partly read package is still returned.
			if ( dr.BeginSection( "[TableInfo]" ) )
			{
				foreach ( NDataReader.Row row in dr )
				{
					if ( false == info.ReadInfo( row ) )
						NDebug.LogWarning(string.Format( "[Quest] Read Fail - {0}", dr.FileName ) );
				}
			}

			if ( dr.BeginSection( "[TableReward]" ) )
			{
				foreach ( NDataReader.Row row in dr )
				{
					if ( false == info.ReadReward( row ) )
						NDebug.LogWarning(string.Format( "[Quest] Read Fail - {0}", dr.FileName ) );
				}
			}

			if ( dr.BeginSection( "[TableLine]" ) )
			{
				foreach ( NDataReader.Row row in dr )
				{
					if ( false == info.ReadLine( row ) )
						NDebug.LogWarning(string.Format( "[Quest] Read Fail - {0}", dr.FileName ) );
				}
			}
			
			return info;
		}

		//////////////////////////////////////////////////////////////////////////
		// 운영
		public int GetQuestGroupCount()
		{
			return QuestGroupLine.Count;
		}

		public byte GetQuestGroupKindByIndex( int questgrouplineindex )
		{
			// Throws ArgumentOutOfRangeException outside 0 to GetQuestGroupCount() - 1.
			return QuestGroupLine[questgrouplineindex];
		}

		/// <summary>
		/// 나에게 있는 그룹인지
		/// </summary>
		/// <param name="kind"></param>
		/// <returns></returns>
		public bool IsVaildGroup( byte kind )
		{
			return _QuestGroupList.ContainsKey( kind );
		}

		public void AddGroup( byte kind, QuestGroup group )
		{
			// Adding a kind that already exists is ignored, so the first group registered for a
			// kind stays.
			if ( false == IsVaildGroup( kind ) )
			{
				_QuestGroupList.Add( kind, group );
			}
		}

		public void RemoveGroup( byte kind )
		{
			if ( IsVaildGroup( kind ) )
			{
				_QuestGroupList.Remove( kind );
			}
		}

		/// <summary>
		/// 메인 퀘스트 타이틀
		/// </summary>
		/// <returns></returns>
		public string GetTitle()
		{
			return NTextManager.Instance.GetText( "QuestTitle", _Code, string.Empty );
		}

		/// <summary>
		/// 그룹
		/// </summary>
		/// <param name="groupkind"></param>
		/// <returns></returns>
		public QuestGroup GetGroup( byte groupkind )
		{
			if ( IsVaildGroup( groupkind ) )
			{
				return _QuestGroupList[ groupkind ];
			}
			return null;
		}

		/// <summary>
		/// 퀘스트 완수여부
		/// </summary>
		/// <returns></returns>
		public bool IsComplete()
		{
			// Null groups are skipped, and a package with no attached groups counts as complete;
			// kinds listed in QuestGroupLine but never added are not checked.
			foreach ( QuestGroup group in _QuestGroupList.Values )
			{
				if ( group == null )
					continue;
				if ( false == group.IsComplete() )
					return false;
			}
			return true;
		}
	}
}
