/*
 * Shows the ranking part of the single-game result. It shows time left in the daily season, the
 * rank gained since the previous ranking, the current rank, and the reward the current rank would
 * earn. Play fills everything once. Update then keeps the remaining-time label current, and a
 * looping coroutine counts up large rank gains until the object is disabled.
 */
using UnityEngine;
using System.Collections;
using System;

using MelmeRen;

public class PanelSingleResultRankInformation : MonoBehaviour
{
	/// <summary>
	/// Seconds the rank-gain count takes to go from 0 to the full gain.
	/// </summary>
	private const float IncreaseAnimationTime = 1.0f;

	public UILabel labelEndRemainTime;

	// 순위 갱신
	public GameObject spriteIncreaseArrow;
	public UILabel labelIncreaseRanking;
	public UILabel labelRanking;

	// 보상
	public UILabel labelDailyEndsReward;
	public GameObject spriteChip;
	public GameObject spriteCash;
	public GameObject spriteTicket;
	public GameObject spriteItem;
	public UILabel labelChip;
	public UILabel labelNoChip;

	/// <summary>
	/// Stays a zero span until Play sets it. Before that, the check in Update never passes, because
	/// a remaining time of zero or more is never below zero.
	/// </summary>
	private TimeSpan m_lastSeasonEndRemainTime;

	void OnDisable()
	{
		StopAllCoroutines();
	}

	void Update()
	{
		TimeSpan currentRemainTime = RankManager.Instance.CurrentSeasonEndTime(RankingType.Single) - DateTime.Now;
		// The label is redrawn only while the season has not ended, and only when the hour or
		// minute component has changed since the last draw, so most frames write nothing.
		if(currentRemainTime.TotalMilliseconds >= 0 && currentRemainTime < m_lastSeasonEndRemainTime)
		{
			if(currentRemainTime.Hours != m_lastSeasonEndRemainTime.Hours || currentRemainTime.Minutes != m_lastSeasonEndRemainTime.Minutes)
			{
				UpdateSeasonEndRemainTime(currentRemainTime);
			}
		}
	}
	
	//--------------------------------------------------------------
	// public method
	//-----------------------------
	public void Play()
	{
		UpdateSeasonEndRemainTime(RankManager.Instance.CurrentSeasonEndTime(RankingType.Single) - DateTime.Now);

		UpdateRanking();
		UpdateReward();
	}

	//--------------------------------------------------------------
	// private method
	//-----------------------------
	private void UpdateSeasonEndRemainTime(TimeSpan remainTime)
	{
		m_lastSeasonEndRemainTime = remainTime;
		// Under one hour the label shows minutes. Otherwise it shows the Hours component of the
		// span.
		if(remainTime.TotalHours < 1)
		{
			labelEndRemainTime.text = Localization.instance.Get("PopupLeagueRank_Single_DailyEndsRemainTime_Min", remainTime.Minutes);
		}
		else
		{
			labelEndRemainTime.text = Localization.instance.Get("PopupLeagueRank_Single_DailyEndsRemainTime_Hour", remainTime.Hours);
		}
	}
	
	private void UpdateRanking()
	{
		// 순위 갱신
		bool isIncreaseRanking = true;
		int increaseRankCount = 0;
		
		CRankingInfo prevRankInfo = RankManager.Instance.MyPrevInfo(RankingType.Single);
		CRankingInfo myRankInfo = RankManager.Instance.MyInfo(RankingType.Single);

		if(prevRankInfo == null || myRankInfo == null)
		{
			isIncreaseRanking = false;
		}
		else
		{
			// A lower number is a better rank. For example, going from 57 to 40 gives a gain of
			// 17, while an equal or worse rank shows no arrow.
			if(myRankInfo.Ranking >= prevRankInfo.Ranking)
			{
				isIncreaseRanking = false;
			}
			else
			{
				increaseRankCount = prevRankInfo.Ranking - myRankInfo.Ranking;
			}
		}

		spriteIncreaseArrow.SetActive(isIncreaseRanking);
		labelIncreaseRanking.gameObject.SetActive(isIncreaseRanking);
		labelIncreaseRanking.text = increaseRankCount.ToString();
		
		if(isIncreaseRanking)
		{
			// Gains of 10 or more are counted up by the coroutine. Smaller gains just show the
			// number set above.
			if(increaseRankCount >= 10)
			{
				StartCoroutine(RankingIncreasementAnimation(increaseRankCount));
			}
		}
		
		// 나의 순위
		if(myRankInfo == null)
		{
			// A missing ranking or a ranking of 0 both show a dash.
			labelRanking.text = "-";
		}
		else if(myRankInfo.Ranking == 0)
		{
			labelRanking.text = "-";
		}
		else
		{
			labelRanking.text = CommonDefine.NumberToRankString(myRankInfo.Ranking);
		}
	}
	
	/// <summary>
	/// Loops until stopped by OnDisable. It counts from 0 to increaseCount over
	/// IncreaseAnimationTime, holds the final value for 2 seconds, then starts again.
	/// </summary>
	private IEnumerator RankingIncreasementAnimation(int increaseCount)
	{
		bool isIncreaseState = true;
		int increaseNumber = 0;

		float animStartTime = TimeHelper.realtimeSinceStartup;

		while(true)
		{
			if (isIncreaseState)
			{
				float curTime = TimeHelper.realtimeSinceStartup;
				if(curTime - animStartTime >= IncreaseAnimationTime)
				{
					increaseNumber = increaseCount;
					isIncreaseState = false;
				}
				else
				{
					// For example, with a gain of 20 and 0.5 s elapsed, it shows (int)(0.5 / 1.0 *
					// 20) = 10.
					increaseNumber = (int)(((curTime - animStartTime) / IncreaseAnimationTime) * increaseCount);
				}
				labelIncreaseRanking.text = increaseNumber.ToString();
				
				yield return null;
			}
			else
			{
				yield return new WaitForSeconds(2.0f);

				isIncreaseState = true;
				increaseNumber = 0;
				animStartTime = TimeHelper.realtimeSinceStartup;
			}
		}
	}
	
	private void UpdateReward()
	{
		// 데일리 우승 보상
		bool hasReward = false;
		
		CRankingInfo myRankingInfo = RankManager.Instance.MyInfo(RankingType.Single);
		RankingRewardInfo rewardInfo = null;
		if(myRankingInfo != null)
		{
			RankingRewardInfo[] topRewardInfos = RankManager.Instance.TopRewardInfos(RankingType.Single);
			if(myRankingInfo.Ranking != 0)
			{
				// Walks from the last tier back and keeps each tier whose conditionValueMax covers
				// the rank, stopping at the first that doesn't. With maxima 1, 3, 10, 50 in that
				// order, rank 2 ends on the tier with max 3. A rank above the last max gets no
				// reward.
				for(int i = topRewardInfos.Length - 1; i >= 0; i--)
				{
					if(myRankingInfo.Ranking <= topRewardInfos[i].conditionValueMax)
					{
						rewardInfo = topRewardInfos[i];
					}
					else
					{
						break;
					}
				}
			}
			
			hasReward = (rewardInfo != null);
		}
		
		// Chip rewards use labelChip and every other type uses labelNoChip. Each of the reward
		// sprites and labels is hidden when there is no reward.
		spriteChip.SetActive(hasReward && rewardInfo.rewardType == RewardType.Chip);
		spriteCash.SetActive(hasReward && rewardInfo.rewardType == RewardType.Cash);
		spriteTicket.SetActive(hasReward && rewardInfo.rewardType == RewardType.Ticket);
		spriteItem.SetActive(hasReward && rewardInfo.rewardType == RewardType.Item);
		labelChip.gameObject.SetActive(hasReward && rewardInfo.rewardType == RewardType.Chip);
		labelNoChip.gameObject.SetActive(hasReward && rewardInfo.rewardType != RewardType.Chip);
		
		if(hasReward)
		{
			labelDailyEndsReward.text = Localization.instance.Get("Result_Single_DailyEndsReward");
			if(rewardInfo.rewardType == RewardType.Chip)
			{
				labelChip.text = Localization.instance.Get("Number", rewardInfo.rewardValue);
			}
			else
			{
				labelNoChip.text = Localization.instance.Get("Number", rewardInfo.rewardValue);
			}
		}
		else
		{
			labelDailyEndsReward.text = Localization.instance.Get("Result_Single_NoDailyEndsReward");
		}
	}
}
