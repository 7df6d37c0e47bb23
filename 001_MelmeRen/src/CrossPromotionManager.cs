using System;

using GalnevexCommon;

/// <summary>
/// The cross promotion the server offers (PromotionInfos at the title): its banner opens in the
/// main menu while the promotion runs, and the player's login / registration through it is
/// reported.
/// </summary>
public class CrossPromotionManager
{
	private static CrossPromotionManager s_instance = null;

	private CPM_PromotionInfo m_promotionInfo = null;

	public static CrossPromotionManager Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = new CrossPromotionManager();
			}
			return s_instance;
		}
	}

	public void SetPromotionInfo(CPM_PromotionInfo info)
	{
		m_promotionInfo = info;
	}

	/// <summary>
	/// The promotion's begin and end are UTC seconds since 1970.
	/// </summary>
	private bool IsRunning
	{
		get
		{
			if (m_promotionInfo == null)
			{
				return false;
			}

			long now = (long)(DateTime.UtcNow - TimeUtility.ToDateTime(0)).TotalSeconds;
			return m_promotionInfo.BeginTimeSpan <= now && now < m_promotionInfo.EndTimeSpan;
		}
	}

	public void OpenBanner()
	{
		if (IsRunning)
		{
			PopupUI.Instance.OpenPromotionBanner(m_promotionInfo.ClientToImageUrl, m_promotionInfo.ClientToUrl);
		}
	}

	public void SendPromotionEvent(CPM_EventType eventType)
	{
		if (m_promotionInfo != null)
		{
			AnalyticsManager.Instance.CrossPromotion(m_promotionInfo.PromotionKey, eventType);
		}
	}
}
