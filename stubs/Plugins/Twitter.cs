// Stand-in for the Twitter plugin (TwitterBinding, TwitterManager): no network; the login dialog logs in a user of its own once init was called, and a status update answers as Twitter does, with the posted tweet.
using System;
using System.Collections.Generic;

public static class TwitterBinding
{
    const string UserName = "twitter_user";

    static bool s_isInitialized;
    static bool s_isLoggedIn;
    static long s_tweetCount;

    public static void init(string consumerKey, string consumerSecret)
    {
        s_isInitialized = true;
    }

    public static bool isLoggedIn()
    {
        return s_isLoggedIn;
    }

    // The user accepts the login dialog.
    public static void showLoginDialog()
    {
        if (!s_isInitialized)
        {
            PluginCallbacks.Post(() => TwitterManager.Raise(TwitterManager.loginFailedEvent, "init was not called"));
            return;
        }
        PluginCallbacks.Post(() =>
        {
            s_isLoggedIn = true;
            TwitterManager.Raise(TwitterManager.loginSucceededEvent, UserName);
        });
    }

    public static void postStatusUpdate(string status)
    {
        postStatusUpdate(status, null);
    }

    public static void postStatusUpdate(string status, string pathToImage)
    {
        if (!s_isLoggedIn)
        {
            PluginCallbacks.Post(() => TwitterManager.Raise(TwitterManager.requestDidFailEvent, "not logged in"));
            return;
        }
        s_tweetCount++;
        Dictionary<string, object> tweet = new Dictionary<string, object> { { "id", s_tweetCount }, { "text", status } };
        PluginCallbacks.Post(() => TwitterManager.Raise<object>(TwitterManager.requestDidFinishEvent, tweet));
    }
}

public static class TwitterManager
{
    public static Action<string> loginSucceededEvent;
    public static Action<string> loginFailedEvent;
    public static Action<object> requestDidFinishEvent;
    public static Action<string> requestDidFailEvent;

    internal static void Raise<T>(Action<T> handlers, T value)
    {
        if (handlers != null)
            handlers(value);
    }
}
