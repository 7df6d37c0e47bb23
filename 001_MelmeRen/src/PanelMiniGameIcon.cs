/*
 * Icon panel with a mini game button and a play-with-friends button; the friends entry is hidden
 * while already in play-with-friends mode.
 */
using UnityEngine;
using static CommonDefine;

public class PanelMiniGameIcon : UIPopupPanel
{
	public GameObject btnMinigame;
	public GameObject btnPlayWithFriend;

	public GameObject objectPlayWithFriends;

	void Awake()
	{
		UIEventListener.Get(btnMinigame).onClick = OnClickFunction;
		UIEventListener.Get(btnPlayWithFriend).onClick = OnClickFunction;
	}

	void OnEnable()
	{
		// Checked on each enable, so the visibility follows the mode current when the panel
		// appears.
		objectPlayWithFriends.SetActive(GameManager.Instance.CurrentGameMode != CommonDefine.GameMode.PlayWithFriends);
	}

	void OnClickFunction(GameObject go)
	{
		if(go == btnMinigame)
		{
			GameManager.Instance.ChangeGameMode(CommonDefine.GameMode.MiniGame);
			PhaseManager.Instance.ChangePhase(Phase.Minigame);
		}

		if(go == btnPlayWithFriend)
		{
			PlayWithFriendsUI.Instance.OpenPlayWithFriends();
		}
	}
}
