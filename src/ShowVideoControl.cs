using UnityEngine;
using System;
using System.Globalization;

/// <summary>
/// Timing of the video offers: a time kept in PlayerPrefs (as DateTime.Now formatted
/// "yyyy-MM-dd HH:mm:ss") says when a window of offers began.
/// </summary>
public class ShowVideoControl : MonoBehaviour
{
	const string TimeFormat = "yyyy-MM-dd HH:mm:ss";

	/// <summary>
	/// True when at least hours:minutes have gone by since the time kept under prefKey, or when
	/// no time (or none readable) is kept there.
	/// </summary>
	public static bool timeDistance(int hours, int minutes, string prefKey)
	{
		string kept = PlayerPrefs.GetString(prefKey, string.Empty);
		DateTime lastTime;
		// Read back the way it was written: in the current culture's separators.
		if (!DateTime.TryParseExact(kept, TimeFormat, CultureInfo.CurrentCulture, DateTimeStyles.None, out lastTime))
		{
			return true;
		}
		return DateTime.Now - lastTime >= new TimeSpan(hours, minutes, 0);
	}
}
