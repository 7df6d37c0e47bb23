/*
 * Drives the play-with-friends screen. Opening it shows the main panel together with its top, back
 * and back-button panels, and registers a back-button handler that cancels the friend battle,
 * returns the main menu to its Menu state and closes all four panels. The other public calls pass
 * friend-list changes on to the main panel, or show the online-friend and game-match panels.
 */
using UnityEngine;

public class PlayWithFriendsUI : MonoBehaviour 
{
	public enum State
	{
		Main,
		Invite,
	};

	public UIPopupPanel panelPlayWithFriendsTop;
	public UIPopupPanel panelPlayWithFriendsBack;
	public PanelBtnBack panelBtnBack;
	public PanelPlayWithFriends panelMain;
	public PanelFriendOnline panelFriendOnline;
	public PanelGameMatch panelGameMatch;

	static PlayWithFriendsUI s_instance;
	public static PlayWithFriendsUI Instance
	{
		get {return s_instance;}
	}


	public bool IsOpen
	{
		get{ return panelMain._activeSelf; }
	}


	void Awake()
	{
		s_instance = this;
	}

	public void OpenPlayWithFriends()
	{
		// Close removes this same handler, so each open is meant to be matched by one close.
		panelBtnBack.AddBackBtnClickDelegate(BackBtnClick);
		UIPopupPanelManager.PlayPopup(panelMain, 
			new UIPopupPanel[]{ panelPlayWithFriendsTop, panelPlayWithFriendsBack, panelBtnBack });
	}

	public void Close()
	{
		panelBtnBack.DeleteBackBtnClickDelegate(BackBtnClick);
		panelBtnBack.Out();
		panelPlayWithFriendsBack.Out();
		panelPlayWithFriendsTop.Out();
		panelMain.Out();
	}

	public void DeleteAddFriendSlot(string slotName)
	{
		panelMain.DeleteAddFriendSlot(slotName);
	}

	public void RecreateFriendListSlot()
	{
		panelMain.RecreateFriendList();
	}

	public void RefreshFriendListSlotButton(FriendInfo info, bool isBlocked)
	{
		panelMain.RefreshFriendListSlotButton(info, isBlocked);
	}

	public void OpenFriendOnline(FriendInfo info)
	{
		panelFriendOnline.Play(info);
	}

	public void OpenGameMatch()
	{
		// The match panel is shown only while the current phase is Game or SingleGame. In any
		// other phase the call does nothing.
		if (PhaseManager.Instance.CurrentPhase == CommonDefine.Phase.Game ||
			PhaseManager.Instance.CurrentPhase == CommonDefine.Phase.SingleGame)
		{
			panelGameMatch.In();
		}
	}

	public void CloseGameMatch()
	{
		panelGameMatch.Out();
	}

	void BackBtnClick()
	{
		// The battle is cancelled and the menu state is reset before the panels close.
		PlayWithFriendManager.Instance.CancelFriendBattle();
		PhaseMainmenu.SetState(PhaseMainmenu.State.Menu);
		Close();
	}
}
