/*
 * Shows Facebook friends who are not yet in the app, each row with its own invite button, beside
 * the invite reward tiers. When the shard allows rewards, OnIn records the invite count and
 * whether each of the six tiers can be claimed, then builds the counters and reward slots. It then
 * builds up to 50 friend slots from the uninvited list in the manager's order. OnUpdate polls the
 * same values and rebuilds the labels or reward slots when one changes. A slot whose invite
 * succeeds calls DeleteInviteFriendSlot with the friend's id, which is also that slot's object
 * name.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelPopupInviteFriendsList : UIPopupPanel
{
	//============================================================
	//instance
	//============================================================

	private const int MaxInviteFriendSlotCount = 50;
	/// <summary>
	/// Length of both reward arrays; it must match the six tiers listed in m_arrInviteReward.
	/// </summary>
	private const int InviteRewardCount = 6;
	
	public GameObject goInviteCountLabel;
	public GameObject goInviteCountLabelNoReward;

	public UILabel lblInviteCount;
	public UILabel lblInviteFacebookCount;
	
	public GameObject inviteFriendOriginalSlot;
	public UIGrid inviteFriendUiGrid;
	
	public GameObject rewardOriginalSlot;
	public UIGrid rewardUiGrid;
	
	
	private int m_invitedCount;
	
	private List<GameObject> m_listInviteFriendSlots = new List<GameObject>();
	private List<GameObject> m_listRewardSlots = new List<GameObject>();
	
	
	
	/// <summary>
	/// Last seen claimable state for each tier, indexed like m_arrInviteReward; OnUpdate compares
	/// against it to detect changes.
	/// </summary>
	private bool[] m_arrRewardPossible = new bool[InviteRewardCount];
	private CommonDefine.RewardType[] m_arrInviteReward = new CommonDefine.RewardType[InviteRewardCount]{	CommonDefine.RewardType.InviteFriends_3,
																										CommonDefine.RewardType.InviteFriends_5,
																										CommonDefine.RewardType.InviteFriends_10,
																										CommonDefine.RewardType.InviteFriends_20,
																										CommonDefine.RewardType.InviteFriends_30,
																										CommonDefine.RewardType.InviteFriends_40,
																										};
	
	
	
	
	//============================================================
	//UIPopupPanel class function
	//============================================================

	protected override void OnIn (bool isFirstCall)
	{
		if(isFirstCall){
			inviteFriendOriginalSlot.SetActive(false);
			rewardOriginalSlot.SetActive(false);
		}

		bool canRecvReward = ShardConfigInfo.Instance.CanRecvReward;
		goInviteCountLabel.SetActive(canRecvReward);
		goInviteCountLabelNoReward.SetActive(!canRecvReward);

		if (canRecvReward) {
			// Recording these before the first draw means OnUpdate rebuilds only on a real change,
			// not on its first tick.
			m_invitedCount = AccountManager.Instance.InviteFriendCount;
			for(int i=0; i<InviteRewardCount; ++i){
				AccountRewardInfo reward = AccountRewardManager.Instance.GetRewardInfo(m_arrInviteReward[i]);
				m_arrRewardPossible[i] = AccountRewardManager.Instance.IsRewardPossible(reward.rewardType);
			}
			
			UpdateInviteFriendCount ();
			UpdateReward ();
		}
		
		// All friend slots are built in a single pass on this frame.
		UpdateInviteFriendList();
	}
	
	
	protected override void OnUpdate()
	{
		// Without rewards the counters and reward slots were never built, so there is nothing to
		// refresh.
		if (!ShardConfigInfo.Instance.CanRecvReward) {
			return;
		}

		if (m_invitedCount != AccountManager.Instance.InviteFriendCount) {
			m_invitedCount = AccountManager.Instance.InviteFriendCount;
			UpdateInviteFriendCount();
		}
		
		for (int i = 0; i < InviteRewardCount; ++i) {
			AccountRewardInfo reward = AccountRewardManager.Instance.GetRewardInfo(m_arrInviteReward[i]);
			// One change rebuilds all six slots, so the loop stops at the first difference and a
			// later update catches the rest; for example, if tiers 0 and 2 both change, one update
			// stores tier 0 and rebuilds, and the next stores tier 2 and rebuilds again.
			if(AccountRewardManager.Instance.IsRewardPossible(reward.rewardType) != m_arrRewardPossible[i]){
				m_arrRewardPossible[i] = AccountRewardManager.Instance.IsRewardPossible(reward.rewardType);
				UpdateReward();
				break;
			}
		}
	}
	
	
	
	
	//============================================================
	//iUI-Event function
	//============================================================
	
	public void DeleteInviteFriendSlot(string slotName)
	{
		GameObject deleteSlot = null;
		foreach(GameObject slot in m_listInviteFriendSlots){
			if(slot.name == slotName){
				deleteSlot = slot;
				break;
			}
		}
		
		if(deleteSlot != null){
			m_listInviteFriendSlots.Remove(deleteSlot);
			// Destroyed at once so the Reposition that follows lays out the grid without it.
			DestroyImmediate (deleteSlot);
			inviteFriendUiGrid.Reposition();
		}
	}
	
	
	
	
	
	//============================================================
	//instance function
	//============================================================
	
	private void UpdateInviteFriendCount()
	{
		lblInviteCount.text = Localization.instance.Get("PlayWithFriends_InvitedCount", Localization.instance.Get("Number", m_invitedCount));
		lblInviteFacebookCount.text = Localization.instance.Get("PlayWithFriends_InvitedFacebookCount", FacebookManager.Instance.AppFriendList.Count);
	}
	
	
	
	private void UpdateInviteFriendList()
	{
		ClearInviteFriendSlot();
		
		List<FacebookFriend> listNoAppFriend = new List<FacebookFriend>(FacebookManager.Instance.NoAppFriendList);
		List<string> listInvitedFriend = new List<string>(AccountManager.Instance.InvitedFriendList);
		
		// Removing at i and stepping back keeps the next entry from being skipped; both lists are
		// local copies, so the managers' own lists are left untouched.
		for (int i = 0; i < listNoAppFriend.Count; ++i) {
			for(int j=0; j<listInvitedFriend.Count; ++j){
				// For example no-app [A, B, C] with invited [B, D] leaves [A, C].
				if(listNoAppFriend[i].facebookId == listInvitedFriend[j]){
					listNoAppFriend.RemoveAt(i);
					listInvitedFriend.RemoveAt(j);
					--i;
					break;
				}
			}
		}
		
		// Takes the first 50 remaining friends in the order the manager's list gives.
		for (int i = 0; i < listNoAppFriend.Count && i < MaxInviteFriendSlotCount; ++i) {
			MakeInviteFriendSlot(listNoAppFriend[i]);
		}

		// With sorting on, the grid orders the slots by object name, which is each friend's
		// Facebook id, rather than by creation order.
		inviteFriendUiGrid.sorted = true;
		inviteFriendUiGrid.Reposition();
	}
	
	
	
	/// <summary>
	/// Each call destroys and recreates all six reward slots from AccountRewardManager; the 30 and
	/// 40 tiers pass true as isAppFriendReward.
	/// </summary>
	private void UpdateReward()
	{
		ClearRewardSlot();
		
		MakeRewardSlot(AccountRewardManager.Instance.GetRewardInfo(CommonDefine.RewardType.InviteFriends_3), false);
		MakeRewardSlot(AccountRewardManager.Instance.GetRewardInfo(CommonDefine.RewardType.InviteFriends_5), false);
		MakeRewardSlot(AccountRewardManager.Instance.GetRewardInfo(CommonDefine.RewardType.InviteFriends_10), false);
		MakeRewardSlot(AccountRewardManager.Instance.GetRewardInfo(CommonDefine.RewardType.InviteFriends_20), false);
		MakeRewardSlot(AccountRewardManager.Instance.GetRewardInfo(CommonDefine.RewardType.InviteFriends_30), true);
		MakeRewardSlot(AccountRewardManager.Instance.GetRewardInfo(CommonDefine.RewardType.InviteFriends_40), true);
		
		rewardUiGrid.sorted = true;
		rewardUiGrid.Reposition();
	}
	
	
	
	private void ClearInviteFriendSlot()
	{
		foreach(GameObject slot in m_listInviteFriendSlots){
			DestroyImmediate(slot);
		}
		m_listInviteFriendSlots.Clear();
	}
	
	
	
	private void ClearRewardSlot()
	{
		foreach(GameObject slot in m_listRewardSlots){
			DestroyImmediate(slot);
		}
		m_listRewardSlots.Clear();
	}
	
	
	
	private void MakeInviteFriendSlot(FacebookFriend info)
	{
		// The clone is activated because the template is hidden, parented under the grid, then
		// given the friend and this panel for removal after an invite.
		GameObject slot = Instantiate (inviteFriendOriginalSlot) as GameObject;
		slot.SetActive(true);
		PanelPopupInviteFriendsListInviteSlot slotScr = slot.GetComponent<PanelPopupInviteFriendsListInviteSlot>();
		Utility.SetParentSaveChildLocalTranform(inviteFriendUiGrid.transform, slot.transform);
		slotScr.Play(info, this);
		m_listInviteFriendSlots.Add(slot);
	}
	
	
	
	private void MakeRewardSlot(AccountRewardInfo info, bool isAppFriendReward)
	{
		GameObject slot = Instantiate (rewardOriginalSlot) as GameObject;
		slot.SetActive(true);
		PanelPlayWithFriendsInviteFriendsRewardSlot slotScr = slot.GetComponent<PanelPlayWithFriendsInviteFriendsRewardSlot>();
		Utility.SetParentSaveChildLocalTranform(rewardUiGrid.transform, slot.transform);
		slotScr.Play(info, isAppFriendReward);
		m_listRewardSlots.Add(slot);
	}
}
