using UnityEngine;

/// <summary>
/// Asks the player to rate the game, showing the reward for rating while it can still be received.
/// </summary>
public class PanelPopupRate : UIPopupPanel
{
    public GameObject goRewardBalloon;
    public GameObject spriteRewardCash;
    public GameObject spriteRewardChip;
    public GameObject spriteRewardTicket;
    public UILabel labelReward;

    public GameObject btnRate;
    public GameObject btnLater;

    void Awake()
    {
        UIEventListener.Get(btnRate).onClick = OnClickFunction;
        UIEventListener.Get(btnLater).onClick = OnClickFunction;
    }

    protected override void OnIn(bool isFirstCall)
    {
        AccountRewardInfo rewardInfo = AccountRewardManager.Instance.IsRewardPossible(CommonDefine.RewardType.Rate) ? AccountRewardManager.Instance.GetRewardInfo(CommonDefine.RewardType.Rate) : null;

        goRewardBalloon.SetActive(rewardInfo != null);
        if (rewardInfo != null)
        {
            spriteRewardCash.SetActive(rewardInfo.rewardCostType == CommonDefine.RewardCostType.Gold);
            spriteRewardChip.SetActive(rewardInfo.rewardCostType == CommonDefine.RewardCostType.Chip);
            spriteRewardTicket.SetActive(rewardInfo.rewardCostType == CommonDefine.RewardCostType.Ticket);
            labelReward.text = Localization.instance.Get("Number", rewardInfo.rewardCost);
        }
    }

    /// <summary>
    /// Rating opens the store page; the server pays the rate reward (NotifyPayReward) while it is
    /// still possible.
    /// </summary>
    void OnClickFunction(GameObject go)
    {
        if (go == btnRate)
        {
            Application.OpenURL("https://itunes.apple.com/app/id769737983?mt=8");

            if (AccountRewardManager.Instance.IsRewardPossible(CommonDefine.RewardType.Rate))
            {
                BKNetwork.Instance.NotifyRate();
            }

            Out();
        }
        else if (go == btnLater)
        {
            Out();
        }
    }
}
