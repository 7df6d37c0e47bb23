/*
 * Wraps AnalyticsAgent. Init opens one session with the API key, and each public method turns one
 * game action into a named event with string parameters, sent through Log. Events raised before
 * Init are dropped, not queued.
 */
using System.Collections.Generic;

/// <summary>
/// Reports the player's actions to the analytics service.
/// </summary>
public class AnalyticsManager
{
	/// <summary>
	/// Passed to StartSession once, on the first Init.
	/// </summary>
	private const string apiKey = "YOUR_ANALYTICS_API_KEY";

	private static AnalyticsManager s_instance = null;

	private bool m_isInitialized = false;

	public static AnalyticsManager Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = new AnalyticsManager();
			}
			return s_instance;
		}
	}

	public void Init()
	{
		// Later calls return here, so StartSession runs once per instance.
		if (m_isInitialized)
		{
			return;
		}

		m_isInitialized = true;
		AnalyticsAgent.StartSession(apiKey);
	}

	public void PlayGame()
	{
		// Events with no details send null as their parameter dictionary.
		Log("PlayGame", null);
	}

	public void EndGame(string stageName)
	{
		Log("EndGame", new Dictionary<string, string>() { { "Stage", stageName } });
	}

	public void PlaySlotMachine(CommonDefine.SlotMachineTicketType ticketType)
	{
		// The enum member's name is sent as text.
		Log("PlaySlotMachine", new Dictionary<string, string>() { { "Ticket", ticketType.ToString() } });
	}

	public void PlayRoulette()
	{
		Log("PlayRoulette", null);
	}

	public void InviteFriend(int count)
	{
		Log("InviteFriend", new Dictionary<string, string>() { { "Count", count.ToString() } });
	}

	public void FacebookFeed()
	{
		Log("FacebookFeed", null);
	}

	public void PurchaseShop(string productId, string productName, float price)
	{
		// Invariant culture keeps a dot as the decimal mark, e.g. "0.99", whatever the device
		// locale.
		Log("PurchaseShop", new Dictionary<string, string>() { { "ProductID", productId }, { "ProductName", productName }, { "Price", price.ToString(System.Globalization.CultureInfo.InvariantCulture) } });
	}

	public void CrossPromotion(string promotionKey, GalnevexCommon.CPM_EventType eventType)
	{
		Log("CrossPromotion", new Dictionary<string, string>() { { "PromotionKey", promotionKey }, { "Event", eventType.ToString() } });
	}

	// Events are sent only after Init (the session must be open).
	private void Log(string eventName, Dictionary<string, string> parameters)
	{
		if (m_isInitialized)
		{
			// Each event is forwarded at once with its name and parameters, without buffering
			// here.
			AnalyticsAgent.LogEvent(eventName, parameters);
		}
	}
}
