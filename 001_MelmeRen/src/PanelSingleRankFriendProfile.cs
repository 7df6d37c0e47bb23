/*
 * Shows another player's single-ranking profile as a popup: picture, flag, level and experience,
 * nickname, rank with medal, and season record. SetData must be called before the panel opens,
 * because OnIn reads m_data at once and fills every section from it.
 */
using UnityEngine;

public class PanelSingleRankFriendProfile : UIPopupPanel
{
	// 국가 프로필
	public UITexture texFlag;
	public UITexture texProfile;

	// 레벨
	public UILabel labelLevel;
	public UISprite spriteExp;

	// 유저 정보
	public UILabel labelGameId;
	public UILabel labelFacebookId;

	// 메달
	public GameObject spriteGoldMedal;
	public GameObject spriteSilverMedal;
	public GameObject spriteBronzeMedal;

	public UILabel labelRankNumber;
	public UILabel labelNoRankNumber;

	// 전적
	public UILabel labelPlayerStat;

	private MelmeRen.CRankingUserData m_data;

	protected override void OnIn(bool isFirstCall)
	{
		UpdateProfile();

		UpdateRanking();

		UpdateSeasonStats();
	}

	//-----------------------------------
	// callback func
	//-----------------------------------
	void OnUserProfileTextureDelegate(bool success, Texture2D texture)
	{
		if(success && texProfile != null)
		{
			// Replaces the default picture only when the fetch succeeded and the texture widget
			// still exists.
			texProfile.mainTexture = texture;
		}
	}

	//---------------------------------------------
	// public method
	//---------------------------------------------
	public void SetData(MelmeRen.CRankingUserData data)
	{
		m_data = data;
	}

	//-------------------------------------
	// private method
	//--------------------------
	private void UpdateProfile()
	{
		// 프로필 사진
		texProfile.mainTexture = AccountInfoManager.Instance.DefaultProfileTexture;
		// The default picture stays up unless a Facebook UID is set. In that case it is swapped
		// later by OnUserProfileTextureDelegate if the fetch succeeds.
		if (!string.IsNullOrEmpty(m_data.FacebookUID))
		{
			FacebookManager.Instance.GetUserProfileTexture(m_data.FacebookUID, OnUserProfileTextureDelegate);
		}

		// 레벨
		labelLevel.text = m_data.Level.ToString();
		// Fill is the fraction of the level's maximum experience, clamped to 0..1. For example,
		// 150 of 300 gives 0.5.
		spriteExp.fillAmount = Mathf.Clamp01((float)m_data.Exp / (float)AccountInfoManager.Instance.GetLevelMaxExp(m_data.Level));

		// 유저 정보
		labelGameId.text = Localization.instance.Get("PopupFriendProfile_GameID", m_data.Nick);

		// 국기
		texFlag.mainTexture = AccountInfoManager.LoadFlagTexture(m_data.CountryCode);
	}

	private void UpdateRanking()
	{
		// 메달
		spriteGoldMedal.SetActive(m_data.Ranking == 1);
		spriteSilverMedal.SetActive(m_data.Ranking == 2);
		spriteBronzeMedal.SetActive(m_data.Ranking == 3);

		// 랭킹
		bool isMedal = (m_data.Ranking == 1 || m_data.Ranking == 2 || m_data.Ranking == 3);

		// 순위
		labelRankNumber.gameObject.SetActive(isMedal);
		// Both labels get the same rank text. isMedal decides which one is visible:
		// labelRankNumber for ranks 1 to 3, labelNoRankNumber otherwise.
		labelRankNumber.text = CommonDefine.NumberToRankString(m_data.Ranking);

		labelNoRankNumber.gameObject.SetActive(!isMedal);
		labelNoRankNumber.text = CommonDefine.NumberToRankString(m_data.Ranking);
	}

	private void UpdateSeasonStats()
	{
		// 전적
		labelPlayerStat.text = Localization.instance.Get("PopupFriendProfile_SingleRank_SeasonStat", m_data.Score, m_data.TotalGame);
	}
}
