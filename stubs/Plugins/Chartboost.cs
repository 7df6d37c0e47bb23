// Stand-in for the Chartboost ads SDK (an instance can serve as AdManager.CHARTBOOST): no ad network; a shown ad is only logged.
using UnityEngine;

public class Chartboost
{
    public void Show()
    {
        Debug.Log("Chartboost: interstitial shown");
    }
}
