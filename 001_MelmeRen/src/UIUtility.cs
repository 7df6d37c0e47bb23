using System.Collections;

using UnityEngine;

/// <summary>
/// Label helpers shared by the panels.
/// </summary>
public static class UIUtility
{
	/// <summary>
	/// Counts the chip label from startChip to endChip between startTime and endTime (seconds
	/// from now). With isSetStartChip the label shows startChip at once; otherwise it is left
	/// alone until the count starts.
	/// </summary>
	public static IEnumerator ChipLabelAnim(UILabel label, float startTime, float endTime, long startChip, long endChip, bool isSetStartChip)
	{
		float beginTime = TimeHelper.time;

		if (isSetStartChip)
		{
			label.text = Localization.instance.Get("Number", startChip);
		}

		while (TimeHelper.time - beginTime < startTime)
		{
			yield return null;
		}

		float duration = endTime - startTime;
		float elapsed;
		while ((elapsed = TimeHelper.time - beginTime - startTime) < duration)
		{
			long chip = startChip + (long)((endChip - startChip) * (elapsed / duration));
			label.text = Localization.instance.Get("Number", chip);
			yield return null;
		}

		label.text = Localization.instance.Get("Number", endChip);
	}

	/// <summary>
	/// The name if the label can print it, otherwise the user's id: an empty name, or one with
	/// characters the font has no glyph for (control characters, characters outside the basic
	/// plane such as emoji), shows the id.
	/// </summary>
	public static string SetLabelTextPossible(UILabel label, string text, string uid)
	{
		if (string.IsNullOrEmpty(text))
		{
			return uid;
		}

		foreach (char c in text)
		{
			if (char.IsControl(c) || char.IsSurrogate(c))
			{
				return uid;
			}
		}

		return text;
	}

	/// <summary>
	/// The league season's time left as PanelRank shows it: minutes under an hour, hours under a day, else days and hours.
	/// </summary>
	public static string SeasonEndsRemainTime(System.TimeSpan remainTime)
	{
		if (remainTime.TotalHours < 1)
			return Localization.instance.Get("PopupLeagueRank_LadderInfo_SeasonEndsRemainTime_Min", remainTime.Minutes);
		if (remainTime.TotalDays < 1)
			return Localization.instance.Get("PopupLeagueRank_LadderInfo_SeasonEndsRemainTime_Hour", remainTime.Hours);
		return Localization.instance.Get("PopupLeagueRank_LadderInfo_SeasonEndsRemainTime", remainTime.Days, remainTime.Hours);
	}
}
