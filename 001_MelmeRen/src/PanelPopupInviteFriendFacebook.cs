/*
 * Builds a popup where the player picks Facebook friends who are not yet in the app and invites
 * them all in one request. OnIn wires the buttons and shows the invite counters and reward slots
 * only when the shard config allows rewards. It then starts the UpdateFriendList coroutine, which
 * drops friends already invited, adds up to 50 slots one per frame in random order, and finally
 * ticks them all. Each slot calls CheckSelectAll after a click so the select-all box matches the
 * slots. The invite button collects the ticked ids and closes the panel once the request succeeds,
 * and OnOut stops the coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PanelPopupInviteFriendFacebook : UIPopupPanel
{
	//============================================================
	//instance
	//============================================================

	private const int MaxInviteFriendSlotCount = 50;

	/// <summary>
	/// Exactly one of these two label objects is active, chosen by ShardConfigInfo.CanRecvReward in
	/// OnIn.
	/// </summary>
	public GameObject goInviteCountLabel;
	public GameObject goInviteCountLabelNoReward;
	
	public UILabel lblInviteCount;
	public UILabel lblInviteFacebookCount;
	
	public GameObject rewardOriginalSlot;
	public UIGrid rewardUiGrid;
	
	public GameObject friendOriginalSlot;
	public UIGrid friendUiGrid;
	
	public GameObject btnSelectAll;
	public UICheckbox checkboxSelectAll;
	
	public GameObject btnInvite;
	
	
	/// <summary>
	/// Taken from AccountManager on each opening, and only when rewards are allowed;
	/// UpdateInviteFriendCount shows it.
	/// </summary>
	private int m_invitedCount;
	
	/// <summary>
	/// Friend slot clones made by this panel; the invite and select-all actions read and set
	/// selection through them, and ClearFriendSlot empties it before each rebuild.
	/// </summary>
	private List<GameObject> m_listFriendSlots = new List<GameObject>();
	private List<GameObject> m_listRewardSlots = new List<GameObject>();
	
	
	
	//============================================================
	//UIPopupPanel class function
	//============================================================

	protected override void OnIn (bool isFirstCall)
	{
		UIEventListener.Get(btnSelectAll).onClick = OnClickFunction;
		UIEventListener.Get(btnInvite).onClick = OnClickFunction;
		UIEventListener.Get(gameObject).onClick = go => Out();	// the scene's close: a touch on the panel
		
		// The template slots stay hidden so that only their clones appear in the grids; this is
		// needed only on the first opening.
		if(isFirstCall){
			rewardOriginalSlot.SetActive(false);
			friendOriginalSlot.SetActive(false);
		}

		bool canRecvReward = ShardConfigInfo.Instance.CanRecvReward;
		goInviteCountLabel.SetActive(canRecvReward);
		goInviteCountLabelNoReward.SetActive(!canRecvReward);

		if (canRecvReward) {
			m_invitedCount = AccountManager.Instance.InviteFriendCount;
			UpdateInviteFriendCount ();
			
			UpdateReward ();
		}
		
		// Slots are added over several frames, so the list fills in after the panel is already
		// showing.
		StartCoroutine(UpdateFriendList());
	}
	
	
	protected override void OnOut ()
	{
		// Stops a half-built friend list; the next OnIn starts it again from ClearFriendSlot.
		StopAllCoroutines();
	}
	
	
	
	
	/// <summary>
	/// Called by each slot after a click. The select-all box is ticked only when every slot is
	/// selected; with no slots the loop never runs and the box ends up ticked.
	/// </summary>
	public void CheckSelectAll()
	{
		bool all = true;
		foreach(GameObject slot in m_listFriendSlots){
			PanelPopupInviteFriendFacebookSlot slotScr = slot.GetComponent<PanelPopupInviteFriendFacebookSlot>();
			if(!slotScr.IsSelected){
				all = false;
			}
		}
		
		checkboxSelectAll.isChecked = all;
	}
	
	
	
	
	//============================================================
	//UIEvent function
	//============================================================
	
	private void OnClickFunction(GameObject go)
	{
		if (go == btnSelectAll) {
			// The select-all checkbox's current state is copied onto every friend slot.
			SelectAll(checkboxSelectAll.isChecked);
		}
		else if(go == btnInvite){
			List<string> listInviteIDs = new List<string>();
			foreach(GameObject slot in m_listFriendSlots){
				PanelPopupInviteFriendFacebookSlot slotScr = slot.GetComponent<PanelPopupInviteFriendFacebookSlot>();
				if(slotScr.IsSelected){
					listInviteIDs.Add (slotScr.FacebookID);
				}
			}
			
			// Nothing is sent when no friend is ticked; otherwise every ticked id goes out in a
			// single request with the localized message.
			if(listInviteIDs.Count != 0){
				FacebookManager.Instance.InviteFriend(Localization.instance.Get ("FacebookInvite_Message1"), listInviteIDs.ToArray(), OnInviteFriendComplete);
			}
		}
	}
	
	
	/// <summary>
	/// On failure the panel stays open with the same slots and ticks.
	/// </summary>
	private void OnInviteFriendComplete(bool success, string[] inviteIds)
	{
		if (success) {
			Out ();
		}
	}
	
	
	
	
	//============================================================
	//instance function
	//============================================================
	
	private void UpdateInviteFriendCount()
	{
		// The invited count is formatted through the "Number" entry before being put into the
		// label; the second label shows how many friends already use the app.
		lblInviteCount.text = Localization.instance.Get("PlayWithFriends_InvitedCount", Localization.instance.Get("Number", m_invitedCount));
		lblInviteFacebookCount.text = Localization.instance.Get("PlayWithFriends_InvitedFacebookCount", FacebookManager.Instance.AppFriendList.Count);
	}
	
	
	
	private IEnumerator UpdateFriendList()
	{
		ClearFriendSlot();
		// Each yield spreads the work over frames: one after clearing, one after filtering, and
		// one after each slot is built.
		yield return null;
		
		List<FacebookFriend> listNoAppFriend = new List<FacebookFriend>(FacebookManager.Instance.NoAppFriendList);
		
		List<string> listInvitedFriend = new List<string>(AccountManager.Instance.InvitedFriendList);
		
        // Every entry is scanned, since any of them may be shown below; removing at i and stepping
        // back keeps the next entry from being skipped.
        for (int i = 0; i < listNoAppFriend.Count; ++i) {
			for(int j=0; j<listInvitedFriend.Count; ++j){
				// A match removes one entry from each list; for example no-app [A, B, C] with
				// invited [B] leaves [A, C].
				if(listNoAppFriend[i].facebookId == listInvitedFriend[j]){
					// Both lists are local copies, so the managers' own lists are left untouched.
					listNoAppFriend.RemoveAt(i);
					listInvitedFriend.RemoveAt(j);
					--i;
					break;
				}
			}
		}
		yield return null;

		// Unsorted, so the grid keeps the random order in which slots are added instead of sorting
		// them by name.
		friendUiGrid.sorted = false;
		
		// The count is taken before the loop because each pass removes the picked entry; with 3
		// friends left, the random picks run over 3, then 2, then 1 entries.
		int noAppFriendCount = listNoAppFriend.Count;
		for (int i = 0; i < noAppFriendCount && i < MaxInviteFriendSlotCount; ++i) {
			int rand = Random.Range(0, listNoAppFriend.Count);
			MakeFriendSlot(listNoAppFriend[rand]);
			listNoAppFriend.RemoveAt(rand);
			// Repositioning after each slot lets the grid show the list growing one row per frame.
			friendUiGrid.Reposition();
			yield return null;
		}
		
		// Once all slots exist, every friend starts ticked and the select-all box agrees with
		// them.
		checkboxSelectAll.isChecked = true;
		SelectAll(checkboxSelectAll.isChecked);
	}
	
	
	
	/// <summary>
	/// Destroys and recreates the six reward slots for the 3, 5, 10, 20, 30 and 40 tiers; the last
	/// two pass true as isAppFriendReward.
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
	
	
	
	private void ClearFriendSlot()
	{
		foreach(GameObject slot in m_listFriendSlots){
			// DestroyImmediate removes the slots at once rather than at frame end, so they are
			// gone before new slots are added to the grid.
			DestroyImmediate(slot);
		}
		m_listFriendSlots.Clear();
	}
	
	
	
	private void ClearRewardSlot()
	{
		foreach(GameObject slot in m_listRewardSlots){
			DestroyImmediate(slot);
		}
		m_listRewardSlots.Clear();
	}
	
	
	
	private void MakeFriendSlot(FacebookFriend info)
	{
		// The clone is activated because the template is hidden, parented under the grid, then
		// given the friend and this panel for its select-all callback.
		GameObject slot = Instantiate (friendOriginalSlot) as GameObject;
		slot.SetActive(true);
		PanelPopupInviteFriendFacebookSlot slotScr = slot.GetComponent<PanelPopupInviteFriendFacebookSlot>();
		Utility.SetParentSaveChildLocalTranform(friendUiGrid.transform, slot.transform);
		slotScr.Play(info, this);
		m_listFriendSlots.Add(slot);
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
	
	
	
	/// <summary>
	/// Sets each slot's checkbox directly; CheckSelectAll is not called back from here.
	/// </summary>
	private void SelectAll(bool select)
	{
		foreach(GameObject slot in m_listFriendSlots){
			PanelPopupInviteFriendFacebookSlot slotScr = slot.GetComponent<PanelPopupInviteFriendFacebookSlot>();
			slotScr.SetCheckbox(select);
		}
	}
}
