using UnityEngine;
using MelmeRen;

/// <summary>
/// Multi league tier change after a game: the previous tier, the tier now, and whether it went up
/// or down. Opened by PhaseGameResult only when both infos exist and the tiers differ.
/// </summary>
public class PanelPopupRankChange : UIPopupPanel
{
    public UISprite spritePrevTier;
    public UISprite spriteTier;
    public UILabel labelTier;
    public GameObject goUp;
    public GameObject goDown;

    public GameObject btnOK;

    //#################################################################################################################################################

    void Awake()
    {
        UIEventListener.Get(btnOK).onClick = OnClickFunction;
    }

    protected override void OnIn(bool isFirstCall)
    {
        CRankingInfo prevInfo = RankManager.Instance.MyPrevInfo(RankingType.Multi);
        CRankingInfo curInfo = RankManager.Instance.MyInfo(RankingType.Multi);

        SetTierSprite(spritePrevTier, prevInfo.Tier);
        SetTierSprite(spriteTier, curInfo.Tier);
        labelTier.text = RankManager.Instance.GetRankingTierInfo(curInfo.Tier).name;

        // Tier 1 is the top and 0 is unranked, so a smaller tier number other than 0, or any tier
        // after being unranked, is a promotion.
        bool isUp = (curInfo.Tier != RankManager.UnrankedTier) && (prevInfo.Tier == RankManager.UnrankedTier || curInfo.Tier < prevInfo.Tier);
        goUp.SetActive(isUp);
        goDown.SetActive(!isUp);
    }

    //#################################################################################################################################################

    void OnClickFunction(GameObject go)
    {
        if (go == btnOK)
        {
            Out();
        }
    }

    void SetTierSprite(UISprite sprite, int tier)
    {
        sprite.spriteName = RankManager.Instance.GetTierSpriteName(tier);
        sprite.gameObject.SetActive(tier != RankManager.UnrankedTier);
    }
}
