using System.Collections.Generic;

/// <summary>
/// Orders ranking rows by score, highest first.
/// </summary>
public class cRankingScoreComparer : IComparer<MelmeRen.CRankingUserData>
{
	public int Compare(MelmeRen.CRankingUserData a, MelmeRen.CRankingUserData b)
	{
		return b.Score.CompareTo(a.Score);
	}
}
