/*
 * Pops up a friend-online notice. Play fills in the flag and a default profile picture, which the
 * Facebook picture replaces once it loads, and writes the name after the friend's data reports
 * that the name is updated.
 */
using UnityEngine;
using System.Collections;

public class PanelFriendOnline : UIPopupPanel
{
	public UITexture texFlag;
	public UITexture texProfile;
	public UILabel labelName;

	private FriendInfo m_info;
	
	// OnDisable
	void OnDisable()
	{
		StopAllCoroutines();
	}

	// Play
	public void Play(FriendInfo friendInfo)
	{
		m_info = friendInfo;

		// Flag
		texFlag.mainTexture = AccountInfoManager.LoadFlagTexture(friendInfo.countryCode);

		// Profile
		texProfile.mainTexture = AccountInfoManager.Instance.DefaultProfileTexture;
		if (!string.IsNullOrEmpty(friendInfo.facebookId)) {
			FacebookManager.Instance.GetUserProfileTexture(friendInfo.facebookId, OnUserProfileTextureDelegate);
		}

		In();

		// Name
		StartCoroutine(UpdateNameLabel());
	}

	private IEnumerator UpdateNameLabel()
	{
		// Polls once per frame; OnDisable stops this wait if the panel goes away first.
		while(!m_info.isUpdatedName) {
			yield return null;
		}
		
		labelName.text = UIUtility.SetLabelTextPossible(labelName, m_info.name, m_info.uid);
	}

	private void OnUserProfileTextureDelegate(bool success, Texture2D texture)
	{
		// The download can finish after the panel is gone, so the texture is checked before use.
		if (success && texProfile != null) {
			texProfile.mainTexture = texture;
		}
	}
}
