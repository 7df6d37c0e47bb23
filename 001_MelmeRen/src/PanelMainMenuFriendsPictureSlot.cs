/*
 * One friend picture. Play stores the friend and sets the picture, fetched from Facebook for
 * Facebook users or the default one otherwise, and a click prepares a friend battle, sets
 * play-with-friends mode and moves to stage select.
 */
using UnityEngine;

public class PanelMainMenuFriendsPictureSlot : MonoBehaviour
{
	public UITexture texProfile;
	public GameObject btnFriend;
	
	FriendInfo m_info;

	void Awake()
	{
		UIEventListener.Get(btnFriend).onClick = OnClickFunction;
	}

	public void Play(FriendInfo info)
	{
		m_info = info;
		
		LoadProfile();
	}

	void LoadProfile()
	{
		if(m_info.isFacebookLogin)
		{
			FacebookManager.Instance.GetUserProfileTexture(m_info.facebookId, GetUserProfileTextureCallback);
		}
		else
		{
			texProfile.mainTexture = AccountInfoManager.Instance.DefaultProfileTexture;
		}
	}

	void GetUserProfileTextureCallback(bool success, Texture2D texture)
	{
		// The texProfile check skips the assignment if the widget is gone when the callback runs,
		// as after a slot rebuild.
		if(success && texProfile != null)
		{
			texProfile.mainTexture = texture;
		}
	}

	void OnClickFunction(GameObject go)
	{
		if(btnFriend == go)
		{
			PlayWithFriendManager.Instance.ReadyFriendBattle(m_info.uid, m_info.pid, m_info.name, m_info.facebookId, m_info.countryCode);
			PhaseMainmenu.SetState(PhaseMainmenu.State.StageSelect);

			GameManager.Instance.ChangeGameMode(CommonDefine.GameMode.PlayWithFriends);
		}
	}
}
