/*
 * Fills a detail dialog for one event and closes it when either button is clicked. SetData looks
 * up the event record by index, resolves its code to a table entry, and fills the labels with the
 * explanation text, the date and time window, a list of day-type names and a mode-dependent limit.
 * BindUIControls sets the label and button fields that BindUIEvents and SetData read, so it has to
 * run before them. The shared StringBuilder is cleared on each SetData call, so calling it again
 * does not add to the earlier day list.
 */
using System;
using System.Text;
using ValtaNix;
using UnityEngine;

public class EventDetailDlg : UIForm
{
	private UILabel _label1;

	private UILabel _label2_1;

	private UILabel _label2_2;

	private UILabel _label3_1;

	private UILabel _label3_2;

	private UIButtonEx _buttonYes;

	private UIButtonEx _buttonClose;

	/// <summary>
	/// Reused by every SetData call to build the comma-separated day list, and cleared before each
	/// use.
	/// </summary>
	private StringBuilder _stringBuilder = new StringBuilder();

	public EventDetailDlg()
	{
	}
	public override void BindUIControls()
	{
		this.BindControl<UILabel>(this.UIObject.transform, ref this._label1, "Label_1_value", 0);
		this.BindControl<UILabel>(this.UIObject.transform, ref this._label2_1, "Label_2_value1", 0);
		this.BindControl<UILabel>(this.UIObject.transform, ref this._label2_2, "Label_2_value2", 0);
		this.BindControl<UILabel>(this.UIObject.transform, ref this._label3_1, "Label_3_value1", 0);
		this.BindControl<UILabel>(this.UIObject.transform, ref this._label3_2, "Label_3_value2", 0);
		this.BindControl<UIButtonEx>(this.UIObject.transform, ref this._buttonYes, "Button_Yes", 0);
		// The close button is looked up only under the direct child "Win"; if that child is
		// missing, _buttonClose stays null.
		Transform winTransform = NkUtil.GetChildNoRecursive(this.UIObject.transform, "Win");
		if (null != winTransform)
		{
			this.BindControl<UIButtonEx>(winTransform, ref this._buttonClose, "CloseButton", 0);
		}
	}

	public override void BindUIEvents()
	{
		base.BindEvent(this._buttonYes, new EventDelegate.Callback(this.OnClickYes));
		base.BindEvent(this._buttonClose, new EventDelegate.Callback(this.OnClickClose));
	}

	public override void Open()
	{
		base.Open();
	}

	public void SetData(long eventIdx)
	{
		// Both lookups return early on null, so the labels keep whatever text an earlier call left
		// in them.
		PROTOCOL.COMMON.EVENT_INFO eventInfo = NrTSingleton<EventInfoManager>.Instance.Get(eventIdx);
		if (eventInfo == null)
		{
			return;
		}
		string eventCode = TKString.NEWString(eventInfo.EventCode);
		NrEventInfo nrEventInfo = NrTSingleton<TableEventInfo>.Instance.Get(eventCode);
		if (nrEventInfo == null)
		{
			return;
		}
		string paramText = string.Empty;
		string resultText = string.Empty;
		string explainText = NTextManager.Instance.GetText(nrEventInfo.DetailExplainLangType, nrEventInfo.DetailExplainLangIdx, string.Empty);
		this._label1.text = explainText;
		DateTime startDate = PublicMethod.GetDueDate(eventInfo.StartTime);
		DateTime endDate = PublicMethod.GetDueDate(eventInfo.EndTime);
		// The two dates come first, then the two times. Month 3, day 5 prints as "03.05", and 9:00
		// prints as "09:00". The year prints all of its digits, because D2 only pads values below
		// 10.
		this._label2_1.text = string.Format("{0:D2}.{1:D2}.{2:D2} ~ {3:D2}.{4:D2}.{5:D2}    {6:D2}:{7:D2} ~ {8:D2}:{9:D2}", new object[]
		{
			startDate.Year,
			startDate.Month,
			startDate.Day,
			endDate.Year,
			endDate.Month,
			endDate.Day,
			startDate.Hour,
			startDate.Minute,
			endDate.Hour,
			endDate.Minute
		});
		this._stringBuilder.Length = 0;
		int count = 0;
		// DayType is tested bit by bit. Bits 2 through 64 are checked in rising order and bit 1 is
		// checked last, so its text always ends the list. The count adds ", " only before the
		// second and later names. For example, DayType 67 (1+2+64) gives the texts 1914, 1919 and
		// 1920 in that order.
		if (0 < (2 & eventInfo.DayType))
		{
			if (0 < count)
			{
				this._stringBuilder.AppendFormat(", ", new object[0]);
			}
			this._stringBuilder.AppendFormat("{0}", NTextManager.Instance.GetText("Interface", "1914", string.Empty));
			count++;
		}
		if (0 < (4 & eventInfo.DayType))
		{
			if (0 < count)
			{
				this._stringBuilder.AppendFormat(", ", new object[0]);
			}
			this._stringBuilder.AppendFormat("{0}", NTextManager.Instance.GetText("Interface", "1915", string.Empty));
			count++;
		}
		if (0 < (8 & eventInfo.DayType))
		{
			if (0 < count)
			{
				this._stringBuilder.AppendFormat(", ", new object[0]);
			}
			this._stringBuilder.AppendFormat("{0}", NTextManager.Instance.GetText("Interface", "1916", string.Empty));
			count++;
		}
		if (0 < (16 & eventInfo.DayType))
		{
			if (0 < count)
			{
				this._stringBuilder.AppendFormat(", ", new object[0]);
			}
			this._stringBuilder.AppendFormat("{0}", NTextManager.Instance.GetText("Interface", "1917", string.Empty));
			count++;
		}
		if (0 < (32 & eventInfo.DayType))
		{
			if (0 < count)
			{
				this._stringBuilder.AppendFormat(", ", new object[0]);
			}
			this._stringBuilder.AppendFormat("{0}", NTextManager.Instance.GetText("Interface", "1918", string.Empty));
			count++;
		}
		if (0 < (64 & eventInfo.DayType))
		{
			if (0 < count)
			{
				this._stringBuilder.AppendFormat(", ", new object[0]);
			}
			this._stringBuilder.AppendFormat("{0}", NTextManager.Instance.GetText("Interface", "1919", string.Empty));
			count++;
		}
		if (0 < (1 & eventInfo.DayType))
		{
			if (0 < count)
			{
				this._stringBuilder.AppendFormat(", ", new object[0]);
			}
			this._stringBuilder.AppendFormat("{0}", NTextManager.Instance.GetText("Interface", "1920", string.Empty));
			count++;
		}
		// resultText goes in empty and is read back after the call. The template, the key "param"
		// and the built list are passed as the arguments.
		paramText = NTextManager.Instance.GetText("Interface", "1910", string.Empty);
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref resultText, new object[]
		{
			paramText,
			"param",
			this._stringBuilder.ToString()
		});
		this._label2_2.text = resultText;
		// Row 3 is blanked first, so a Mode other than 1 or 2 leaves it empty. SetData never fills
		// _label3_2.
		this._label3_1.text = string.Empty;
		this._label3_2.text = string.Empty;
		// Mode 1 shows the palace level limit. Mode 2 shows the PvP grade text for LimitPvPLevel.
		// The two checks are separate ifs, but a single Mode value can match only one of them.
		if (nrEventInfo.Mode == 1)
		{
			paramText = NTextManager.Instance.GetText("Interface", "1908", string.Empty);
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref resultText, new object[]
			{
				paramText,
				"param",
				nrEventInfo.LimitPalaceLevel
			});
			this._label3_1.text = resultText;
		}
		if (nrEventInfo.Mode == 2)
		{
			paramText = NTextManager.Instance.GetText("Interface", "1909", string.Empty);
			string pvpGradeText = GlobalFunc.GetPVPGradeText(nrEventInfo.LimitPvPLevel);
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref resultText, new object[]
			{
				paramText,
				"param",
				pvpGradeText
			});
			this._label3_1.text = resultText;
		}
	}

	/// <summary>
	/// The Yes and Close buttons both just close the dialog, and neither one acts on the event.
	/// </summary>
	private void OnClickYes()
	{
		this.Close();
	}

	private void OnClickClose()
	{
		this.Close();
	}
}
