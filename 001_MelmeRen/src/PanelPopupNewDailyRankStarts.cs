/*
 * Shows up to four top single-ranking rewards when the popup opens, each in its own slot of the
 * parallel sprite and label arrays. The OK button closes the popup.
 */
using UnityEngine;
using MelmeRen;

public class PanelPopupNewDailyRankStarts : UIPopupPanel
{
    public GameObject[] spriteRewardCash;
    public GameObject[] spriteRewardChip;
    public GameObject[] spriteRewardTicket;
    public GameObject[] spriteRewardItem;
    public UILabel[] labelAmount;
    public GameObject btnOk;

    void Awake()
    {
        UIEventListener.Get(btnOk).onClick = OnClickFunction;
    }

    protected override void OnIn(bool isFirstCall)
    {
        RankingRewardInfo[] infos = RankManager.Instance.TopRewardInfos(RankingType.Single);

        // Capped at four entries, and each array needs that many slots; slots beyond the returned
        // count keep whatever they showed before.
        for (int i = 0; i < infos.Length && i < 4; ++i)
            UpdateRankReward(infos[i], i);
    }

    private void OnClickFunction(GameObject go)
    {
        if (go == btnOk)
            Out();
    }

    private void UpdateRankReward(RankingRewardInfo info, int idx)
    {
        // Only the sprite matching the reward type is shown, and a type outside these four hides
        // all of them; the amount uses the NumberX text.
        spriteRewardCash[idx].SetActive(info.rewardType == MelmeRen.RewardType.Cash);
        spriteRewardChip[idx].SetActive(info.rewardType == MelmeRen.RewardType.Chip);
        spriteRewardTicket[idx].SetActive(info.rewardType == MelmeRen.RewardType.Ticket);
        spriteRewardItem[idx].SetActive(info.rewardType == MelmeRen.RewardType.Item);

        labelAmount[idx].text = Localization.instance.Get("NumberX", info.rewardValue);
    }
}
