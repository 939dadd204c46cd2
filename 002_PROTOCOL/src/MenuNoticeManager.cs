/*
 * Keeps one on/off notice flag per menu category and a sticky history of which categories were
 * ever switched on. It also records the time of the last change, so callers can poll it to see
 * whether anything moved.
 */
using UnityEngine;


public class MenuNoticeManager : NrTSingleton<MenuNoticeManager>
{
	public enum eNoticeType
	{ 
		BATTLE_RECORD = 0,      // 전투 내역
		FRIEND,					// 친구
		GUILD,					// 클랜
		UNIT_CONDITION,			// 유닛 컨디션
		ACHIEVEMENT,		// 업적
		GENERAL_INFO,               // 장군 한가로움
        GENERAL_INFO_TREATMENT, // 장군 사회보장
        PVP_ACHIEVEMENT,            // PVP 업적 2013 시즌2
        NEWS,                       // 새소식
        EVENT,                      // 이벤트

		MAX
	}

	float time_latest_changed;

	/// <summary>
	/// Both arrays are indexed by eNoticeType and sized by MAX, so passing MAX itself is out of
	/// range and throws.
	/// </summary>
	bool[] menu_notices = new bool[(int)eNoticeType.MAX];
	bool[] menu_notices_history = new bool[(int)eNoticeType.MAX];

	MenuNoticeManager() { }

	public bool Initialize()
	{
		time_latest_changed = Time.time;
		return true;
	}

	public void set_menu_notice(eNoticeType noticeType, bool isNotice)
	{
		// Setting an unchanged value returns early, so time_latest_changed moves only on a real
		// change.
		if (menu_notices[(int)noticeType] == isNotice) {
			return;
		}

		menu_notices[(int)noticeType] = isNotice;

		if (isNotice == true) {
			// History is only ever set to true; clear() resets the current notices but leaves the
			// history as it is.
			menu_notices_history[(int)noticeType] = true;
		}

		time_latest_changed = Time.time;
	}


	public bool get_menu_notice(eNoticeType noticeType)
	{
		return menu_notices[(int)noticeType];
	}

	public bool get_menu_notice_history(eNoticeType noticeType)
	{
		return menu_notices_history[(int)noticeType];
	}

	public void clear()
	{
		for (int i = 0; i < menu_notices.Length; ++i) {
			menu_notices[i] = false;
		}

		time_latest_changed = Time.time;
	}

	public float get_time_latest_changed()
	{
		return time_latest_changed;
	}
}
