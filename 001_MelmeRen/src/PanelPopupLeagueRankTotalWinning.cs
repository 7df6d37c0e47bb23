using UnityEngine;
using System;
using MelmeRen;

/// <summary>
/// Total winning (multi league) tab of PanelPopupLeagueRank: the player's ladder info and the
/// country or friend ranking list. The list tab open last is shown again on the next Play.
/// </summary>
public class PanelPopupLeagueRankTotalWinning : MonoBehaviour
{
    public UISprite spriteTier;
    public GameObject goNoRank;
    public UILabel labelRankNumber;
    public UILabel labelTotalWinning;
    public UILabel labelSeasonEndRemainTime;

    public GameObject btnTapLocal;
    public GameObject btnTapFriends;
    public UICheckbox checkLocal;
    public UICheckbox checkFriends;

    public PanelPopupLeagueRankTotalWinningLocalNFriends panelLocalNFriends;

    private RankingListType m_listType = RankingListType.Country;

    void Awake()
    {
        UIEventListener.Get(btnTapLocal).onClick = OnClickFunction;
        UIEventListener.Get(btnTapFriends).onClick = OnClickFunction;
    }

    public void Play()
    {
        UpdateLadderInfo();
        SelectTap(m_listType);
    }

    private void OnClickFunction(GameObject go)
    {
        if (go == btnTapLocal)
        {
            SelectTap(RankingListType.Country);
        }
        else if (go == btnTapFriends)
        {
            SelectTap(RankingListType.Friend);
        }
    }

    private void SelectTap(RankingListType listType)
    {
        m_listType = listType;
        checkLocal.isChecked = (listType == RankingListType.Country);
        checkFriends.isChecked = (listType == RankingListType.Friend);

        panelLocalNFriends.Play(listType);
    }

    private void UpdateLadderInfo()
    {
        CRankingInfo myInfo = RankManager.Instance.MyInfo(RankingType.Multi);

        // Not yet placed this season: no tier icon, no rank, no winnings.
        bool isRanked = !RankManager.Instance.Unranked(RankingType.Multi) && myInfo.Tier != RankManager.UnrankedTier;
        spriteTier.gameObject.SetActive(isRanked);
        goNoRank.SetActive(!isRanked);
        if (isRanked)
        {
            spriteTier.spriteName = RankManager.Instance.GetTierSpriteName(myInfo.Tier);
        }

        // Rank numbers are shown only for the top tier, as in PanelRank.
        labelRankNumber.gameObject.SetActive(RankManager.Instance.IsTopTier(RankingType.Multi));
        labelRankNumber.text = isRanked ? CommonDefine.NumberToRankString(myInfo.Ranking) : "-";
        labelTotalWinning.text = CommonDefine.NumberToString(isRanked ? myInfo.Score : 0, true);

        labelSeasonEndRemainTime.text = UIUtility.SeasonEndsRemainTime(RankManager.Instance.CurrentSeasonEndTime(RankingType.Multi) - DateTime.Now);
    }
}
