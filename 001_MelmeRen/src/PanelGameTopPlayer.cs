/*
 * Player card in the top bar for one bowler. Play binds a BowlingPlayer and fills in the name,
 * level, experience, flag and win streak. Update then polls that player every frame for chip
 * count, profile picture and ping, and drives the turn gauge while the game plays. ChangeTurn
 * starts or stops the gauge for whoever's turn it is and may schedule a hurry-up chat bubble in a
 * new player's first game. Chat messages arrive through a BKNetwork delegate registered while the
 * card is enabled.
 */
using UnityEngine;
using System.Collections;

public class PanelGameTopPlayer : MonoBehaviour
{
	/// <summary>
	/// Gauge fill below which the bar switches to the no-time colour and animation.
	/// </summary>
	private const float turnGaugeNoTime = 0.25f;
	
	public	UITexture		texProfile;
	public	UILabel			labelName;
	public	UILabel			labelLevel;
	public	UISprite		spriteExp;
	
	public	UITexture		texFlag;
	public	UILabel			labelChip;
	public	UISprite		spriteTurnGauge;
	
	public	GameObject		btnChat;
	public	PanelChatSelect	panelChatSelect;
	public	PanelChat		panelChat;

	public	GameObject		winStreak;
	public	UILabel			labelWinStreak;

	public	GameObject		turnObject;
	public	Animation		turnAnimation;
	public	string 			defaultTurnAnimation;
	public	string 			noTimeTurnAnimation;
	
	public	GameObject		btnProfile;

	public	UISprite		spritePing;
	public	Color			turnGaugeDefaultColor	= Color.white;
	public	Color			turnGaugeNoTimeColor	= Color.white;

	public	Color			pingGoodColor			= Color.green;
	public	Color			pingBadColor			= Color.red;

	/// <summary>
	/// Starting at -1 makes the first UpdatePing repaint, unless the ping is also -1.
	/// </summary>
	private int 				m_lastPing = -1;
	private	bool				m_isPlay;
	private bool				m_isPlayTurnGauge;
	private float				m_lastTurnGauge;
	
	private BowlingPlayer		m_bowlingPlayer;
	
	private Collider			m_btnChatCollider;
	
	private bool				m_isLoadProfile;
	
	private long 				m_lastChip;
	
	// Awake
	private void Awake()
	{
		if (btnChat != null) {
			UIEventListener.Get(btnChat).onClick = OnClickFunction;
			m_btnChatCollider = btnChat.GetComponent<Collider>();
		}
		UIEventListener.Get(btnProfile).onClick = OnClickFunction;
		
		if (panelChatSelect != null) {
			panelChatSelect.Stop();
		}
	}

	// Update
	private void Update()
	{
		if (m_isPlay) {
			UpdateTurnGauge();
			UpdateChip();
		}

		// Profile and ping are polled even when stopped; both read m_bowlingPlayer, which Play
		// sets.
		UpdateProfile();

		UpdatePing();
	}

	// OnEnable
	private void OnEnable()
	{
		// Subscribes while enabled; OnDisable removes the same delegate, so a disabled card gets
		// no chat.
		if (BKNetwork.Instance != null)
			BKNetwork.Instance.AddNotifySendChatDelegate(NotifySendChat);
	}
	
	// OnDisable
	private void OnDisable()
	{
		if (BKNetwork.Instance != null)
			BKNetwork.Instance.DeleteNotifySendChatDelegate(NotifySendChat);
		
		StopAllCoroutines();
	}

	// UpdateTurnGauge
	private void UpdateTurnGauge()
	{
		float nextTurnGauge = 0f;
		
		if (m_isPlayTurnGauge) {
			// Offset by 0.1 so the bar empties a little before the time runs out: 0.5 remaining
			// fills 0.4, and 0.35 remaining reaches the 0.25 threshold. When it is not this
			// player's turn, the fill is 0.
			nextTurnGauge = BowlingGameSystem.Instance.RemainRoundTime01 - 0.1f; 
		}
		
		spriteTurnGauge.fillAmount = nextTurnGauge;
			
		// Colour and animation change only when the fill crosses the threshold, so the animation
		// is not restarted every frame.
		if (m_lastTurnGauge >= turnGaugeNoTime && nextTurnGauge < turnGaugeNoTime) {
			spriteTurnGauge.color = turnGaugeNoTimeColor;
			turnAnimation.Play(noTimeTurnAnimation);
		} else if (m_lastTurnGauge < turnGaugeNoTime && nextTurnGauge >= turnGaugeNoTime) {
			turnAnimation.Play(defaultTurnAnimation);
			spriteTurnGauge.color = turnGaugeDefaultColor;
		}
		
		m_lastTurnGauge = nextTurnGauge;
	}

	// UpdateChip
	private void UpdateChip()
	{
		// The label is rewritten only when the chip value changes.
		if (m_lastChip != m_bowlingPlayer.Chip) {
			labelChip.text = Localization.instance.Get("Number", m_bowlingPlayer.Chip);
			m_lastChip = m_bowlingPlayer.Chip;
		}
	}

	// UpdateProfile
	private void UpdateProfile()
	{
		if (!m_isLoadProfile) {
			// Keeps polling until the player's texture arrives, then stops checking until the next
			// Play.
			if (m_bowlingPlayer.ProfileTexture != null) {
				texProfile.mainTexture = m_bowlingPlayer.ProfileTexture;
				m_isLoadProfile = true;
			}
		}
	}
	
	private void UpdatePing()
	{
		if (spritePing == null)
			return;

		if (m_lastPing != m_bowlingPlayer.Ping)
		{
			spritePing.color = PingToColor(m_bowlingPlayer.Ping);
			m_lastPing = m_bowlingPlayer.Ping;
		}
	}

	// PlayTurnGauge
	private void PlayTurnGauge()
	{
		m_isPlayTurnGauge = true;
		turnAnimation.Play(defaultTurnAnimation);
		spriteTurnGauge.color = turnGaugeDefaultColor;
	}
	
	// StopTurnGauge
	private void StopTurnGauge()
	{
		m_isPlayTurnGauge = false;
	}
	
	// Ping to Color
	private Color PingToColor(int ping)
	{
		// A ping up to 100 gives the good colour, 700 or more gives the bad one, and values
		// between mix linearly; 400 gives (400 - 100) / 600 = 0.5.
		float percent = Mathf.Clamp01((Mathf.Max(0, ping - 100) / 600f));
		return Color.Lerp(pingGoodColor, pingBadColor, percent);
	}
	
	// Play
	public void Play(BowlingPlayer bowlingPlayer)
	{
		// Resetting to -1 forces UpdateChip below to write the label even when the chip count is
		// 0.
		m_lastChip = -1;
		
		m_isLoadProfile = false;
		
		m_bowlingPlayer = bowlingPlayer;
		
		texProfile.mainTexture = AccountInfoManager.Instance.DefaultProfileTexture;
		labelName.text = UIUtility.SetLabelTextPossible(labelName, bowlingPlayer.Name, bowlingPlayer.UID);

		labelLevel.text = bowlingPlayer.Level.ToString();
		spriteExp.fillAmount = Mathf.Clamp01((float)bowlingPlayer.Exp / (float)bowlingPlayer.MaxExp);
		
		texFlag.mainTexture = AccountInfoManager.LoadFlagTexture(bowlingPlayer.CountryCode);
		
		m_isPlay = true;
		
		// The streak badge shows only for two or more wins in a row.
		winStreak.SetActive(bowlingPlayer.CurrentWinStreak > 1);
		labelWinStreak.text = bowlingPlayer.CurrentWinStreak.ToString();

		panelChat.Stop();

		UpdateChip();
	}
	
	// Stop
	public void Stop()
	{
		m_isPlay = false;
		
		StopAllCoroutines();
	}
	
	// ChangeTurn
	public void ChangeTurn()
	{
		// Only the current player's card runs its gauge and shows the turn marker.
		if (BowlingPlayerManager.Instance.CurrentPlayer == m_bowlingPlayer) {
			PlayTurnGauge();
			turnObject.SetActive(true);
		} else {
			StopTurnGauge();
			turnObject.SetActive(false);
		}
		
		PlayHurryUpTutorial();
	}

	// OpenChatSelect
	private void OpenChatSelect()
	{
		if (panelChatSelect != null) {
			panelChatSelect.Play(CloseChatSelect);
		}
		
		if (m_btnChatCollider != null) {
			// The chat button stays disabled until the select panel calls CloseChatSelect, so it
			// cannot be clicked again while the selection is open.
			m_btnChatCollider.enabled = false;
		}
	}

	// PlayHurryUpTutorial
	private void PlayHurryUpTutorial()
	{
		// Cancels any hurry-up wait from the previous turn before deciding on a new one; this also
		// ends any other coroutine on the card.
		StopAllCoroutines();
		
		// start tutorial
		if (BowlingPlayerManager.Instance.CurrentPlayer.IsMine && !m_bowlingPlayer.IsMine && AccountStatisticsManager.Instance.TotalPlayCount == 0 && StageManager.Instance.CurrentStageId == ShardConfigInfo.Instance.BeginnerStageID) {
			StartCoroutine(WaitAndHurryUp());
		}
	}
	
	// CloseChatSelect
	private void CloseChatSelect()
	{
		if (m_btnChatCollider != null) {
			m_btnChatCollider.enabled = true;
		}
	}
	
	// OnClickFunction
	private void OnClickFunction(GameObject go)
	{
		if (go == btnChat) {
			OpenChatSelect();
		} else if (go == btnProfile) {
			if (m_bowlingPlayer.IsMine) {
				PopupUI.Instance.OpenMyProfilePopup();
			} else {
				PopupUI.Instance.OpenProfilePopup(m_bowlingPlayer);
			}
		}
	}

	// NotifySendChat
	private void NotifySendChat(int nUserPID, string strMessage)
	{
		// Every card gets each chat notice; only the card whose player sent it shows the bubble.
		if (m_bowlingPlayer.PID == nUserPID)
			panelChat.Play(strMessage, BowlingDefine.defaultChatTime);
	}
	
	// WaitAndHurryUp
	private IEnumerator WaitAndHurryUp()
	{
		// The rival's bubble appears 2 seconds before the round limit: a 15-second limit waits 13
		// seconds, and a limit of 2 or less shows nothing.
		float waitTime = ShardConfigInfo.Instance.RoundLimitPeriod - 2f;

		if (waitTime > 0)
		{
			yield return new WaitForSeconds(waitTime);
			panelChat.Play("Game_Chat_29", BowlingDefine.defaultChatTime);
		}
	}
}
