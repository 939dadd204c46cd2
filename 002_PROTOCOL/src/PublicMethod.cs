using System;
using System.Diagnostics;
using System.Text;
using UnityEngine;

/// <summary>
/// Clock and time text helpers. Times are seconds since 1970-01-01 UTC, as the server sends them
/// (time, mktime, GetDueDay); GetTick counts milliseconds from the start of the program.
/// </summary>
public class PublicMethod
{
	private static readonly Stopwatch tickWatch = Stopwatch.StartNew();

	private static readonly int secureKey = new System.Random().Next(1, int.MaxValue);

	private static readonly string[] unitShort = { "d", "h", "m", "s" };
	private static readonly string[] unitKor = { "일", "시간", "분", "초" };

	public static long GetTick()
	{
		return tickWatch.ElapsedMilliseconds;
	}

	/// <summary>
	/// Turns the touch of every control of a dialog off or on, as the tutorial guides one control:
	/// the control named enableControlName (under checkControlParent, when one is named) keeps it.
	/// </summary>
	public static void SetWidgetEnable(string uiName, bool enable, string checkControlParent = "", string enableControlName = "")
	{
		GameObject ui = GameObject.Find(uiName);
		if (null != ui)
		{
			SetWidgetEnable(ui, enable, enableControlName, checkControlParent);
		}
	}

	public static void SetWidgetEnable(GameObject ui, bool enable, string enableControlName, string checkControlParent = "")
	{
		foreach (Collider collider in ui.GetComponentsInChildren<Collider>(true))
		{
			bool keep = !string.IsNullOrEmpty(enableControlName) && collider.name == enableControlName
				&& (string.IsNullOrEmpty(checkControlParent) || (null != collider.transform.parent && collider.transform.parent.name == checkControlParent));
			collider.enabled = enable || keep;
		}
	}

	/// <summary>
	/// Checks or unchecks every toggle of a dialog, as the tutorial guides one control: the toggle
	/// named checkControlName is checked whatever check says.
	/// </summary>
	public static void SetWidgetChecked(string uiName, bool check, string checkControlName)
	{
		GameObject ui = GameObject.Find(uiName);
		if (null == ui)
			return;

		foreach (UIToggle toggle in ui.GetComponentsInChildren<UIToggle>(true))
		{
			toggle.value = check || toggle.name == checkControlName;
		}
	}

	public static long time()
	{
		return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	}

	public static long time_inms()
	{
		return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
	}

	/// <summary>
	/// The seconds of a local date and clock time, as C's mktime.
	/// </summary>
	public static long mktime(int year, int month, int day, int hour, int minute, int second)
	{
		return new DateTimeOffset(new DateTime(year, month, day, hour, minute, second, DateTimeKind.Local)).ToUnixTimeSeconds();
	}

	/// <summary>
	/// The time, in seconds, days from now; GetDueDay(0) is now.
	/// </summary>
	public static long GetDueDay(long days)
	{
		return time() + days * 86400L;
	}

	/// <summary>
	/// A span in seconds, as GetDueDay counts them: a month is 30 days and a year 365.
	/// </summary>
	public static long CalcDueDayTerm(int hours, int minutes, int seconds, int years, int months, int days, int weeks)
	{
		long dayCount = years * 365L + months * 30L + weeks * 7L + days;
		return dayCount * 86400L + hours * 3600L + minutes * 60L + seconds;
	}

	/// <summary>
	/// The local date and clock time of a time in seconds.
	/// </summary>
	public static DateTime GetDueDate(long seconds)
	{
		return DateTimeOffset.FromUnixTimeSeconds(seconds).LocalDateTime;
	}

	/// <summary>
	/// Today's date at hour o'clock, in seconds.
	/// </summary>
	public static long GetTodayTime(int hour)
	{
		DateTime now = DateTime.Now;
		return mktime(now.Year, now.Month, now.Day, hour, 0, 0);
	}

	/// <summary>
	/// True when the daily reset at hour o'clock has come since lastTime: the reset of today once
	/// the clock is past it, else yesterday's.
	/// </summary>
	public static bool IsOverCurDayHour(int hour, long lastTime)
	{
		long reset = GetTodayTime(hour);
		if (time() < reset)
			reset -= 86400L;
		return lastTime < reset;
	}

	/// <summary>
	/// The distance in km between two points given by latitude and longitude in degrees.
	/// </summary>
	public static double GetGPSDistance(double latitude1, double longitude1, double latitude2, double longitude2)
	{
		double toRad = Math.PI / 180.0;
		double dLat = (latitude2 - latitude1) * toRad;
		double dLon = (longitude2 - longitude1) * toRad;
		double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(latitude1 * toRad) * Math.Cos(latitude2 * toRad) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
		return 6371.0 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
	}

	/// <summary>
	/// Keeps a value scrambled in memory: the same call scrambles and unscrambles, so
	/// SecureInt(SecureInt(x)) is x. The key is made once a run.
	/// </summary>
	public static int SecureInt(int value)
	{
		return value ^ secureKey;
	}

	/// <summary>
	/// The colour of a hex text "rrggbb", e.g. "4bbcff".
	/// </summary>
	public static Color HexToRGB(string hex)
	{
		int rgb = Convert.ToInt32(hex, 16);
		return new Color(((rgb >> 16) & 0xff) / 255f, ((rgb >> 8) & 0xff) / 255f, (rgb & 0xff) / 255f, 1f);
	}

	/// <summary>
	/// Splits milliseconds into hours, minutes, seconds and milliseconds.
	/// </summary>
	public static void ConvertTime(int totalMilliseconds, ref int hour, ref int minute, ref int second, ref int milliSecond)
	{
		hour = totalMilliseconds / 3600000;
		minute = totalMilliseconds / 60000 % 60;
		second = totalMilliseconds / 1000 % 60;
		milliSecond = totalMilliseconds % 1000;
	}

	/// <summary>
	/// Every unit that is not zero: 93784 gives "1일 2시간 3분 4초"; 0 gives "0초".
	/// </summary>
	public static string ConvertTime(long seconds)
	{
		return UnitString(seconds, 4, true);
	}

	/// <summary>
	/// The two largest units from the first that is not zero: 3725 gives "1h 2m", or "1시간 2분"
	/// with addKorStr. Without b_HasSeconds the seconds are cut off first: 3725 gives "1h 2m" and
	/// 125 gives "2m".
	/// </summary>
	public static string ConvertTimeShortString(long seconds, bool addKorStr = false, bool b_HasSeconds = true)
	{
		return UnitString(b_HasSeconds ? seconds : seconds - seconds % 60, 2, addKorStr);
	}

	/// <summary>
	/// Minutes and seconds of a battle clock: 185 gives "3m 05s", or "3분 05초" with addKorStr.
	/// </summary>
	public static string BattleConvertTimeShortString(int seconds, bool addKorStr)
	{
		string[] unit = addKorStr ? unitKor : unitShort;
		seconds = Math.Max(seconds, 0);
		return string.Format("{0}{1} {2:00}{3}", seconds / 60, unit[2], seconds % 60, unit[3]);
	}

	/// <summary>
	/// Hours, minutes and seconds with digits: 3725 gives "1:02:05"; the hours are not cut at a day.
	/// </summary>
	public static string ConvertTimeDigitString(long seconds)
	{
		seconds = Math.Max(seconds, 0L);
		return string.Format("{0}:{1:00}:{2:00}", seconds / 3600L, seconds / 60L % 60L, seconds % 60L);
	}

	/// <summary>
	/// Moves the main camera over the terrain point (x, y), shifted by offsetX and offsetY, in time
	/// seconds (at once when time is 0).
	/// </summary>
	public static void CameraMoveToTerrainPos(float x, float y, float offsetX = 0f, float offsetY = 0f, float time = 0f)
	{
		MainCameraController camera = Camera.main != null ? Camera.main.GetComponent<MainCameraController>() : null;
		if (camera != null)
		{
			camera.MoveCamera(x + offsetX, y + offsetY, time);
		}
	}

	private static string UnitString(long seconds, int maxUnits, bool addKorStr)
	{
		string[] unit = addKorStr ? unitKor : unitShort;
		seconds = Math.Max(seconds, 0L);
		long[] values = { seconds / 86400L, seconds / 3600L % 24L, seconds / 60L % 60L, seconds % 60L };

		StringBuilder sb = new StringBuilder();
		int used = 0;
		for (int i = 0; i < values.Length && used < maxUnits; i++)
		{
			if (values[i] == 0 && used == 0)
				continue;
			if (values[i] != 0)
			{
				if (sb.Length > 0)
					sb.Append(' ');
				sb.Append(values[i]).Append(unit[i]);
			}
			used++;
		}
		if (sb.Length == 0)
			sb.Append(0).Append(unit[3]);
		return sb.ToString();
	}
}
