using UnityEngine;
using MelmeRen;

/// <summary>
/// Shows the top total winning rewards and the time left when a new multi league season begins.
/// </summary>
public class PanelPopupSeasonStarts : UIPopupPanel
{
    public GameObject[] spriteRewardCash;
    public GameObject[] spriteRewardChip;
    public GameObject[] spriteRewardTicket;
    public GameObject[] spriteRewardItem;
    public UILabel[] labelAmount;
    public UILabel labelSeasonEndRemainTime;
    public GameObject btnOk;

    void Awake()
    {
        UIEventListener.Get(btnOk).onClick = OnClickFunction;
    }

    protected override void OnIn(bool isFirstCall)
    {
        RankingRewardInfo[] infos = RankManager.Instance.TopRewardInfos(RankingType.Multi);

        // One row of the arrays per top rank reward, as many as the scene holds.
        for (int i = 0; i < infos.Length && i < labelAmount.Length; ++i)
            UpdateRankReward(infos[i], i);

        labelSeasonEndRemainTime.text = UIUtility.SeasonEndsRemainTime(RankManager.Instance.CurrentSeasonEndTime(RankingType.Multi) - System.DateTime.Now);
    }

    private void OnClickFunction(GameObject go)
    {
        if (go == btnOk)
            Out();
    }

    private void UpdateRankReward(RankingRewardInfo info, int idx)
    {
        spriteRewardCash[idx].SetActive(info.rewardType == MelmeRen.RewardType.Cash);
        spriteRewardChip[idx].SetActive(info.rewardType == MelmeRen.RewardType.Chip);
        spriteRewardTicket[idx].SetActive(info.rewardType == MelmeRen.RewardType.Ticket);
        spriteRewardItem[idx].SetActive(info.rewardType == MelmeRen.RewardType.Item);

        labelAmount[idx].text = Localization.instance.Get("NumberX", info.rewardValue);
    }
}
