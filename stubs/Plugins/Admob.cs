// Stand-in for the AdMob ads plugin (Admob; an instance can serve as AdManager.ADMOB): no ad network; a requested interstitial arrives on a later frame (ReceivedAd); banners and shown ads are only logged.
using System;
using UnityEngine;

public class Admob
{
    public enum AdSize
    {
        Banner,
    }

    public static event Action ReceivedAd;

    bool m_isInterstitialReady;

    public void CreateBanner(AdSize size, bool isSmartBanner, int horizontalPosition, int verticalPosition)
    {
        Debug.Log("Admob: banner " + size + " created");
    }

    public void CreateBannerEx(AdSize size, bool isSmartBanner, int horizontalPosition, int verticalPosition)
    {
        CreateBanner(size, isSmartBanner, horizontalPosition, verticalPosition);
    }

    public void ShowBanner()
    {
        Debug.Log("Admob: banner shown");
    }

    public void HideBanner()
    {
        Debug.Log("Admob: banner hidden");
    }

    public void CreateInstitial()
    {
        PluginCallbacks.Post(() =>
        {
            m_isInterstitialReady = true;
            if (ReceivedAd != null)
                ReceivedAd();
        });
    }

    public void ShowInstitial()
    {
        if (!m_isInterstitialReady)
            return;
        m_isInterstitialReady = false;
        Debug.Log("Admob: interstitial shown");
    }
}
