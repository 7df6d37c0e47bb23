/// <summary>
/// The ad networks. AdMob and Chartboost ads show only while IsActivated (the account is not
/// ad-free); Applifier reward videos and the Tapjoy offerwall are the player's own choice.
/// </summary>
public class AdManager
{
	/// <summary>
	/// AdMob banner and interstitial, shown only while ads are activated (hiding always works).
	/// </summary>
	public class AdmobAd
	{
		private Admob m_admob = new Admob();

		public void CreateBanner(Admob.AdSize size, bool isSmartBanner, int horizontalPosition, int verticalPosition)
		{
			if (IsActivated) m_admob.CreateBanner(size, isSmartBanner, horizontalPosition, verticalPosition);
		}

		public void CreateBannerEx(Admob.AdSize size, bool isSmartBanner, int horizontalPosition, int verticalPosition)
		{
			if (IsActivated) m_admob.CreateBannerEx(size, isSmartBanner, horizontalPosition, verticalPosition);
		}

		public void ShowBanner()		{ if (IsActivated) m_admob.ShowBanner(); }
		public void HideBanner()		{ m_admob.HideBanner(); }
		public void CreateInstitial()	{ if (IsActivated) m_admob.CreateInstitial(); }
		public void ShowInstitial()		{ if (IsActivated) m_admob.ShowInstitial(); }
	}

	/// <summary>
	/// Chartboost interstitial, shown only while ads are activated.
	/// </summary>
	public class ChartboostAd
	{
		private Chartboost m_chartboost = new Chartboost();

		public void Show()				{ if (IsActivated) m_chartboost.Show(); }
	}

	/// <summary>
	/// False for an ad-free account.
	/// </summary>
	public static bool IsActivated = true;

	private static AdManager s_instance = null;

	private AdmobAd		m_admob			= new AdmobAd();
	private ChartboostAd	m_chartboost	= new ChartboostAd();
	private Applifier	m_applifier		= new Applifier();
	private Tapjoy		m_tapjoy		= new Tapjoy();

	public static AdManager Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = new AdManager();
			}
			return s_instance;
		}
	}

	public AdmobAd		ADMOB		{ get { return m_admob; } }
	public ChartboostAd	CHARTBOOST	{ get { return m_chartboost; } }
	public Applifier	APPLIFIER	{ get { return m_applifier; } }
	public Tapjoy		TAPJOY		{ get { return m_tapjoy; } }
}
