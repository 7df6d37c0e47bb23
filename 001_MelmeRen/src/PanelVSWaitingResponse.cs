/*
 * Shows a panel while a friend battle waits for a response. Each frame it refreshes the
 * remaining-time label from PlayWithFriendManager. Play loads the current opponent's picture and
 * starts the panel's audio clip. Stopping or disabling the panel stops the clip.
 */
using UnityEngine;

public class PanelVSWaitingResponse : MonoBehaviourObject
{
	public UITexture texProfile;
	public UILabel labelTime;
	public AudioClip audioClip;
	
	private void Update()
	{
		UpdateTime();
	}
	
	private void OnDisable()
	{
		AudioManager.Instance.StopAudioClip(audioClip);
	}
	
	private void UpdateTime()
	{
		float remainTime = PlayWithFriendManager.Instance.FriendBattleWaitingRemainTime;
		labelTime.text = Localization.instance.Get("VS_WaitingResponse_RemainTime", new object[]{remainTime});
	}
	
	public void Play()
	{
		SetActive(true);
		
		PlayWithFriendManager.OpponentInfo info = PlayWithFriendManager.Instance.CurrentOpponentInfo;
		// With no opponent, the panel stays shown but the picture and audio are left untouched.
		if (info == null)
		{
			return;
		}
		
		LoadProfile(info);
		UpdateTime();
		
		AudioManager.Instance.PlayAudioClip(audioClip, true, true);
	}
	
	public void Stop()
	{
		SetActive(false);
		AudioManager.Instance.StopAudioClip(audioClip);
	}
	
	private void LoadProfile(PlayWithFriendManager.OpponentInfo info)
	{
		// Only Facebook logins fetch a picture; everyone else gets the default one.
		if (info.isFacebookLogin)
		{
			FacebookManager.Instance.GetUserProfileTexture(info.facebookId, GetUserProfileTextureCallback);
		}
		else
		{
			texProfile.mainTexture = AccountInfoManager.Instance.DefaultProfileTexture;
		}
	}
	
	private void GetUserProfileTextureCallback(bool success, Texture2D texture)
	{
		// A failed load leaves the current picture in place.
		if (success && texProfile != null)
		{
			texProfile.mainTexture = texture;
		}
	}
}
