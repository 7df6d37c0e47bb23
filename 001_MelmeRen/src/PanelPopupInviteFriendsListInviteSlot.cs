/*
 * One friend row with its own invite button in the invite list popup. Play stores the friend, sets
 * the name label, names the object after the Facebook id and requests the profile picture. A click
 * sends an invite for that id alone; on success the callback passes the first returned id to the
 * panel, which destroys the slot with that name.
 */
using UnityEngine;

public class PanelPopupInviteFriendsListInviteSlot : MonoBehaviour
{
	public UITexture texPicture;
	public UILabel lblUsername;
	
	public GameObject btnInvite;
	
	
	
	PanelPopupInviteFriendsList panelInviteFriendsList;
	
	FacebookFriend m_info;

	
	
	//============================================================
	//MonoBehaviour class function
	//============================================================

	void Awake()
	{
		// Awake runs once the clone is activated, which the panel does before it calls Play.
		UIEventListener.Get(btnInvite).onClick = OnClickFunction;
	}
	
	
	
	//============================================================
	//instance function
	//============================================================
	
	public void Play(FacebookFriend info, PanelPopupInviteFriendsList panelInviteFriendsList)
	{
		this.panelInviteFriendsList = panelInviteFriendsList;
		
		m_info = info;
		FacebookManager.Instance.GetUserProfileTexture(info.facebookId, OnUserProfileTextureDelegate);
		
		lblUsername.text = info.name;
		
		// The object name is the key that DeleteInviteFriendSlot matches against.
		name = info.facebookId;
	}
	

	
	//============================================================
	//UIEvent function
	//============================================================
	
	private void OnClickFunction(GameObject go)
	{
		if (go == btnInvite) {
			FacebookManager.Instance.InviteFriend(Localization.instance.Get ("FacebookInvite_Message1"), new string[]{m_info.facebookId}, OnInviteFriendComplete);
		}
	}
	
	
	private void OnUserProfileTextureDelegate(bool success, Texture2D texture)
	{
		// The picture can arrive after the slot has been destroyed; the null check on texPicture
		// skips it then.
		if (success && texPicture != null) {
			texPicture.mainTexture = texture;
		}
	}
	
	

	private void OnInviteFriendComplete(bool success, string[] inviteIds)
	{
		// An empty id array leaves the slot in place even when the invite succeeded.
		if (success && inviteIds.Length != 0) {
			panelInviteFriendsList.DeleteInviteFriendSlot(inviteIds[0]);
		}
	}
}
