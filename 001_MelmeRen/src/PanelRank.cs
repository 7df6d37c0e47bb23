/*
 * Shows the player's multi-mode ranking: a tier icon or no-rank marker, the rank number for the
 * top tier, the total score, a marker slid along a progress bar, and the time left in the season.
 * OnIn reads RankManager once, closes the panel when there is no info or the season is not
 * running, and stores whether the player is top tier. OnUpdate recomputes the remaining time each
 * frame but rewrites the label only when the day or hour part changes. The More button opens the
 * league ranking popup and clears the alert badge.
 */
using UnityEngine;
using System;
using MelmeRen;

public class PanelRank : UIPopupPanel
{
	public UISprite spriteTier;
	public GameObject goNoRank;
	public UILabel labelRankNumber;
	public UILabel labelTotalWinning;
	public UILabel labelSeasonEndRemainTime;
	public Transform transSpot1;
	public Transform transSpot2;
	public Transform meSpotObject;
	public Transform meSpotStartPosition;
	public Transform meSpotEndPosition;
	public GameObject btnMore;
	public GameObject goPopupAlert;
	
	/// <summary>
	/// Set in OnIn; Started and Unregistered both count as in season, and OnUpdate does nothing
	/// otherwise.
	/// </summary>
	private bool m_isInSeason;
	private bool m_isTopTier;
	/// <summary>
	/// Last value written to the label; OnUpdate compares against it to skip redundant label
	/// updates.
	/// </summary>
	private TimeSpan m_lastRemainTime;
	
	void Awake()
	{
		UIEventListener.Get(btnMore).onClick = OnClickFunction;
	}

	protected override void OnIn (bool isFirstCall)
	{
		CRankingInfo myInfo = RankManager.Instance.MyInfo(RankingType.Multi);
		if (myInfo == null)
		{
			Out();
			return;
		}
		
		m_isInSeason = (myInfo.State == RankingState.Started || myInfo.State == RankingState.Unregistered);
		if (m_isInSeason)
		{
			m_isTopTier = RankManager.Instance.IsTopTier(RankingType.Multi);
			// Remaining time is the season end minus the local DateTime.Now, so it follows the
			// device clock.
			UpdateSeasonEndRemainTime(RankManager.Instance.CurrentSeasonEndTime(RankingType.Multi) - System.DateTime.Now);
			
			UpdateRank(AccountManager.Instance.Chip);
			// The badge is shown whenever there are pending season popups.
			goPopupAlert.SetActive(PopupUI.Instance.SeasonPopupCount != 0);
		}
		else
		{
			OutNow();
		}
	}
	
	protected override void OnUpdate ()
	{
		if (m_isInSeason)
		{
			TimeSpan remainTime = RankManager.Instance.CurrentSeasonEndTime(RankingType.Multi) - System.DateTime.Now;
			// Negative spans and spans not smaller than the stored one are ignored. For example,
			// going from 2d 5h 0m to 2d 4h 59m changes the hour and refreshes the label, while
			// going from 2d 4h 59m to 2d 4h 58m does not.
			if (remainTime.TotalMilliseconds >= 0 && remainTime < m_lastRemainTime)
			{
				if (remainTime.Days != m_lastRemainTime.Days || 
					remainTime.Hours != m_lastRemainTime.Hours)
				{
					UpdateSeasonEndRemainTime(remainTime);
				}
			}
		}
	}
	
	void OnClickFunction (GameObject go)
	{
		if (go == btnMore)
		{
			PopupUI.Instance.OpenLeagueRank();
			goPopupAlert.SetActive(false);
		}
	}
	
	private void UpdateRank(long chip)
	{
		// tierInfo may be null; it is used only for the progress calculation, which is guarded
		// below.
		CRankingInfo myInfo = RankManager.Instance.MyInfo(RankingType.Multi);
		RankingTierInfo tierInfo = RankManager.Instance.MyCurrentTierInfo(RankingType.Multi);
		
		int myRank = myInfo.Ranking;
		long myScore = myInfo.Score;
		
		string tierSpriteName = RankManager.Instance.GetTierSpriteName(myInfo.Tier);
		
		// An empty sprite name means there is no tier icon, so the no-rank marker takes its place.
		if (tierSpriteName == string.Empty)
		{
			spriteTier.gameObject.SetActive(false);
			goNoRank.SetActive(true);
		}
		else
		{
			spriteTier.gameObject.SetActive(true);
			spriteTier.spriteName = tierSpriteName;
			goNoRank.SetActive(false);
		}
		
		if (m_isTopTier)
		{
			labelRankNumber.gameObject.SetActive(true);
			labelRankNumber.text = CommonDefine.NumberToRankString(myRank);
		}
		else
		{
			labelRankNumber.gameObject.SetActive(false);
		}
		
		// Depends on m_isTopTier having been set in OnIn, since that flag picks the spot.
		SetTierIconPosition();
		
		labelTotalWinning.text = CommonDefine.NumberToString(myScore, true);
		
		// Progress stays 0 when the player is unranked or has no tier info, which leaves the
		// marker at the start point.
		float progress = 0f;
		if (RankManager.Instance.Unranked(RankingType.Multi) == false && tierInfo != null)
		{
			progress = RankManager.Instance.CalcTotalRankProgress(tierInfo, myInfo.Score);
		}
		
		// Linear interpolation in world x: with start 0, end 200 and progress 0.25, x = 200 * 0.25
		// + 0 = 50. The y and z values keep the marker's own position.
		float x = (meSpotEndPosition.position.x - meSpotStartPosition.position.x) * progress + meSpotStartPosition.position.x;
		meSpotObject.position = new Vector3(x, meSpotObject.position.y, meSpotObject.position.z);
	}
	
	private void UpdateSeasonEndRemainTime(TimeSpan remainTime)
	{
		m_lastRemainTime = remainTime;
		
		// Under an hour the label shows minutes, under a day it shows hours, and otherwise it
		// shows days and hours; for example, 0h 45m shows 45 and 1d 3h shows 1 and 3.
		if (remainTime.TotalHours < 1)
		{
			labelSeasonEndRemainTime.text = Localization.instance.Get("PopupLeagueRank_LadderInfo_SeasonEndsRemainTime_Min", remainTime.Minutes);
		}
		else if (remainTime.TotalDays < 1)
		{
			labelSeasonEndRemainTime.text = Localization.instance.Get("PopupLeagueRank_LadderInfo_SeasonEndsRemainTime_Hour", remainTime.Hours);
		}
		else
		{
			labelSeasonEndRemainTime.text = Localization.instance.Get("PopupLeagueRank_LadderInfo_SeasonEndsRemainTime", remainTime.Days, remainTime.Hours);
		}
	}
	
	private void SetTierIconPosition()
	{
		// Top tier uses spot 1, where its rank number is shown, and every other tier uses spot 2;
		// the icon and the no-rank marker always share the same spot.
		if (m_isTopTier)
		{
			spriteTier.transform.position = transSpot1.position;
			goNoRank.transform.position = transSpot1.position;
		}
		else
		{
			spriteTier.transform.position = transSpot2.position;
			goNoRank.transform.position = transSpot2.position;
		}
	}
}
