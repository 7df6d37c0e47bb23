/*
 * One row of the Facebook invite popup. Play stores the friend, shows the name, names the object
 * after the Facebook id and requests the profile picture, which arrives later through a callback.
 * The checkbox holds the selection that the panel reads through IsSelected, and each click on the
 * select button asks the panel to recheck its select-all box.
 */
using UnityEngine;

public class PanelPopupInviteFriendFacebookSlot : MonoBehaviour
{
	public UITexture texPicture;
	public UILabel lblUsername;
	
	public GameObject btnSelect;
	public UICheckbox checkboxSelect;
	
	
	
	private PanelPopupInviteFriendFacebook m_panelInviteFriendFacebook;
	
	private FacebookFriend m_info;
	
	
	
	//============================================================
	//instance function
	//============================================================
	
	public void Play(FacebookFriend info, PanelPopupInviteFriendFacebook panelInviteFriendFacebook)
	{
		// Wired in Play, which the panel calls once for each new clone.
		UIEventListener.Get(btnSelect).onClick = OnClickFunction;
		
		m_panelInviteFriendFacebook = panelInviteFriendFacebook;
		
		m_info = info;
		FacebookManager.Instance.GetUserProfileTexture (info.facebookId, OnUserProfileTextureDelegate);
		
		lblUsername.text = info.name;
		
		name = info.facebookId;
	}
	
	
	
	public void SetCheckbox(bool check)
	{
		checkboxSelect.isChecked = check;
	}
	
	
	
	//============================================================
	//iUI-Event function
	//============================================================
	
	private void OnClickFunction(GameObject go)
	{
		if( go == btnSelect ){
			m_panelInviteFriendFacebook.CheckSelectAll();
		}
	}
	
	
	
	
	
	private void OnUserProfileTextureDelegate(bool success, Texture2D texture)
	{
		// The picture can arrive after the slot has been destroyed; the null check on texPicture
		// skips the assignment then.
		if (success && texPicture != null) {
			texPicture.mainTexture = texture;
		}
	}
	
	
	
	
	
	//============================================================
	//property
	//============================================================
	
	public bool IsSelected
	{
		get{ return checkboxSelect.isChecked; }
	}
	
	
	public string FacebookID
	{
		// Reads the friend stored by Play, so Play must have run first.
		get{ return m_info.facebookId; }
	}
}
