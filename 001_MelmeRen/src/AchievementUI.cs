using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Scene controller of the achievement panels: the banner (PanelAchievement) for each cleared
/// achievement, the reward popup (PanelPopupAchievementReward) for those with a reward, and the
/// list (PanelPopupAchievementList). Each phase says whether banners and popups may show now;
/// cleared achievements wait in queues until they may.
/// </summary>
public class AchievementUI : MonoBehaviour
{
	private const float bannerShowTime = 3.0f;

	public PanelAchievement				panelAchievement;
	public PanelPopupAchievementList	panelPopupAchievementList;
	public PanelPopupAchievementReward	panelPopupAchievementReward;

	private Queue<AchievementInfo>	m_qBanner				= new Queue<AchievementInfo>();
	private Queue<AchievementInfo>	m_qPopup				= new Queue<AchievementInfo>();
	private bool					m_canShowBanner			= false;
	private bool					m_canShowPopup			= false;
	private float					m_bannerEndTime			= 0.0f;
	private AchievementInfo			m_currentPopupInfo		= null;

	static AchievementUI s_instance;
	public static AchievementUI Instance
	{
		get { return s_instance; }
	}

	void Awake()
	{
		s_instance = this;
	}

	/// <summary>
	/// Each banner stays bannerShowTime seconds; the reward popup opens one at a time when no other
	/// popup is up. The back key closes the reward popup or the list when it has the focus.
	/// </summary>
	void Update()
	{
		if (panelAchievement._activeSelf)
		{
			if (m_bannerEndTime <= TimeHelper.time)
			{
				panelAchievement.Out();
			}
		}
		else if (m_canShowBanner && m_qBanner.Count > 0)
		{
			m_bannerEndTime = TimeHelper.time + bannerShowTime;
			panelAchievement.Play(m_qBanner.Dequeue());
		}

		if (m_canShowPopup && m_currentPopupInfo == null && m_qPopup.Count > 0 && UIPopupPanelManager.CurrentLevel == 0)
		{
			m_currentPopupInfo = m_qPopup.Dequeue();
			UIPopupPanelManager.PlayPopup(panelPopupAchievementReward);
		}

		if (!UIPopupPanelManager.IsActiveInputDefence && InputHelper.IsPressedBackButton)
		{
			if (panelPopupAchievementReward.IsFocus)
			{
				panelPopupAchievementReward.Out();
			}
			else if (panelPopupAchievementList.IsFocus)
			{
				panelPopupAchievementList.Out();
			}
		}
	}

	/// <summary>
	/// From AchievementManager when an achievement is cleared.
	/// </summary>
	public void AddCompleteAchievement(AchievementInfo info)
	{
		m_qBanner.Enqueue(info);

		if (info.canRecvReward)
		{
			m_qPopup.Enqueue(info);
		}
	}

	public void CanShowBanner(bool canShow)
	{
		m_canShowBanner = canShow;
	}

	public void CanShowPopup(bool canShow)
	{
		m_canShowPopup = canShow;
	}

	public void OepnAchievementListUI()
	{
		UIPopupPanelManager.PlayPopup(panelPopupAchievementList);
	}

	/// <summary>
	/// The reward popup went out: the next one may open.
	/// </summary>
	public void ClosePopup()
	{
		m_currentPopupInfo = null;
	}

	public AchievementInfo CurrentPopupAchievementInfo
	{
		get { return m_currentPopupInfo; }
	}
}
