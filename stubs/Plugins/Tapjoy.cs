// Stand-in for the Tapjoy offerwall/ads SDK (Tapjoy; an instance can serve as AdManager.TAPJOY): no ad network; the connection, the offerwall and full-screen ads are only logged.
using System.Collections.Generic;
using UnityEngine;

public class Tapjoy
{
    bool m_isConnected;

    public void InitializeTapjoy(string appId, string secretKey, Dictionary<string, string> flags)
    {
        m_isConnected = true;
        Debug.Log("Tapjoy: connected");
    }

    public void PlayOfferwall()
    {
        if (m_isConnected)
            Debug.Log("Tapjoy: offerwall shown");
    }

    public void PlayFullScreenAD()
    {
        if (m_isConnected)
            Debug.Log("Tapjoy: full-screen ad shown");
    }
}
