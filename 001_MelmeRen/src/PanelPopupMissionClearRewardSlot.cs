/*
 * Draws one reward marker on the mission progress line. It shows the icon for the reward type,
 * with ConsumeItem using goSizeup, and shows the clear ring only when the caller reports this step
 * as the current one.
 */
using UnityEngine;

public class PanelPopupMissionClearRewardSlot : MonoBehaviourObject
{
	public GameObject goCash;
	public GameObject goChip;
	public GameObject goSizeup;
	public GameObject goTicket;
	public GameObject goClearRing;
	
	public void Play(MissionRewardInfo info, bool isCurrentClear)
    {
        goCash.SetActive(info.rewardType == CommonDefine.RewardCostType.Gold);
        goChip.SetActive(info.rewardType == CommonDefine.RewardCostType.Chip);
        goSizeup.SetActive(info.rewardType == CommonDefine.RewardCostType.ConsumeItem);
        goTicket.SetActive(info.rewardType == CommonDefine.RewardCostType.Ticket);
		
		goClearRing.SetActive(isCurrentClear);
    }
}
