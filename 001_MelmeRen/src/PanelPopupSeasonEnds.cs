using UnityEngine;
using MelmeRen;

/// <summary>
/// Popup shown when a multi league season ends: the final ranking, the ranking reward if one was
/// won, and the tier reward. SetData must be called before the popup opens.
/// </summary>
public class PanelPopupSeasonEnds : UIPopupPanel
{
    public UILabel labelRanking;

    public GameObject goRankingReward;
    public GameObject spriteRankingChip;
    public GameObject spriteRankingCash;
    public GameObject spriteRankingTicket;
    public GameObject spriteRankingItem;
    public UILabel labelRankingAmount;

    public GameObject goTierReward;
    public GameObject spriteTierChip;
    public GameObject spriteTierCash;
    public GameObject spriteTierTicket;
    public GameObject spriteTierItem;
    public UILabel labelTierAmount;

    public GameObject btnOk;

    private CRankingUserHistory m_info;

    void Awake()
    {
        UIEventListener.Get(btnOk).onClick = OnClickFunction;
    }

    protected override void OnIn(bool isFirstCall)
    {
        // Without history there is nothing to show.
        if (m_info == null)
        {
            Out();
            return;
        }

        labelRanking.text = (m_info.Ranking == 0) ? "-" : CommonDefine.NumberToRankString(m_info.Ranking);

        UpdateReward(m_info.RankingReward, goRankingReward, spriteRankingChip, spriteRankingCash, spriteRankingTicket, spriteRankingItem, labelRankingAmount);
        UpdateReward(m_info.TierReward, goTierReward, spriteTierChip, spriteTierCash, spriteTierTicket, spriteTierItem, labelTierAmount);
    }

    public void SetData(CRankingUserHistory info)
    {
        m_info = info;
    }

    private void OnClickFunction(GameObject go)
    {
        if (go == btnOk)
            Out();
    }

    /// <summary>
    /// A reward of type None hides its whole group; otherwise only the sprite of its type shows.
    /// </summary>
    private void UpdateReward(CReward reward, GameObject goReward, GameObject spriteChip, GameObject spriteCash, GameObject spriteTicket, GameObject spriteItem, UILabel labelAmount)
    {
        goReward.SetActive(reward.Type != MelmeRen.RewardType.None);

        spriteChip.SetActive(reward.Type == MelmeRen.RewardType.Chip);
        spriteCash.SetActive(reward.Type == MelmeRen.RewardType.Cash);
        spriteTicket.SetActive(reward.Type == MelmeRen.RewardType.Ticket);
        spriteItem.SetActive(reward.Type == MelmeRen.RewardType.Item);
        labelAmount.text = Localization.instance.Get("NumberX", reward.Value);
    }
}
