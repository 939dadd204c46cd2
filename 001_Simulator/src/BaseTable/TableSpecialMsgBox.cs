/*
 * Loads special message-box layouts into a singleton dictionary keyed by msg_kind.
 * NrSpecialMsgBoxInfo.SetData reads 15 columns by position. These cover the image atlas and name,
 * a content type, two content texts, a button type, two button texts and a UI depth. Each text is
 * stored as a type string followed by an integer key. The loader passes rows through Add(ISetRow),
 * and Get looks a layout up.
 */
using System.Collections.Generic;

using ValtaNix;

namespace BaseTable
{
	public class NrSpecialMsgBoxInfo : ISetRow
	{
        #region Interface
		/// <summary>
		/// Column 0 must hold msg_kind, because Add uses it as the dictionary key.
		/// </summary>
		public void SetData(NDataReader.Row row)
        {
		    int index = 0;
            row.GetColumn(index++, out msg_kind);
		    row.GetColumn(index++, out comment);
		    row.GetColumn(index++, out atlas_name);
		    row.GetColumn(index++, out image_name);
		    row.GetColumn(index++, out content_type);
            // Each text comes as a pair: its type string, then its integer key. The same pattern
            // repeats for contents1, contents2, button1 and button2.
            row.GetColumn(index++, out text_type_contents1);
            row.GetColumn(index++, out text_key_contents1);
            row.GetColumn(index++, out text_type_contents2);
            row.GetColumn(index++, out text_key_contents2);
            row.GetColumn(index++, out button_type);
            row.GetColumn(index++, out text_type_button1);
            row.GetColumn(index++, out text_key_button1);
            row.GetColumn(index++, out text_type_button2);
            row.GetColumn(index++, out text_key_button2);
            row.GetColumn(index++, out ui_depth);
        }
        #endregion

        public int msg_kind;
        public string comment;
        public string atlas_name;
        public string image_name;
        public int content_type;
        public string text_type_contents1;
        public int text_key_contents1;
        public string text_type_contents2;
        public int text_key_contents2;
        public int button_type;
        public string text_type_button1;
        public int text_key_button1;
        public string text_type_button2;
        public int text_key_button2;
        public int ui_depth;
    };
	//--------------------------------------------------------------------------------

	public class TableSpecialMsgBox : NrTSingleton<TableSpecialMsgBox> , ITable
	{
		/// <summary>
		/// Public, so other code can read it or change it directly.
		/// </summary>
		public Dictionary<int, NrSpecialMsgBoxInfo> dic_SpecialMsgBoxInfo = new Dictionary<int, NrSpecialMsgBoxInfo>();

		TableSpecialMsgBox() { }

        public bool Initialize()
        {
            return true;
        }

		/// <summary>
		/// A row of any other type is logged and skipped rather than stored.
		/// </summary>
		public void Add(ISetRow isr)
		{
			NrSpecialMsgBoxInfo info = isr as NrSpecialMsgBoxInfo;
			
			if( info != null)
			{
				Add(info.msg_kind, info);
            }
			else
			{
				MPLOG.LogError("NrKnockbackSpeedInfo cast error!");
            }
		}
		/// <summary>
		/// A repeated msg_kind throws, because Dictionary.Add does not overwrite.
		/// </summary>
		public void Add(int msg_kind, NrSpecialMsgBoxInfo info)
		{
            dic_SpecialMsgBoxInfo.Add(msg_kind, info);
        }
		/// <summary>
		/// Returns null when no layout exists for msg_kind.
		/// </summary>
		public NrSpecialMsgBoxInfo Get(int msg_kind)
		{
            if (!dic_SpecialMsgBoxInfo.ContainsKey(msg_kind)) return null;

            return dic_SpecialMsgBoxInfo[msg_kind];
		}
    };
};
