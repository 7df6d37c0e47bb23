// Stand-in for the Applifier Impact video-ads SDK (Applifier; an instance can serve as AdManager.APPLIFIER): no ad network; a video is always available and a shown reward video is watched to the end, reported on a later frame.
using System;
using UnityEngine;

public class Applifier
{
    const string RewardItemKey = "default";

    public static Action<string, bool> VideoCompleteDelegate;

    public bool IsCampaignsAvailable
    {
        get { return true; }
    }

    public void ShowRewardVideo()
    {
        Debug.Log("Applifier: reward video shown");
        PluginCallbacks.Post(() =>
        {
            if (VideoCompleteDelegate != null)
                VideoCompleteDelegate(RewardItemKey, false);
        });
    }
}
