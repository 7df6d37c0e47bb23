/*
 * Sticker on the invite-friends button showing the next invite reward and how many more invites it
 * needs. Awake draws it once and Update redraws it whenever the account's invite count differs
 * from the count last drawn.
 */
using UnityEngine;

public class PanelMainMenuInviteFriendSticker : MonoBehaviour
{
	public GameObject cashObject;
	public UILabel labelCash;
	public GameObject chipObject;
	public UILabel labelChip;
	public GameObject ticketObject;
	public UILabel labelTicket;
	public GameObject stickerObject;
	public UILabel labelInviteFriendCount;

	int m_lastInviteCount = -1;

	void Awake()
	{
		UpdateSticker();
	}

	void Update()
	{
		if(m_lastInviteCount != AccountManager.Instance.InviteFriendCount)
		{
			UpdateSticker();
		}
	}

	void UpdateSticker()
	{
		m_lastInviteCount = AccountManager.Instance.InviteFriendCount;

		int nextReward = 0;
		AccountRewardInfo outRewardInfo;
		if(AccountRewardManager.Instance.GetNextInviteFriendReward(m_lastInviteCount, out outRewardInfo))
		{
			// nextReward is the invite count the reward requires, not its amount.
			nextReward = AccountRewardManager.Instance.GetInviteFriendCount(outRewardInfo.rewardType);

			switch(outRewardInfo.rewardCostType)
			{
			case CommonDefine.RewardCostType.Chip:
				Show();
				cashObject.SetActive(false);
				chipObject.SetActive(true);
				ticketObject.SetActive(false);
				labelChip.text = CommonDefine.NumberToString(outRewardInfo.rewardCost);
				break;

			case CommonDefine.RewardCostType.Gold:
				Show();
				cashObject.SetActive(true);
				chipObject.SetActive(false);
				ticketObject.SetActive(false);
				labelCash.text = CommonDefine.NumberToString(outRewardInfo.rewardCost);
				break;

			case CommonDefine.RewardCostType.Ticket:
				Show();
				cashObject.SetActive(false);
				chipObject.SetActive(false);
				ticketObject.SetActive(true);
				labelTicket.text = CommonDefine.NumberToString(outRewardInfo.rewardCost);
				break;

			// Cost types other than chip, gold or ticket hide the sticker and fall back to the
			// plain invite text.
			default:
				Hide();
				nextReward = 0;
				break;
			}
		}
		else
		{
			// No next reward hides the sticker and leaves nextReward at 0, which selects the plain
			// invite text below.
			Hide();
		}

		if(nextReward == 0)
		{
			labelInviteFriendCount.text = Localization.instance.Get("Mainmenu_InviteFriendButton");
		}
		else
		{
			// For example, a reward needing 5 invites with 3 made shows 2; Max keeps the number
			// from going negative.
			labelInviteFriendCount.text = Localization.instance.Get("Mainmenu_InviteFriendButton_Count", Mathf.Max(0, nextReward - AccountManager.Instance.InviteFriendCount));
		}
	}

	void Show()
	{
		stickerObject.SetActive(true);
	}

	void Hide()
	{
		stickerObject.SetActive(false);
	}
}
