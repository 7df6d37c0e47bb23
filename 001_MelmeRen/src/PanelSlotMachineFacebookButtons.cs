using UnityEngine;

/// <summary>
/// 페이스북 기능 버튼 관리
/// </summary>
public class PanelSlotMachineFacebookButtons : MonoBehaviour
{
	/// <summary>
	/// 버튼 친구 초대
	/// </summary>
	public GameObject btnInviteFriend;

	/// <summary>
	/// 버튼 라이크
	/// </summary>
	public GameObject btnLike;

	/// <summary>
	/// 친구 초대하기 (보상 있을 때)
	/// </summary>
	public GameObject goInviteFriend;

	/// <summary>
	/// 친구 초대하기 (보상 없을 때)
	/// </summary>
	public GameObject goInviteFriendNoReward;

	/// <summary>
	/// 라이크 잇 (보상 있을 때)
	/// </summary>
	public GameObject goLike;

	/// <summary>
	/// 라이크 잇 (보상 없을 때)
	/// </summary>
	public GameObject goLikeNoReward;

	/// <summary>
	/// 친구 초대 보상 텍스트
	/// </summary>
	public UILabel labelInviteInfoText;

	/// <summary>
	/// 친구 초대 보상 값
	/// </summary>
	public UILabel labelInviteTicket;
	

	/// <summary>
	/// 깨기
	/// </summary>
	private void Awake()
	{
		UIEventListener.Get(btnInviteFriend).onClick = this.OnClickFunction;
		UIEventListener.Get(btnLike).onClick = this.OnClickFunction;
	}

	/// <summary>
	/// 활성화 되었을 때
	/// </summary>
	private void OnEnable()
	{
		UpdateButton();
		// The subscription lives only while this panel is enabled and is removed in OnDisable, so
		// the buttons refresh whenever a reward is paid.
		BKNetwork.Instance.AddNotifyPayReward(NotifyPayReward);
	}

	/// <summary>
	/// 비활성화 되었을 때
	/// </summary>
	private void OnDisable()
	{
		BKNetwork.Instance.DeleteNotifyPayReward(NotifyPayReward);
	}

	/// <summary>
	/// 버튼 상태 초기화
	/// </summary>
	private void UpdateButton()
	{
		AccountRewardInfo likeInfo = AccountRewardManager.Instance.GetRewardInfo(CommonDefine.RewardType.FacebookLikeIt);
		// Only a ticket reward gives a count here; any other reward type shows 0. The invite
		// reward below overwrites this label when it exists.
		int likeCount = (likeInfo != null && likeInfo.rewardCostType == CommonDefine.RewardCostType.Ticket) ? likeInfo.rewardCost : 0;
		labelInviteTicket.text = likeCount.ToString();

		AccountRewardInfo rewardInfo = AccountRewardManager.Instance.GetInviteFriendRewardInfo(CommonDefine.RewardCostType.Ticket, AccountManager.Instance.InviteFriendCount);
		int rewardCount = 0;
		if (rewardInfo != null)
		{
			rewardCount = rewardInfo.rewardCost;
			labelInviteTicket.text = rewardCount.ToString();
			labelInviteInfoText.text = Localization.instance.Get("SlotMachine_InviteFriends_Info", AccountRewardManager.Instance.GetInviteFriendCount(rewardInfo.rewardType));
		}
		else
		{
			rewardCount = 0;
		}

		bool isLike = AccountRewardManager.Instance.IsRewardPossible(CommonDefine.RewardType.FacebookLikeIt);
		bool isInvite = (rewardCount > 0);
		btnLike.SetActive(isLike);
		// Like takes priority: the invite button only shows when the like reward is no longer
		// possible and there is a positive invite reward.
		btnInviteFriend.SetActive(!isLike && isInvite);

		// Each button has two visuals, and this flag picks the one with a reward or the one
		// without.
		bool canRecvReward = ShardConfigInfo.Instance.CanRecvReward;
		goLike.SetActive(isLike && canRecvReward);
		goLikeNoReward.SetActive(isLike && !canRecvReward);
		goInviteFriend.SetActive(!isLike && isInvite && canRecvReward);
		goInviteFriendNoReward.SetActive(!isLike && isInvite && !canRecvReward);
	}

	/// <summary>
	/// 보상 받기
	/// </summary>
	private void NotifyPayReward(CommonDefine.RewardType rewardType, CommonDefine.RewardCostType rewardCostType, int itemId, int count)
	{
		UpdateButton();
	}

	/// <summary>
	/// 클릭 함수
	/// </summary>
	private void OnClickFunction(GameObject go)
	{
		if (btnInviteFriend == go)
		{
			if (AccountManager.Instance.IsFacebookLogin)
			{
				FacebookManager.Instance.InviteFriend(Localization.instance.Get("FacebookInvite_Message1")/*title*/, null);
			}
			else
			{
				// Without a Facebook login, either button only starts a login; the user must press
				// again after logging in.
				FacebookManager.Instance.Login(null);
			}
		}
		else if (btnLike == go)
		{
			if (AccountManager.Instance.IsFacebookLogin)
			{
				FacebookManager.Instance.FacebookPageLike();
			}
			else
			{
				FacebookManager.Instance.Login(null);
			}
		}
	}
}
