/*
 * Fills the tab's labels and reward icons when Play is called, reading the daily ranking data from
 * RankManager each time, so the tab shows the values current at that call.
 */
using UnityEngine;
using System;
using MelmeRen;

/// <summary>
/// Single (daily) tab of PanelPopupLeagueRank: the time left in today's ranking, the player's rank
/// and best score on each ranking stage, and the reward for each play.
/// </summary>
public class PanelPopupLeagueRankSingle : MonoBehaviour
{
    public UILabel labelEndRemainTime;
    public UILabel labelRanking;
    public UILabel labelScoreStage1;
    public UILabel labelScoreStage2;

    public GameObject goPlayReward;
    public GameObject spritePlayChip;
    public GameObject spritePlayCash;
    public GameObject spritePlayTicket;
    public GameObject spritePlayItem;
    public UILabel labelPlayAmount;

    public void Play()
    {
        TimeSpan remainTime = RankManager.Instance.CurrentSeasonEndTime(RankingType.Single) - DateTime.Now;
        // Under an hour shows minutes, else hours; Hours is only the hour part, so 5h40m left
        // shows 5 and 40m left shows 40 minutes.
        if (remainTime.TotalHours < 1)
        {
            labelEndRemainTime.text = Localization.instance.Get("PopupLeagueRank_Single_DailyEndsRemainTime_Min", remainTime.Minutes);
        }
        else
        {
            labelEndRemainTime.text = Localization.instance.Get("PopupLeagueRank_Single_DailyEndsRemainTime_Hour", remainTime.Hours);
        }

        CRankingInfo myInfo = RankManager.Instance.MyInfo(RankingType.Single);
        // A Ranking of 0 also counts as not placed and shows a dash; the two stage scores are
        // shown either way.
        bool isRanked = !RankManager.Instance.Unranked(RankingType.Single) && myInfo.Ranking != 0;
        labelRanking.text = isRanked ? CommonDefine.NumberToRankString(myInfo.Ranking) : "-";
        labelScoreStage1.text = Localization.instance.Get("Number", RankManager.Instance.GetSingleStageScore(myInfo, RankingStageType.Stage1));
        labelScoreStage2.text = Localization.instance.Get("Number", RankManager.Instance.GetSingleStageScore(myInfo, RankingStageType.Stage2));

        RankingRewardInfo playReward = RankManager.Instance.SingleRankPlayRewardInfo();
        // No play reward hides the whole reward group; otherwise only the icon matching the reward
        // type is shown, and a type outside these four shows none.
        goPlayReward.SetActive(playReward != null);
        if (playReward != null)
        {
            spritePlayChip.SetActive(playReward.rewardType == MelmeRen.RewardType.Chip);
            spritePlayCash.SetActive(playReward.rewardType == MelmeRen.RewardType.Cash);
            spritePlayTicket.SetActive(playReward.rewardType == MelmeRen.RewardType.Ticket);
            spritePlayItem.SetActive(playReward.rewardType == MelmeRen.RewardType.Item);
            labelPlayAmount.text = Localization.instance.Get("NumberX", playReward.rewardValue);
        }
    }
}
