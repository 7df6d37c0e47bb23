/*
 * Shows the top single-play ranking rewards, one slot each, with the icon matching the reward type
 * and the amount.
 */
using UnityEngine;

public class PanelGameTopSingleReward : MonoBehaviour
{
	public GameObject[] spriteChip;
	public GameObject[] spriteCash;
	public GameObject[] spriteTicket;
	public GameObject[] spriteItem;
	public UILabel[] labelAmount;

	public void Play()
	{
		RankingRewardInfo[] rewardInfo = RankManager.Instance.TopRewardInfos(MelmeRen.RankingType.Single);

		// At most three rewards are shown; slots past rewardInfo.Length are not touched, and each
		// array needs at least three entries.
		for(int i=0; i<rewardInfo.Length && i<3; ++i)
		{
			UpdateReward(rewardInfo[i], i);
		}
	}

	void UpdateReward(RankingRewardInfo info, int idx)
	{
		spriteChip[idx].SetActive(info.rewardType == MelmeRen.RewardType.Chip);
		spriteCash[idx].SetActive(info.rewardType == MelmeRen.RewardType.Cash);
		spriteTicket[idx].SetActive(info.rewardType == MelmeRen.RewardType.Ticket);
		spriteItem[idx].SetActive(info.rewardType == MelmeRen.RewardType.Item);
		
		labelAmount[idx].text = Localization.instance.Get("Number", info.rewardValue);
	}
}
