/*
 * Fills a versus-screen panel with one player's details and runs their entry chip animation. Play
 * binds the player and sets the tier sprite, name, level, win streak, flag and a default profile
 * picture. It then clears m_isLoadProfile, so Update polls the player's ProfileTexture and swaps
 * it in once it is non-null. UpdateEntryChip picks a short or a long label by the formatted length
 * and remembers which one it used. PlayGame later runs the chip label animation on that label with
 * the stored amount and 0.
 */
using UnityEngine;

public class PanelVSPlayer : MonoBehaviourObject
{
	/// <summary>
	/// Formatted amounts of this many characters or more go to the long label.
	/// </summary>
	private const int entryChipLongLabelLength = 9;
	private const float chipAnimStartTime = 1.2f;
	private const float chipAnimEndTime = 2.42f;
	
	public UITexture texProfile;
	public UISprite spriteTier;
	public UILabel labelName;
	public UILabel labelLevel;
	public UITexture texPhoto;
	public UITexture texFlag;
	public UILabel labelEntryChip;
	public UILabel labelEntryChipLong;
	public GameObject winStreak;
	public UILabel labelWinStreak;
	public string inAnimation;

	private bool m_isLoadProfile;
	private long m_entryChip;
	private UILabel m_currentLabel;
	private BowlingPlayer	m_bowlingPlayer;
	
	private void Update()
	{
		if (!m_isLoadProfile)
		{
			if (m_bowlingPlayer.ProfileTexture != null)
			{
				texProfile.mainTexture = m_bowlingPlayer.ProfileTexture;
				m_isLoadProfile = true;
			}
		}
	}
	
	public void Play(BowlingPlayer player)
	{
		SetActive(true);
		m_bowlingPlayer = player;
		
		string spriteName = RankManager.Instance.GetTierSpriteName(m_bowlingPlayer.RankingTier);
		// An empty sprite name hides the tier sprite instead of showing a blank one.
		if (spriteName == string.Empty)
		{
			spriteTier.gameObject.SetActive(false);
		}
		else
		{
			spriteTier.gameObject.SetActive(true);
			spriteTier.spriteName = spriteName;
		}
		labelName.text = UIUtility.SetLabelTextPossible(labelName, player.Name, player.UID);
		labelLevel.text = player.Level.ToString();
		texProfile.mainTexture = AccountInfoManager.Instance.DefaultProfileTexture;

		// The streak badge shows from two wins up; a streak of 1 hides it.
		winStreak.SetActive(player.CurrentWinStreak > 1);
		labelWinStreak.text = player.CurrentWinStreak.ToString();
		
		UpdateEntryChip(StageManager.Instance.CurrentStageInfo.entryChip);
		
		if (!string.IsNullOrEmpty(inAnimation) && _animation != null)
			_animation.Play(inAnimation);
		
		texFlag.mainTexture = AccountInfoManager.LoadFlagTexture(player.CountryCode);
	
		// The reset comes last so that Update starts polling for the real picture, replacing the
		// default set above.
		m_isLoadProfile = false;
	}
	
	public void PlayGame()
	{
		StartCoroutine(UIUtility.ChipLabelAnim(m_currentLabel, chipAnimStartTime, chipAnimEndTime, m_entryChip, 0, true));
	}
	
	public void Stop()
	{
		SetActive(false);
	}
	
	public void UpdateEntryChip(long entryChip)
	{
		m_entryChip = entryChip;
			
		string str = Localization.instance.Get("Number", new object[]{m_entryChip});
		// For example, a 9-character string goes to labelEntryChipLong and labelEntryChip is
		// cleared. The other label is always emptied so only one shows.
		if (str.Length >= entryChipLongLabelLength)
		{
			labelEntryChipLong.text = str;
			labelEntryChip.text = string.Empty;
			m_currentLabel = labelEntryChipLong;
		}
		else
		{
			labelEntryChipLong.text = string.Empty;
			labelEntryChip.text = str;
			m_currentLabel = labelEntryChip;
		}
	}
}
