// Stand-in for the push-notification SDK (GCMManager): no push service; Setup only logs the user it would register, and no push ever arrives.
using UnityEngine;

public static class GCMManager
{
    public static void Setup(string userId)
    {
        Debug.Log("GCMManager: registered " + userId);
    }
}
