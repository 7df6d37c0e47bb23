using UnityEngine;

/// <summary>
/// Scene controller of the challenge a friend sent (PanelChallengeAccept), opened over the main
/// menu while PlayWithFriendManager holds a received challenge.
/// </summary>
public class ChallengeUI : MonoBehaviour
{
	public PanelChallengeAccept panelChallengeAccept;

	static ChallengeUI s_instance;
	public static ChallengeUI Instance
	{
		get { return s_instance; }
	}

	void Awake()
	{
		s_instance = this;
	}

	public void Open()
	{
		UIPopupPanelManager.PlayPopup(panelChallengeAccept);
	}

	public void Close()
	{
		panelChallengeAccept.Out();
	}

	public bool IsOpen
	{
		get { return panelChallengeAccept._activeSelf; }
	}
}
