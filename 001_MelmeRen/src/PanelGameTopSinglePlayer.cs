/*
 * Shows the local player's profile, level, experience bar, flag, chips and win streak. Play fills
 * every widget once and puts up the default profile picture; Update then polls the player each
 * frame, swapping in the real profile texture once it exists and redrawing the chip label when the
 * chip count changes. Update reads m_bowlingPlayer, so Play must run first.
 */
using UnityEngine;
using static CommonDefine;

public class PanelGameTopSinglePlayer : MonoBehaviour
{
	public UITexture texProfile;
	public UILabel labelName;
	public UILabel labelLevel;
	public UISprite spriteExp;
	public UITexture texFlag;
	public UILabel labelChip;
	public GameObject winStreak;
	public UILabel labelWinStreak;
	public GameObject btnProfile;

	// 내부 변수
	BowlingPlayer m_bowlingPlayer;
	bool m_isLoadProfile;

	long m_lastChip = 0;

	void Awake()
	{
		UIEventListener.Get(btnProfile).onClick = OnClickFunction;
	}

	void Update()
	{
		UpdateProfile();
		UpdateChip();
	}

	void UpdateProfile()
	{
		// m_isLoadProfile limits the texture swap to once per Play.
		if(!m_isLoadProfile && m_bowlingPlayer.ProfileTexture != null)
		{
			texProfile.mainTexture = m_bowlingPlayer.ProfileTexture;
			m_isLoadProfile = true;
		}
	}

	void UpdateChip()
	{
		if(m_lastChip != m_bowlingPlayer.Chip)
		{
			// 게임내 칩.
			labelChip.text = Localization.instance.Get("Number", m_bowlingPlayer.Chip);

			m_lastChip = m_bowlingPlayer.Chip;
		}
	}

	public void Play(BowlingPlayer bowlingPlayer)
	{
		// Resetting to -1 makes the next UpdateChip see a change and redraw the label.
		m_lastChip = -1;

		m_isLoadProfile = false;
		m_bowlingPlayer = bowlingPlayer;

		texProfile.mainTexture = AccountInfoManager.Instance.DefaultProfileTexture;
		labelName.text = bowlingPlayer.Name;
		labelLevel.text = bowlingPlayer.Level.ToString();
		labelChip.text = Localization.instance.Get("Number", bowlingPlayer.Chip);
		// For example Exp 30 of MaxExp 120 fills a quarter of the bar; Clamp01 caps overflow at a
		// full bar.
		spriteExp.fillAmount = Mathf.Clamp01((float)bowlingPlayer.Exp / bowlingPlayer.MaxExp);
		texFlag.mainTexture = AccountInfoManager.LoadFlagTexture(bowlingPlayer.CountryCode);

		// The streak badge only appears from two wins in a row.
		winStreak.SetActive(bowlingPlayer.CurrentWinStreak > 1);
		labelWinStreak.text = bowlingPlayer.CurrentWinStreak.ToString();
	}

	public void Stop()
	{
	}

	void OnClickFunction(GameObject go)
	{
		if(go == btnProfile)
		{
			PopupUI.Instance.OpenMyProfilePopup();
		}
	}
}
