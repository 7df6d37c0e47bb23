/*
 * Fills one invite-friends reward slot from an AccountRewardInfo. It shows either a "will get"
 * state with the friend target or a "complete" marker, plus one reward group chosen by cost type.
 * Play can be called again to refresh the slot, because it resets every group before enabling one.
 */
using UnityEngine;

public class PanelPlayWithFriendsInviteFriendsRewardSlot : MonoBehaviour
{
    public GameObject goWillGet;
    public GameObject goWillGet_FB;
    public GameObject goComplete;
    public UILabel lblTargetFriendCount;
    public UILabel lblTargetFriendCount_FB;
    
    public GameObject goBall;
    public UITexture texBall;
    public UILabel lblBallRewardCost;
    
    public GameObject goCash;
    public UILabel lblCashRewardCost;

    public GameObject goChip;
    public UILabel lblChipRewardCost;

    public GameObject goTicket;
    public UILabel lblTicketRewardCost;

	/// <summary>
	/// Remembers which "will get" variant was last shown; it is only updated while the reward is
	/// still possible.
	/// </summary>
	bool m_isAppFriendReward;

    public void Play(AccountRewardInfo info, bool isAppFriendReward)
    {
		int inviteFriendCount = AccountRewardManager.Instance.GetInviteFriendCount(info.rewardType);
		// While the reward can still be earned, one "will get" object shows (the _FB one for
		// app-friend rewards) and both count labels get the target. Otherwise only the complete
		// marker shows and the labels keep their old text.
		if(AccountRewardManager.Instance.IsRewardPossible(info.rewardType))
		{
			m_isAppFriendReward = isAppFriendReward;
			goWillGet.SetActive(m_isAppFriendReward == false);
			goWillGet_FB.SetActive(m_isAppFriendReward == true);
			goComplete.SetActive(false);
			lblTargetFriendCount.text = inviteFriendCount.ToString();
			lblTargetFriendCount_FB.text = inviteFriendCount.ToString();
		}
		else
		{
			goWillGet.SetActive(false);
			goWillGet_FB.SetActive(false);
			goComplete.SetActive(true);
		}
		

        // All four groups are hidden first so a reused slot keeps no group from an earlier call; a
        // cost type outside these cases leaves no reward group shown.
        goBall.SetActive(false);
        goCash.SetActive(false);
        goChip.SetActive(false);
        goTicket.SetActive(false);

        switch(info.rewardCostType)
        {
            case CommonDefine.RewardCostType.Ball:
                {
                    goBall.SetActive(true);

                    // An unknown item id gives a null BallInfo, so the ball texture stays as it
                    // was while the cost label is still set.
                    BallInfo ballInfo = EquipmentInfoManager.Instance.GetBallInfo(info.rewardItemId);
                    if(ballInfo != null)
                    {
                        texBall.mainTexture = DownloadAssetManager.Instance.GetAsset<Texture>("Ball", AssetBundleDefine.BallIconAssetBundleName(ballInfo.assetId));
                    }

                    lblBallRewardCost.text = Localization.instance.Get("Number", info.rewardCost);


                }
                break;
            
            case CommonDefine.RewardCostType.Gold:
                {
                    goCash.SetActive(true);
                    lblCashRewardCost.text = Localization.instance.Get("Number", info.rewardCost);
                }
                break;
            
            case CommonDefine.RewardCostType.Chip:
                {
                    goChip.SetActive(true);
                    lblChipRewardCost.text = Localization.instance.Get("Number", info.rewardCost);
                }
                break;
            
            case CommonDefine.RewardCostType.Ticket:
                {
                    goTicket.SetActive(true);
                    lblTicketRewardCost.text = Localization.instance.Get("Number", info.rewardCost);
                }
                break;
        }
        
        // The object name is the negated count in three digits, so 5 becomes "-005" and 12 becomes
        // "-012"; as strings, "-005" sorts before "-012".
        name = string.Format("{0:000}", -inviteFriendCount);
    }
}
