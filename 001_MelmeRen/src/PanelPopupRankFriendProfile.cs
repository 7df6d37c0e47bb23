/*
 * Shows a ranked player's profile from the data stored by SetData. OnIn reads that data each time
 * the panel opens and fills the level, exp gauge, nick, tier, rank and total winning. It also
 * swaps in the Facebook picture when the asynchronous load succeeds. The OK button closes the
 * panel.
 */
using UnityEngine;

/// <summary>
/// Profile of a player picked in the total winning ranking list. SetData must be called before the
/// panel opens.
/// </summary>
public class PanelPopupRankFriendProfile : UIPopupPanel
{
    public UITexture texFlag;
    public UITexture texProfile;

    public UILabel labelLevel;
    public UISprite spriteExp;

    public UILabel labelGameId;

    public UISprite spriteTier;
    public UILabel labelRankNumber;
    public UILabel labelTotalWinning;

    public GameObject btnOk;

    private MelmeRen.CRankingUserData m_data;

    void Awake()
    {
        UIEventListener.Get(btnOk).onClick = OnClickFunction;
    }

    protected override void OnIn(bool isFirstCall)
    {
        // Sets the default picture first. It stays when the player has no Facebook id or when the
        // picture load fails.
        texProfile.mainTexture = AccountInfoManager.Instance.DefaultProfileTexture;
        if (!string.IsNullOrEmpty(m_data.FacebookUID))
        {
            FacebookManager.Instance.GetUserProfileTexture(m_data.FacebookUID, OnUserProfileTextureDelegate);
        }
        texFlag.mainTexture = AccountInfoManager.LoadFlagTexture(m_data.CountryCode);

        labelLevel.text = m_data.Level.ToString();
        // Fills the gauge with the exp as a fraction of the level's maximum, clamped to 0..1. For
        // example, Exp 50 with a maximum of 200 gives 0.25, and exp over the maximum fills the
        // gauge fully.
        spriteExp.fillAmount = Mathf.Clamp01((float)m_data.Exp / (float)AccountInfoManager.Instance.GetLevelMaxExp(m_data.Level));

        labelGameId.text = Localization.instance.Get("PopupFriendProfile_GameID", m_data.Nick);

        // Tier 0 has no icon; rank 0 means not ranked.
        spriteTier.spriteName = RankManager.Instance.GetTierSpriteName(m_data.Tier);
        spriteTier.gameObject.SetActive(m_data.Tier != RankManager.UnrankedTier);
        labelRankNumber.text = (m_data.Ranking == 0) ? "-" : CommonDefine.NumberToRankString(m_data.Ranking);
        labelTotalWinning.text = CommonDefine.NumberToString(m_data.Score, true);
    }

    public void SetData(MelmeRen.CRankingUserData data)
    {
        m_data = data;
    }

    void OnClickFunction(GameObject go)
    {
        if (go == btnOk)
        {
            Out();
        }
    }

    void OnUserProfileTextureDelegate(bool success, Texture2D texture)
    {
        // Runs when the load ends. The null check skips the texture if the panel's texture
        // component is gone by then.
        if (success && texProfile != null)
        {
            texProfile.mainTexture = texture;
        }
    }
}
