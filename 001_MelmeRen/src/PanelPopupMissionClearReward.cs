/*
 * Shows the amount of the reward just earned. Play activates the icon for the reward type and
 * writes the "NumberX" text into that type's label. ConsumeItem uses the size-up objects. Any
 * other type hides all four icons and sets no label.
 */
using UnityEngine;

public class PanelPopupMissionClearReward : MonoBehaviourObject
{
	public GameObject goCash;
	public GameObject goChip;
	public GameObject goSizeup;
	public GameObject goTicket;
	
	public UILabel labelCash;
	public UILabel labelChip;
	public UILabel labelSizeup;
	public UILabel labelTicket;
	
	public void Play(MissionRewardInfo info)
    {
        goCash.SetActive(info.rewardType == CommonDefine.RewardCostType.Gold);
        goChip.SetActive(info.rewardType == CommonDefine.RewardCostType.Chip);
        goSizeup.SetActive(info.rewardType == CommonDefine.RewardCostType.ConsumeItem);
        goTicket.SetActive(info.rewardType == CommonDefine.RewardCostType.Ticket);

		// Formatted once and written only to the matching label. The other labels keep their old
		// text, but their objects are hidden.
		string amount = Localization.instance.Get("NumberX", info.amount);
        switch (info.rewardType)
        {
            case CommonDefine.RewardCostType.Gold:
				labelCash.text = amount;
                break;
            case CommonDefine.RewardCostType.Chip:
				labelChip.text = amount;
                break;
            case CommonDefine.RewardCostType.ConsumeItem:
				labelSizeup.text = amount;
                break;
            case CommonDefine.RewardCostType.Ticket:
				labelTicket.text = amount;
                break;
        }
    }
}
