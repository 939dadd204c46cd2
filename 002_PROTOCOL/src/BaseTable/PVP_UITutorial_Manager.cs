/*
 * Holds PVP UI tutorial step definitions loaded from table rows, indexed first by tutorial kind
 * and then by step number. Each row is parsed into an NrPVPUITutorialInfo by reading its columns
 * in a fixed order. It is then handed to TablePVPUITutorialInfo.Add, which files it in a nested
 * dictionary and also reports the kind to the PVP_UITutorial_Manager singleton. Lookups return
 * null rather than throwing when a kind or step is absent.
 */
using System.Collections.Generic;
using ValtaNix;

namespace BaseTable
{
	public class NrPVPUITutorialInfo : ValtaNix.ISetRow
	{
		public int  tutorial_kind;                  public int  tutorial_step;
        public string   uiname;                     public byte is_show_ui;
        public string   enable_control_name_parent; public string enable_control_name;        
        public string   detail_control_name;        public byte is_check_control;
        public string   check_control_name;         public byte is_enable_control_attention;
		public float   attention_control_size;
		
        public byte is_delay;                       public float delaytime;                 public byte is_pointer_type;
        public byte is_enable_arrow;                public byte arrow_direction;
        public string arrow_pos;                    public byte is_enable_msg;
        public string msg_type;                     public int msg_idx;
        public byte is_enable_skip;                 public byte is_complete;
        public int  bridge_tutorial_kind;


		public NrPVPUITutorialInfo()
		{
		}

		/// <summary>
		/// Columns are read strictly by position, 0 to 22, in the order the fields are listed.
		/// Adding or removing a column in the data means shifting every read after it.
		/// </summary>
		public void SetData( ValtaNix.NDataReader.Row row )
		{
			int columnID = 0;
			row.GetColumn( columnID++, ref tutorial_kind );
			row.GetColumn( columnID++, ref tutorial_step );
			
			row.GetColumn( columnID++, ref uiname );
			row.GetColumn( columnID++, ref is_show_ui );
			
			row.GetColumn( columnID++, ref enable_control_name_parent );
			row.GetColumn( columnID++, ref enable_control_name );
			
			row.GetColumn( columnID++, ref detail_control_name );
			row.GetColumn( columnID++, ref is_check_control );
			
			row.GetColumn( columnID++, ref check_control_name );
			row.GetColumn( columnID++, ref is_enable_control_attention );
			row.GetColumn( columnID++, ref attention_control_size );
			row.GetColumn( columnID++, ref is_delay );
			row.GetColumn( columnID++, ref delaytime );
			row.GetColumn( columnID++, ref is_pointer_type );

			row.GetColumn( columnID++, ref is_enable_arrow );
			row.GetColumn( columnID++, ref arrow_direction );
			row.GetColumn( columnID++, ref arrow_pos );
			row.GetColumn( columnID++, ref is_enable_msg );
			row.GetColumn( columnID++, ref msg_type );
			row.GetColumn( columnID++, ref msg_idx );
			row.GetColumn( columnID++, ref is_enable_skip );
			row.GetColumn( columnID++, ref is_complete );
			row.GetColumn( columnID++, ref bridge_tutorial_kind );
		}
	}
	
	public class TablePVPUITutorialInfo : NrTSingleton<TablePVPUITutorialInfo>, ValtaNix.ITable
	{
		/// <summary>
		/// The outer key is tutorial_kind and the inner key is tutorial_step. The table is filled
		/// only through Add.
		/// </summary>
		public Dictionary<int, Dictionary< int, NrPVPUITutorialInfo > > PVP_UI_TutorialList = new Dictionary< int, Dictionary<int, NrPVPUITutorialInfo > >();
		
		private TablePVPUITutorialInfo() {}
		
		public bool Initialize()
		{
			return true;
		}
		
		public void Add( ValtaNix.ISetRow isr )
		{
			NrPVPUITutorialInfo p = isr as NrPVPUITutorialInfo;
			if( p != null )
			{
				Add( p.tutorial_kind, p.tutorial_step, p );
				// Called for every accepted row, so a kind with five steps is reported five times.
				// It runs even when the step was a duplicate and was not stored.
				NrTSingleton<PVP_UITutorial_Manager>.Instance.Add_TutorialKind(p.tutorial_kind);
			}
			else
			{
				UnityEngine.Debug.LogError("NrQuestTutorialInfo cast error!" );
			}
		}
		
		/// <summary>
		/// Creates the inner dictionary the first time a kind is seen. A repeated kind/step pair
		/// keeps the first info and silently drops the later one.
		/// </summary>
		public void Add( int kind, int step, NrPVPUITutorialInfo info )
		{
			if( PVP_UI_TutorialList.ContainsKey(kind) == false )
			{	
				Dictionary<int, NrPVPUITutorialInfo> child = new Dictionary<int, NrPVPUITutorialInfo>();
				PVP_UI_TutorialList.Add(kind, child);
			}
			
			if( PVP_UI_TutorialList[kind].ContainsKey(step) == false )
			{
				PVP_UI_TutorialList[kind].Add(step, info);
			}
		}
		
		public NrPVPUITutorialInfo Get( int a_nTutorialkind, int a_nTutorialStep )
		{
			if( PVP_UI_TutorialList.ContainsKey(a_nTutorialkind) == false )
				return null;
			
			if( PVP_UI_TutorialList[a_nTutorialkind].ContainsKey(a_nTutorialStep) == false )
				return null;

			return PVP_UI_TutorialList[a_nTutorialkind][a_nTutorialStep];

		}
		
		/// <summary>
		/// Returns the stored inner dictionary itself, so any change the caller makes alters the
		/// table.
		/// </summary>
		public Dictionary<int, NrPVPUITutorialInfo > GetList( int a_nTutorialkind )
		{
			if( PVP_UI_TutorialList.ContainsKey(a_nTutorialkind) == false )
				return null;
			
			return PVP_UI_TutorialList[a_nTutorialkind];
			
		}
		
	}
}
