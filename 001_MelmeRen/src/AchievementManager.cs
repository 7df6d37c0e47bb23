/*
 * Tracks achievement progress per condition in one dictionary and clears table rows as soon as a
 * reported value meets them. Every hook ends in SetProgress, which stores the value and scans the
 * whole table for rows of that condition that are not yet cleared. Counter hooks go through
 * AddProgress first, which adds to the stored value and writes it to PlayerPrefs. Nothing can
 * clear until AchievementInfoManager.Load has filled the table. Each completion is appended to the
 * cleared list, so the latest-clear queries read that list from its end.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Which achievements the account has cleared (from the login, in clear order) and how far the
/// others are. The game reports through the hooks below; an achievement met is cleared at once:
/// its reward is credited, the game server is told, and AchievementUI shows the banner and the
/// reward popup. Counters (gutters, pins, friend games...) are kept on the device per UID; totals
/// (strikes, wins, level...) are taken from the account's statistics.
/// </summary>
public class AchievementManager
{
	/// <summary>
	/// For example, UID 123 with Gutter (5) gives the key "ac123_5".
	/// </summary>
	private const string playerprefs_counter = "ac{0}_{1}";		// uid, condition

	/// <summary>
	/// Only these conditions are saved on the device. Score, PlayAtStage and Notify are neither
	/// saved nor seeded, so they read 0 until a hook sets them.
	/// </summary>
	private static readonly AchievementInfo.Condition[] counterConditions =
	{
		AchievementInfo.Condition.Gutter, AchievementInfo.Condition.FalledPin, AchievementInfo.Condition.PlayWithFriend,
		AchievementInfo.Condition.PlayWithFriendWin, AchievementInfo.Condition.Rematch, AchievementInfo.Condition.UseCSItem,
		AchievementInfo.Condition.PurchaseBall, AchievementInfo.Condition.SlotBigWin, AchievementInfo.Condition.SlotMegaWin,
	};

	/// <summary>
	/// Cleared ids in clear order, newest last.
	/// </summary>
	private List<int>	m_listClearId			= new List<int>();
	private List<int>	m_listOpponentClearId	= new List<int>();
	/// <summary>
	/// Holds the last value per condition: a running total for counters and the last reported value
	/// for the others.
	/// </summary>
	private Dictionary<AchievementInfo.Condition, long>	m_dictProgress = new Dictionary<AchievementInfo.Condition, long>();

	private static AchievementManager s_instance = null;
	public static AchievementManager Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = new AchievementManager();
			}

			return s_instance;
		}
	}

	/// <summary>
	/// At login, after the statistics: the cleared ids, the device's counters and the totals.
	/// </summary>
	public void LoadCompleteAchievementList(int[] completeIds)
	{
		// Replaced rather than merged, as a copy of the array.
		m_listClearId = new List<int>(completeIds);
		// Clearing drops the Score, PlayAtStage and Notify values of the previous account.
		m_dictProgress.Clear();

		foreach (AchievementInfo.Condition condition in counterConditions)
		{
			// PlayerPrefs.GetInt returns 0 for a missing key, so a new UID starts every counter at
			// 0.
			m_dictProgress[condition] = PlayerPrefs.GetInt(CounterKey(condition));
		}

		AccountStatisticsManager statistics = AccountStatisticsManager.Instance;
		// Seeding assigns directly and does not call SetProgress, so nothing clears at login even
		// when a total already meets a target; the next hook for that condition clears it.
		m_dictProgress[AchievementInfo.Condition.Strike]		= statistics.StrikeCount;
		m_dictProgress[AchievementInfo.Condition.Spare]			= statistics.SpareCount;
		m_dictProgress[AchievementInfo.Condition.StrikeCombo]	= statistics.StrikeCombo;
		m_dictProgress[AchievementInfo.Condition.Win]			= statistics.TotalWinCount;
		m_dictProgress[AchievementInfo.Condition.WinStreak]		= statistics.CurrentWinStreak;
		m_dictProgress[AchievementInfo.Condition.TotalWinning]	= statistics.TotalWinningChip;
		// Seconds become whole hours, truncated: 5400 seconds gives 1.
		m_dictProgress[AchievementInfo.Condition.PlayTime]		= (long)(statistics.PlayTime / 3600);
		m_dictProgress[AchievementInfo.Condition.Level]			= AccountManager.Instance.Level;
	}

	/// <summary>
	/// The other player's cleared ids, in clear order, for the friend's profile.
	/// </summary>
	public void LoadOpponentCompleteAchievementList(int[] completeIds)
	{
		// This list is only read by the opponent queries; Complete never adds to it.
		m_listOpponentClearId = new List<int>(completeIds);
	}

	// Hooks ---------------------------------------------------------------------------------------
	public void Strike(int strikeCount)							{ SetProgress(AchievementInfo.Condition.Strike, strikeCount); }
	/// <summary>
	/// These hooks take an absolute value from the caller, not an increment, and a lower value
	/// overwrites a higher stored one.
	/// </summary>
	public void Spare(int spareCount)							{ SetProgress(AchievementInfo.Condition.Spare, spareCount); }
	public void StrikeCombo(int strikeCombo)					{ SetProgress(AchievementInfo.Condition.StrikeCombo, strikeCombo); }
	public void Score(int score)								{ SetProgress(AchievementInfo.Condition.Score, score); }
	public void TotalWinning(int totalWinningChip)				{ SetProgress(AchievementInfo.Condition.TotalWinning, totalWinningChip); }
	public void LevelUp(int level)								{ SetProgress(AchievementInfo.Condition.Level, level); }
	public void SetPlayTime(int playTimeInHour)					{ SetProgress(AchievementInfo.Condition.PlayTime, playTimeInHour); }
	public void PlayAtStage(int stageId)						{ SetProgress(AchievementInfo.Condition.PlayAtStage, stageId); }
	public void NotifyAchievement(CommonDefine.AchievementType type)	{ SetProgress(AchievementInfo.Condition.Notify, (int)type); }
	/// <summary>
	/// These hooks add to the stored counter and save it.
	/// </summary>
	public void Gutter()										{ AddProgress(AchievementInfo.Condition.Gutter, 1); }
	public void FalledPin(int fallCount)						{ AddProgress(AchievementInfo.Condition.FalledPin, fallCount); }
	public void PlayWithFriend()								{ AddProgress(AchievementInfo.Condition.PlayWithFriend, 1); }
	public void PlayWithFriend_Win()							{ AddProgress(AchievementInfo.Condition.PlayWithFriendWin, 1); }
	public void Rematch()										{ AddProgress(AchievementInfo.Condition.Rematch, 1); }
	public void UseCSItem()										{ AddProgress(AchievementInfo.Condition.UseCSItem, 1); }
	public void PurchaseBall(int count)							{ AddProgress(AchievementInfo.Condition.PurchaseBall, count); }
	public void SM_BigWin()										{ AddProgress(AchievementInfo.Condition.SlotBigWin, 1); }
	public void SM_MegaWin()									{ AddProgress(AchievementInfo.Condition.SlotMegaWin, 1); }

	public void EndGame(bool isWin, int totalWinCount, int winStreak)
	{
		// Both values are absolute, and each runs its own table scan.
		SetProgress(AchievementInfo.Condition.Win, totalWinCount);
		SetProgress(AchievementInfo.Condition.WinStreak, winStreak);
	}

	// Queries -------------------------------------------------------------------------------------
	public bool IsClear(int id)
	{
		// Linear search over the cleared ids.
		return m_listClearId.Contains(id);
	}

	/// <summary>
	/// Progress toward the target, never past it (e.g. 40 strikes toward 10 reads 10).
	/// </summary>
	public int GetCurrentProgress(int id)
	{
		AchievementInfo info = AchievementInfoManager.Instance.GetAchievementInfo(id);
		// Min runs on long, so a counter beyond int range still reads as the target.
		return (int)Math.Min(GetProgress(info.condition), info.targetCount);
	}

	public AchievementInfo[] GetLatestCompleteInfo()
	{
		return GetLatestInfo(m_listClearId);
	}

	public AchievementInfo[] GetOpponentLatestCompleteInfo()
	{
		return GetLatestInfo(m_listOpponentClearId);
	}

	public int ClearCount			{ get { return m_listClearId.Count; } }
	public int OpponentClearCount	{ get { return m_listOpponentClearId.Count; } }

	// ---------------------------------------------------------------------------------------------
	private long GetProgress(AchievementInfo.Condition condition)
	{
		long progress;
		// A condition never set reads as 0.
		return m_dictProgress.TryGetValue(condition, out progress) ? progress : 0;
	}

	private void AddProgress(AchievementInfo.Condition condition, long amount)
	{
		// For example, with FalledPin stored at 37, a throw of 9 saves 46 and then checks targets
		// against 46.
		long progress = GetProgress(condition) + amount;
		// PlayerPrefs stores an int, so the long sum is cast before saving.
		PlayerPrefs.SetInt(CounterKey(condition), (int)progress);
		SetProgress(condition, progress);
	}

	private void SetProgress(AchievementInfo.Condition condition, long progress)
	{
		// Stored even when no row clears.
		m_dictProgress[condition] = progress;

		// Iterates an array copy in Sort order, so Complete can add to m_listClearId mid-scan.
		// Rows met at the same moment clear, and queue their banners, in that order.
		foreach (AchievementInfo info in AchievementInfoManager.Instance.GetAchievement())
		{
			// For PlayAtStage and Notify, IsMet needs an exact match with the target.
			if (info.condition == condition && !IsClear(info.id) && info.IsMet(progress))
			{
				Complete(info);
			}
		}
	}

	/// <summary>
	/// The reward is credited here; the server credits its own copy on CompleteAchievementReq.
	/// </summary>
	private void Complete(AchievementInfo info)
	{
		// Added first, so a later report of the same condition finds the id cleared and skips it.
		m_listClearId.Add(info.id);

		AccountManager account = AccountManager.Instance;
		// Any reward type not listed, including Invalid, credits nothing, but the server is still
		// told and the banner still queues.
		switch (info.rewardType)
		{
		case CommonDefine.RewardCostType.Chip:			account.SetChip(account.Chip + info.rewardAmount);		break;
		case CommonDefine.RewardCostType.Gold:			account.SetCash(account.Cash + info.rewardAmount);		break;
		case CommonDefine.RewardCostType.Ticket:		account.SetTicket(account.Ticket + info.rewardAmount);	break;
		case CommonDefine.RewardCostType.ConsumeItem:	account.AddInGameItemCount((CommonDefine.InGameItem)info.rewardItemId, info.rewardAmount);	break;
		case CommonDefine.RewardCostType.Ball:			EquipmentManager.Instance.AddBall(info.rewardItemId);	break;
		}

		BKNetwork.Instance.CompleteAchievementReq(info.id);
		// AchievementUI queues a banner, plus a reward popup when the row has a reward type.
		AchievementUI.Instance.AddCompleteAchievement(info);
	}

	/// <summary>
	/// Newest first, at most ShardConfig's Opponent_Profile_Achievement_Count; ids the table does
	/// not hold are skipped.
	/// </summary>
	private AchievementInfo[] GetLatestInfo(List<int> listClearId)
	{
		List<AchievementInfo> list = new List<AchievementInfo>();
		// Walks from the newest entry and stops at the profile limit. Skipped ids do not count
		// toward the limit. For example, with 8 clears and a limit of 3, it returns the 8th, 7th
		// and 6th.
		for (int i = listClearId.Count - 1; i >= 0 && list.Count < ShardConfigInfo.Instance.ProfileAchievementCount; --i)
		{
			AchievementInfo info = AchievementInfoManager.Instance.GetAchievementInfo(listClearId[i]);
			if (info != null)
			{
				list.Add(info);
			}
		}

		return list.ToArray();
	}

	private string CounterKey(AchievementInfo.Condition condition)
	{
		// Uses the current UID, so after an account change the counters read and write that
		// account's keys.
		return string.Format(playerprefs_counter, AccountManager.Instance.UID, (int)condition);
	}
}
