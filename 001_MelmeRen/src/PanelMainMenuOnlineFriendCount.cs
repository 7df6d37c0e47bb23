/*
 * On enable, shows the online friend count and hides the badge when none are online; it does not
 * refresh while enabled.
 */
using UnityEngine;

public class PanelMainMenuOnlineFriendCount : MonoBehaviour
{
	public GameObject countObject;
	public UILabel labelCount;

	void OnEnable()
	{
		Play();
	}

	void Play()
	{
		int onlineFriend = FriendManager.Instance.GetOnlineFriendCount();

		countObject.SetActive(onlineFriend > 0);
		labelCount.text = onlineFriend.ToString();
	}
}
