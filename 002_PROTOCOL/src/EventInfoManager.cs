using System;
using System.Collections.Generic;
using UnityEngine;
using PROTOCOL.COMMON;

/// <summary>
/// Keeps the live-ops event list keyed by event index and answers whether any shown event is
/// running now.
/// </summary>
public class EventInfoManager : NrTSingleton<EventInfoManager>
{
	private Dictionary<long, EVENT_INFO> _eventInfoList = new Dictionary<long, EVENT_INFO>();
	
	private EventInfoManager()
	{
	}
	
	public bool Initialize()
	{
		return true;
	}
	
	/// <summary>
	/// An event is dropped if its index is already present, if another entry has the same code, day
	/// mask, start and end, or if its end is already before now.
	/// </summary>
	public void AddEvent(long eventIdx, EVENT_INFO eventInfo)
	{
		// 이미 있으면 무시
		if (_eventInfoList.ContainsKey(eventIdx) == true)
			return;
		
		bool isExist = false;
		string ovjCode = string.Empty;
		string newCode = string.Empty;
		foreach (var obj in _eventInfoList.Values)
		{
			if (obj == null)
				continue;
			
			ovjCode = TKString.NEWString(obj.EventCode);
			newCode = TKString.NEWString(eventInfo.EventCode);
			// Entries are compared by decoded code and full timing, so the same event sent under a
			// new index is still kept once.
			if (ovjCode == newCode &&
				obj.DayType == eventInfo.DayType &&
				obj.StartTime == eventInfo.StartTime &&
				obj.EndTime == eventInfo.EndTime)
			{
				isExist = true;
				break;
			}
		}
		if (isExist)
			return;
		

		// ★ 이벤트 종료일이 오늘보다 이전이면 리스트에 추가하지 않는다. ★
		long nowDay = PublicMethod.GetDueDay(0);
		// Expiry uses the same clock value as IsEventTime, so an event that has already ended
		// never enters the list.
		if (nowDay > eventInfo.EndTime)
			return;


		// 추가
		_eventInfoList.Add(eventIdx, eventInfo);
	}
	
	public void RemoveAllEvent()
	{
		_eventInfoList.Clear();
	}
	
	/// <summary>
	/// This is a live view of the dictionary, so adding or clearing while it is being enumerated
	/// throws.
	/// </summary>
	public Dictionary<long, EVENT_INFO>.ValueCollection GetList()
	{
		return _eventInfoList.Values;
	}
	
	public EVENT_INFO Get(long eventIdx)
	{
		if (_eventInfoList.ContainsKey(eventIdx) == false)
			return null;
		
		return _eventInfoList[eventIdx];
	}
	
	/// <summary>
	/// Counts events whose table row exists and has IsShow set, without checking time; compare with
	/// IsShow, which also needs IsEventTime.
	/// </summary>
	public int GetCount()
	{
		int count = 0;
		foreach (var info in _eventInfoList.Values)
		{
			if (info == null)
				continue;
			
			string eventCode = TKString.NEWString(info.EventCode);
			NrEventInfo sTable = NrTSingleton<TableEventInfo>.Instance.Get(eventCode);
			if (sTable == null)
				continue;
			
			if (sTable.IsShow == 0)
				continue;
			
			count += 1;
		}
		
		return count;
	}
	
	/// <summary>
	/// True when at least one event has a table row with IsShow set and is inside its time window
	/// right now.
	/// </summary>
	public bool IsShow()
	{
		int count = 0;
		foreach (var info in _eventInfoList.Values)
		{
			if (info == null)
				continue;
			
			string eventCode = TKString.NEWString(info.EventCode);
			NrEventInfo sTable = NrTSingleton<TableEventInfo>.Instance.Get(eventCode);
			if (sTable == null)
				continue;
			
			if (sTable.IsShow == 0)
				continue;
			
			if (IsEventTime(info) == false)
				continue;
			
			count += 1;
		}
		
		// 데이터 정상인지 체크
		bool isExist = false;
		if (0 < count)
			isExist = true;
		
		return isExist;
	}
	
	/// <summary>
	/// With DayType zero or below only the start and end range counts. Otherwise DayType is a
	/// weekday bitmask, where bit DayOfWeek is set (Sunday is bit 0), and the clock part of
	/// StartTime to EndTime gives a daily window.
	/// </summary>
	public bool IsEventTime(EVENT_INFO eventInfo)
	{
		long now = PublicMethod.GetDueDay(0);
		// Yesterday is needed because a window that crosses midnight belongs to the weekday it
		// started on.
		long yesterday = now - PublicMethod.CalcDueDayTerm(0, 0, 0, 0, 0, 1, 0);
		DateTime dt_now = PublicMethod.GetDueDate(now);
		
		DateTime dt_yesterday = PublicMethod.GetDueDate(yesterday);
		
		bool isTimeOk = false;			// 시간이 맞는지 여부
		// ++ [ First ]	일/시간 체크 없이 기간만 체크
		if (eventInfo.DayType <= 0)			// 요일 체크 없이 무조건 표시
		{
			if (now >= eventInfo.StartTime && now <= eventInfo.EndTime)
			{
				isTimeOk = true;
			}
		}
		else								// 요일, 시간, 기간 체크 필요
		{
			DateTime dt_start = PublicMethod.GetDueDate(eventInfo.StartTime);
			DateTime dt_end = PublicMethod.GetDueDate(eventInfo.EndTime);
			
			bool isDayPass = false;		// 시간 초과했음을 칭하나, 종료시간이 밤12시 혹은 새벽 1시 등이면 false로 돌려야 한다
			// A start hour past the end hour means the window wraps midnight. For example,
			// 22:00 to 01:00 at 00:30 is treated as part of the previous day.
			if (dt_start.Hour > dt_end.Hour)
			{
				if (0 <= dt_now.Hour && dt_now.Hour <= dt_end.Hour)
					isDayPass = true;
			}
			
			isTimeOk = false;
			// For a wrapping window, hours from 0 to the end hour are let through here; the
			// end-time check below still trims them by minute and second.
			if (dt_start.Hour > dt_end.Hour)
			{
				if (0 <= dt_now.Hour && dt_now.Hour <= dt_end.Hour)
					isTimeOk = true;	// 일단 true, 시간이 넘어간것일 수 있음
			}
			if (dt_now.Hour > dt_start.Hour)
			{
				isTimeOk = true;
			}
			else if (dt_now.Hour == dt_start.Hour)
			{
				if (dt_now.Minute > dt_start.Minute)
				{
					isTimeOk = true;
				}
				else if (dt_now.Minute == dt_start.Minute &&
						dt_now.Second >= dt_start.Second)
				{
					isTimeOk = true;
				}
			}
			
			if (isTimeOk == true)	// 우선 전제가 맞는지 확인
			{
				// ++ 시간 초과했는지 확인
				isTimeOk = false;
				// ++ 시간 초과 검사를 안해도되는 경우
				if (dt_start.Hour > dt_end.Hour)
				{
					if (dt_start.Hour <= dt_now.Hour)
						isTimeOk = true;
				}

				if (dt_now.Hour < dt_end.Hour)
				{
					isTimeOk = true;
				}
				else if (dt_now.Hour == dt_end.Hour)
				{
					if (dt_now.Minute < dt_end.Minute)
					{
						isTimeOk = true;
					}
					else if (dt_now.Minute == dt_end.Minute &&
							dt_now.Second <= dt_end.Second)
					{
						isTimeOk = true;
					}
				}
				// -- 시간 초과했는지 확인
				if (isTimeOk == true)
				{
					// ++ 요일 Check
					isTimeOk = false;
					if (isDayPass == true)
					{
						// In the part after midnight, yesterday's weekday bit decides. For
						// example, a Friday-only 22:00 to 01:00 event still shows at 00:30 on
						// Saturday.
						if ((eventInfo.DayType & (1 << (byte)dt_yesterday.DayOfWeek)) > 0)   // 현재 요일까지 체크
						{
							isTimeOk = true;
						}
					}
					else
					{
						if ((eventInfo.DayType & (1 << (byte)dt_now.DayOfWeek)) > 0)
						{
							isTimeOk = true;
						}
					}
					// -- 요일 Check
					// ++ 기간 Check
					if (isTimeOk == true)
					{
						isTimeOk = false;
						// The date range is compared by year, month and day only, since the daily
						// clock window was already checked above.
						if (dt_now.Year > dt_start.Year)
						{
							isTimeOk = true;
						}
						else if (dt_now.Year == dt_start.Year)
						{
							if (dt_now.Month > dt_start.Month)
							{
								isTimeOk = true;
							}
							else if (dt_now.Month == dt_start.Month &&
									dt_now.Day >= dt_start.Day)
							{
								isTimeOk = true;
							}
						}
	
						if (isTimeOk == true)
						{
							isTimeOk = false;
							if (dt_now.Year < dt_end.Year)
							{
								isTimeOk = true;
							}
							else if (dt_now.Year == dt_end.Year)
							{
								if (dt_now.Month < dt_end.Month)
								{
									isTimeOk = true;
								}
								else if (dt_now.Month == dt_end.Month &&
										dt_now.Day <= dt_end.Day)
								{
									isTimeOk = true;
								}
							}
						}
					}
					// -- 기간 Check
				}
			}
		}
		// -- [ First ]	일/시간 체크 없이 기간만 체크
		return isTimeOk;
	}
}
