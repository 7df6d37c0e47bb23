/*
 * Fills one player's card on the result screen: win or draw markers, tier, name, level, flag, win
 * streak and profile picture. It also lets the card show chat balloons. Play must run first,
 * because it stores the BowlingPlayer that Update, the click handler and the chat callback read.
 * The default profile picture shows until Update sees the player's downloaded texture and swaps it
 * in once. Chat messages arrive through a network delegate registered while the card is enabled,
 * and only those whose sender PID matches this card's player are shown.
 */
using UnityEngine;

public class PanelResultPlayer : MonoBehaviour {
	public UITexture texProfile;
	public UISprite spriteTier;
	public UILabel labelName;
	public UILabel labelLevel;
	public UITexture texFlag;
	public GameObject[] winObjects;
	public GameObject[] drawObjects;
	
	public GameObject btnChat;
	public PanelChatSelect panelChatSelect;
	public PanelChat panelChat;

	public GameObject winStreak;
	public UILabel labelWinStreak;

	public GameObject outPlayerObject;
	public GameObject btnProfile;

	public GameObject allinObject;

	/// <summary>
	/// Set by Play; the profile click and chat filtering read it.
	/// </summary>
	BowlingPlayer			m_bowlingPlayer;
	/// <summary>
	/// The chat button's collider, disabled while the chat select panel is open so the button
	/// cannot reopen it.
	/// </summary>
	Collider				m_btnChatCollider;
	
	/// <summary>
	/// Reset by Play so Update swaps in the real profile texture exactly once per shown player.
	/// </summary>
	bool m_isLoadProfile = false;
	
	// Use this for initialization
	void Awake () {
		if (btnChat != null) {
			UIEventListener.Get(btnChat).onClick = OnClickFunction;
			m_btnChatCollider = btnChat.GetComponent<Collider>();
		}

		// Both buttons share OnClickFunction, which tells them apart by the clicked GameObject.
		UIEventListener.Get (btnProfile).onClick = OnClickFunction;

		if (panelChatSelect != null)
		{
			panelChatSelect.Stop();
		}
	}

	void OnEnable() {
		// Registration is paired with removal in OnDisable, so a disabled card receives no chat
		// notifications.
		if (BKNetwork.Instance != null) {
			BKNetwork.Instance.AddNotifySendChatDelegate(NotifySendChat);
		}
	}
	
	void OnDisable() {
		if (BKNetwork.Instance != null) {
			BKNetwork.Instance.DeleteNotifySendChatDelegate (NotifySendChat);
		}
	}

	void Update() {
		// Polls each frame because the profile texture may not be ready when Play runs.
		if (m_isLoadProfile == false && m_bowlingPlayer.ProfileTexture != null) {
			texProfile.mainTexture = m_bowlingPlayer.ProfileTexture;
			m_isLoadProfile = true;
		}
	}
	
	public void Play(BowlingPlayer bowlingPlayer) {
		// For the opponent's card, the local player's loss counts as a win, so the markers show on
		// whichever side won.
		bool isWin = (bowlingPlayer.IsMine)? 
			BowlingGameSystem.Instance.IsLastWin : 
			BowlingGameSystem.Instance.IsLastLose;
		
		bool isDraw = BowlingGameSystem.Instance.IsLastDraw;
		
		foreach (var go in winObjects) {
			go.SetActive (isWin);
		}
		
		foreach (var go in drawObjects) {
			go.SetActive (isDraw);
		}
		
		// rank
		string sprTierName = RankManager.Instance.GetTierSpriteName(bowlingPlayer.RankingTier);
		// An empty sprite name means the tier has no icon, so the tier sprite is hidden instead of
		// showing a blank.
		if (sprTierName == string.Empty) {
			spriteTier.gameObject.SetActive(false);
		} else {
			spriteTier.gameObject.SetActive(true);
			spriteTier.spriteName = sprTierName;
		}
		
		// level
		labelName.text = UIUtility.SetLabelTextPossible(labelName, bowlingPlayer.Name, bowlingPlayer.UID);
		labelLevel.text = bowlingPlayer.Level.ToString ();
		
		// flag
		texFlag.mainTexture = AccountInfoManager.LoadFlagTexture (bowlingPlayer.CountryCode);
		
		// chat & profile
		m_bowlingPlayer = bowlingPlayer;
		panelChat.Stop ();
		
		// enable win streak when more than one
		winStreak.SetActive(bowlingPlayer.CurrentWinStreak > 1);
		labelWinStreak.text = bowlingPlayer.CurrentWinStreak.ToString();

		// default profile
		texProfile.mainTexture = AccountInfoManager.Instance.DefaultProfileTexture;
		m_isLoadProfile = false;

		if (outPlayerObject != null)
		{
			outPlayerObject.SetActive(false);
		}

		allinObject.SetActive (false);

	}

	public void ReMatch(bool isAllin) {
		// The rematch message is shown with a duration of 100, much longer than the 4 used for
		// ordinary chat.
		panelChat.Play("Game_Chat_ReMatch", 100f);

		if (isAllin)
		{
			allinObject.SetActive(true);
		}
	}

	public void OutPlayer()
	{
		if (outPlayerObject != null)
		{
			outPlayerObject.SetActive(true);
		}

		panelChat.Play("Game_Chat_OutPlayer", 100f);
	}
	
	void OpenChatSelect() {
		if (panelChatSelect != null) {
			// CloseChatSelect is passed as the close callback so the chat button's collider comes
			// back on when the select panel closes.
			panelChatSelect.Play(CloseChatSelect);
		}
		
		if (m_btnChatCollider != null) {
			m_btnChatCollider.enabled = false;
		}
	}
	
	void CloseChatSelect() {
		if (m_btnChatCollider != null) {
			m_btnChatCollider.enabled = true;
		}
	}
	
	void OnClickFunction(GameObject go) {
		if (go == btnChat) {
			OpenChatSelect();
		} else if (go == btnProfile) {
			// The local player opens their own profile popup; anyone else's opens the generic
			// popup for that player.
			if (m_bowlingPlayer.IsMine) {
				PopupUI.Instance.OpenMyProfilePopup();
			} else {
				PopupUI.Instance.OpenProfilePopup(m_bowlingPlayer);
			}
		}
	}
	
	void NotifySendChat(int nUserPID, string strMessage) {
		// Every enabled card receives every chat notification, so each card keeps only messages
		// from its own player.
		if (m_bowlingPlayer.PID == nUserPID) {
			panelChat.Play(strMessage, 4f);
		}
	}
}
