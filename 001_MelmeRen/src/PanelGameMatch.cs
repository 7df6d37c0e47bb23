/*
 * Shows an incoming friend match: OnIn reads the opponent stored by PlayWithFriendManager, puts
 * their name into the message and picks a profile picture for them.
 */
using UnityEngine;

public class PanelGameMatch : UIPopupPanel
{
	public UITexture texProfile;
	public UILabel labelText;
	
	// OnIn
	protected override void OnIn(bool isFirstCall)
	{
		PlayWithFriendManager.OpponentInfo opponentInfo = PlayWithFriendManager.Instance.ReceiveOpponentInfo;
		// With no opponent recorded, the popup closes at once.
		if (opponentInfo == null) {
			Out();
			return;
		}
		
		labelText.text = Localization.instance.Get("PanelGameMatchT_LabelScript", opponentInfo.name);
		
		texProfile.mainTexture = AccountInfoManager.Instance.DefaultProfileTexture;
		LoadProfile(opponentInfo.isFacebookLogin, opponentInfo.facebookId);
	}
	
	// LoadProfile
	private void LoadProfile(bool isFacebookLogin, string facebookId)
	{
		// A Facebook user without an id gets the Facebook default picture and a non-Facebook user
		// keeps the plain default; a failed download also falls back to the plain default.
		if (isFacebookLogin) {
			if (string.IsNullOrEmpty(facebookId)) {
				texProfile.mainTexture = AccountInfoManager.Instance.DefaultFacebookProfileTexture;
			} else {
				FacebookManager.Instance.GetUserProfileTexture(facebookId, GetUserProfileTexture);
			}
		} else {
			texProfile.mainTexture = AccountInfoManager.Instance.DefaultProfileTexture;
		}
	}
	
	// GetUserProfileTexture
	private void GetUserProfileTexture(bool success, Texture2D texture)
	{
		if (success) {
			texProfile.mainTexture = texture;
		} else {
			texProfile.mainTexture = AccountInfoManager.Instance.DefaultProfileTexture;
		}
	}
}
