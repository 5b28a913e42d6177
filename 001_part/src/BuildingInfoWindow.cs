/*
 * Formats a count of seconds as hours, minutes and seconds text, and draws a small cyan progress
 * bar for a value against its maximum.
 */
using System;
using UnityEngine;

public class BuildingInfoWindow : MonoBehaviour
{
	private int ShowLines (bool actived, int y)
	{
		return y;
	}

	public static string GetTimeFormat(int timeInSeconds)
	{
		string format = string.Empty;
		TimeSpan time = new TimeSpan(0, 0, timeInSeconds);

		if (time.TotalSeconds <= 0)
			time = new TimeSpan(0, 0, 0);

		// Hours come from TotalHours, so counts past a day keep adding up. Zero parts are skipped,
		// so 3725 gives "1 h 2 s", and zero or negative input gives an empty string.
		if ((int)time.TotalHours != 0)
			format += (int)time.TotalHours + " h ";
		if (time.Minutes != 0)
			format += time.Minutes + " min ";
		if (time.Seconds != 0)
			format += time.Seconds + " s";

		return format;
	}

	private void DrawProgressBar (float currentValue, float maxValue, int x, int y)
	{
		ProgressBar progBar = new ProgressBar ();

		progBar.area = new Rect (x, y + 48, 40, 10);
		progBar.SetFillColor (Color.cyan);
		progBar.display = true;
		progBar.maxValue = maxValue;
		progBar.currentValue = currentValue;
		progBar.Draw ();
	}
}
