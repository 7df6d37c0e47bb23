/*
 * Fills one ranking row. Play stores the entry and the profile panel, then sets the rank text,
 * medal, flag, name, score, own-row highlight and the object name the grid sorts by. The profile
 * picture is fetched only when the row first becomes visible, and at most once per Play. Clicking
 * the row hands the entry to the profile popup and opens it.
 */
using UnityEngine;

public class PanelPopupLeagueRankTotalWinningLocalNFriendsRankSlot : MonoBehaviour
{
	public UILabel labelRankNumber;
	public UITexture texFlag;
	public UISprite spriteTier;
	public UITexture texPicture;
	public UILabel labelName;
	public UILabel labelTotalWinning;
	public GameObject btnSlot;
	public GameObject goMe;
	public GameObject goOther;
	public GameObject goGold;
	public GameObject goSilver;
	public GameObject goBronze;

	/// <summary>
	/// Set before any fetch is attempted and reset by Play, so a row asks for its picture at most
	/// once per assignment.
	/// </summary>
	private bool m_isCallLoadPicture;
	private MelmeRen.CRankingUserData m_info;
	private PanelPopupRankFriendProfile m_panelProfile;

	void Awake()
	{
		UIEventListener.Get(btnSlot).onClick = OnClickFunction;
	}

	/// <summary>
	/// Unity calls this when a renderer on this object becomes visible, which defers the picture
	/// request for rows scrolled out of view.
	/// </summary>
	void OnBecameVisible()
	{
		if (m_isCallLoadPicture)
		{
			return;
		}
		
		m_isCallLoadPicture = true;

		// The flag is already set, so a row without a Facebook ID does not retry on later
		// visibility changes.
		if (string.IsNullOrEmpty(m_info.FacebookUID) == true)
			return;

		FacebookManager.Instance.GetUserProfileTexture(m_info.FacebookUID, OnUserProfileTextureDelegate);
	}

	public void Play(MelmeRen.CRankingUserData info, bool isInList, PanelPopupRankFriendProfile panelProfile)
	{
		m_isCallLoadPicture = false;
		
		m_info = info;
		m_panelProfile = panelProfile;

		if (isInList)
		{
			// Rank 0 shows "-". Ranks 1 to 3 hide the number because the gold, silver or bronze
			// object shows instead. Higher ranks show the number.
			if (m_info.Ranking == 0)
			{
				labelRankNumber.gameObject.SetActive(true);
				labelRankNumber.text = "-";
			}
			else if (m_info.Ranking <= 3)
			{
				labelRankNumber.gameObject.SetActive(false);
			}
			else
			{
				labelRankNumber.gameObject.SetActive(true);
				labelRankNumber.text = m_info.Ranking.ToString();
			}
		}
		else
		{
			// Rows outside the list show "-" but leave the label's active state as it is.
			labelRankNumber.text = "-";
		}

		texFlag.mainTexture = AccountInfoManager.LoadFlagTexture(info.CountryCode);
		spriteTier.spriteName = RankManager.Instance.GetTierSpriteName(info.Tier);
		spriteTier.gameObject.SetActive(false);
		labelName.text = UIUtility.SetLabelTextPossible(labelName, info.Nick, info.UserUID);
		labelTotalWinning.text = CommonDefine.NumberToString(info.Score, true);

		goMe.SetActive(info.UserPID == AccountManager.Instance.PID);
		goOther.SetActive(info.UserPID != AccountManager.Instance.PID);

		goGold.SetActive(info.Ranking == 1);
		goSilver.SetActive(info.Ranking == 2);
		goBronze.SetActive(info.Ranking == 3);
		
		if (isInList)
		{
			// Zero-pads the rank, so rank 7 becomes "0007" and sorts between the Prev ("0000…")
			// and Next ("9999…") button rows.
			gameObject.name = string.Format("{0:0000}", info.Ranking);
		}
		else
		{
			gameObject.name = "9999";
		}
	}

	void OnClickFunction(GameObject go)
	{
		if (go == btnSlot)
		{
			m_panelProfile.SetData(m_info);
			UIPopupPanelManager.PlayPopup(m_panelProfile);
		}
	}

	void OnUserProfileTextureDelegate(bool success, Texture2D texture)
	{
		// The texture arrives through a callback, so the label is checked before use.
		if (success && texPicture != null)
		{
			texPicture.mainTexture = texture;
		}
	}
}
