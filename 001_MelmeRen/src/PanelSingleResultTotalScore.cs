/*
 * Shows the final score of the last single game and a "daily / season" score pair for the current
 * stage. The new-record marker appears when the last score is at least the stage's daily score.
 */
using UnityEngine;

public class PanelSingleResultTotalScore : MonoBehaviour
{
	public UILabel labelScore;
	
	public UILabel labelDailyScore;

	public GameObject newrecordObject;
	
	public void Play()
	{
		StageInfo currentStageInfo = StageManager.Instance.CurrentStageInfo;

		MelmeRen.CRankingInfo myRankInfo = RankManager.Instance.MyInfo(MelmeRen.RankingType.Single);
		long dailyStageScore = RankManager.Instance.GetSingleStageScore(myRankInfo, currentStageInfo.rankingStageType);
		// The season score is 0 when there is no ranking info for the player.
		long seasonStageScore = (myRankInfo == null) ? 0 : myRankInfo.Score;
		
		labelScore.text = BowlingGameSystem.Instance.LastMyScore.ToString();

		labelDailyScore.text = string.Format("{0} / {1}", dailyStageScore, seasonStageScore);

		// Equality counts as well: a last score of 180 against a daily score of 180 still shows
		// the marker.
		newrecordObject.SetActive(dailyStageScore <= BowlingGameSystem.Instance.LastMyScore);
	}
}
