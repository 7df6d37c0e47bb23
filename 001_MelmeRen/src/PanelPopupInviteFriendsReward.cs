/*
 * Popup that offers to open the Facebook invite panel and shows reward or no-reward content
 * depending on the shard config. Invite now closes this popup and opens the Facebook invite one;
 * close also stores the current day count in PlayerPrefs.
 */
using UnityEngine;

public class PanelPopupInviteFriendsReward : UIPopupPanel
{
	//============================================================
	//instance
	//============================================================
	
	public GameObject goReward;
	public GameObject goNoReward;
	
	public GameObject btnInviteNow;
	public GameObject btnClose;
	
	
	
	//============================================================
	//MonoBehaviour class function
	//============================================================

	void Awake()
	{
		UIEventListener.Get(btnInviteNow).onClick = OnClickFunction;
		UIEventListener.Get(btnClose).onClick = OnClickFunction;

		// Read once in Awake, so the content shown reflects the setting at the time this popup was
		// created.
		bool canRecvReward = ShardConfigInfo.Instance.CanRecvReward;
		goReward.SetActive(canRecvReward);
		goNoReward.SetActive(!canRecvReward);
	}
	
	
	//============================================================
	//instance function
	//============================================================
	
	private void OnClickFunction(GameObject go)
	{
		if (go == btnInviteNow) {
			Out ();
			PopupUI.Instance.OpenInviteFriendFacebook();
		}
		else if(go == btnClose){
			Out ();
			// Only the close button records the day; choosing invite now does not.
			PlayerPrefs.SetInt("PlayerPrefs_InviteFriendPopupShowDay", Utility.DayCount());
		}
	}
}
