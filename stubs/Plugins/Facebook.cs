// Stand-in for the Facebook SDK for Unity (FB, FB.Canvas, FBResult, FBScreen, FacebookDelegate, Facebook.HttpMethod): no network; not logged in until FB.Login (kept on the device for later runs, as the SDK keeps its token), after which it answers for a user of its own with a few friends of its own; Canvas payments are never paid.
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook;
using UnityEngine;

namespace Facebook
{
    public enum HttpMethod
    {
        GET,
    }
}

public delegate void FacebookDelegate(FBResult result);

public class FBResult
{
    public string Error;
    public string Text = string.Empty;
    public Texture2D Texture;
}

public static class FBScreen
{
    public class Layout
    {
    }

    public static Layout CenterHorizontal()
    {
        return new Layout();
    }
}

public static class FB
{
    class User
    {
        public string id, name, email;
        public bool installed;
        public User(string _id, string _name, string _email, bool _installed) { id = _id; name = _name; email = _email; installed = _installed; }
    }

    // The stand-in's users, friends of each other (installed = they play the game too). This device logs in as the one
    // MELMEREN_FACEBOOK_USER names (so that two Players are two Facebook users), by default the first.
    static readonly User[] s_users =
    {
        new User("100000000000001", "Facebook User", "fbuser@example.com", true),
        new User("100000000000002", "Ann Friend", null, true),
        new User("100000000000003", "Ben Friend", null, true),
        new User("100000000000004", "Cid Friend", null, false),
        new User("100000000000005", "Dan Friend", null, false),
        new User("100000000000006", "Eve Friend", null, false),
    };
    static readonly User s_me = s_users.FirstOrDefault(u => u.id == Environment.GetEnvironmentVariable("MELMEREN_FACEBOOK_USER")) ?? s_users[0];
    static readonly User[] s_friends = s_users.Where(u => u != s_me).ToArray();
    const string SessionKey = "FB.session";
    static bool s_isLoggedIn;
    static int s_requestCount;

    public static bool IsLoggedIn { get { return s_isLoggedIn; } }

    public static string UserId { get { return s_isLoggedIn ? s_me.id : string.Empty; } }

    public static void Init(Action onInitComplete, Action<bool> onHideUnity)
    {
        // As the SDK does with its cached token, a login from an earlier run on this device is still logged in.
        if (PlayerPrefs.GetInt(SessionKey) == 1)
            s_isLoggedIn = true;
        Answer(onInitComplete);
    }

    // The user accepts the login dialog.
    public static void Login(string scope, FacebookDelegate callback)
    {
        PluginCallbacks.Post(() => { s_isLoggedIn = true; PlayerPrefs.SetInt(SessionKey, 1); });
        Answer(callback, null, MiniJSON.Json.Serialize(new Dictionary<string, object> { { "is_logged_in", true }, { "user_id", s_me.id } }));
    }

    public static void PublishInstall(FacebookDelegate callback)
    {
        Answer(callback, null, string.Empty);
    }

    // Graph API reads: "me/friends", "<id>?fields=...", "<id>/picture...".
    public static void API(string query, HttpMethod method, FacebookDelegate callback)
    {
        if (!s_isLoggedIn)
        {
            Answer(callback, "An active access token must be used to query information about the current user.", string.Empty);
            return;
        }
        string path = query.Split('?')[0];
        string[] parts = path.Split('/');
        User user = Find(parts[0]);
        if (path == "me/friends")
        {
            List<object> data = new List<object>();
            foreach (User f in s_friends)
            {
                Dictionary<string, object> d = new Dictionary<string, object> { { "id", f.id }, { "name", f.name } };
                if (f.installed)
                    d.Add("installed", true);
                data.Add(d);
            }
            Answer(callback, null, MiniJSON.Json.Serialize(new Dictionary<string, object> { { "data", data } }));
        }
        else if (parts.Length == 2 && parts[1] == "picture")
        {
            // Any user has a picture; the stand-in's are blank.
            FBResult result = new FBResult();
            result.Texture = new Texture2D(128, 128);
            Answer(callback, result);
        }
        else if (parts.Length == 1 && user != null)
        {
            Dictionary<string, object> d = new Dictionary<string, object> { { "id", user.id }, { "name", user.name } };
            if (user == s_me)
                d.Add("email", user.email);
            Answer(callback, null, MiniJSON.Json.Serialize(d));
        }
        else
        {
            Answer(callback, "Unsupported get request: " + query, string.Empty);
        }
    }

    // The user posts the feed dialog.
    public static void Feed(string toId = "", string link = "", string linkName = "", string caption = "", string description = "", string picture = "", string actionName = "", string actionLink = "", string reference = "", string source = "", FacebookDelegate callback = null)
    {
        if (!s_isLoggedIn)
        {
            Answer(callback, "The user is not logged in.", string.Empty);
            return;
        }
        s_requestCount++;
        Answer(callback, null, MiniJSON.Json.Serialize(new Dictionary<string, object> { { "post_id", (string.IsNullOrEmpty(toId) ? s_me.id : toId) + "_" + s_requestCount } }));
    }

    // The user sends the request dialog: to the ids given, else to every friend the filters allow.
    public static void AppRequest(string message, string[] to = null, string filters = "", string[] excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null)
    {
        if (!s_isLoggedIn)
        {
            Answer(callback, "The user is not logged in.", string.Empty);
            return;
        }
        IEnumerable<string> ids = to;
        if (ids == null)
        {
            IEnumerable<User> friends = s_friends;
            if (filters != null && filters.Contains("app_non_users"))
                friends = friends.Where(f => !f.installed);
            else if (filters != null && filters.Contains("app_users"))
                friends = friends.Where(f => f.installed);
            ids = friends.Select(f => f.id).Where(id => excludeIds == null || !excludeIds.Contains(id));
            if (maxRecipients.HasValue)
                ids = ids.Take(maxRecipients.Value);
        }
        s_requestCount++;
        Answer(callback, null, MiniJSON.Json.Serialize(new Dictionary<string, object> { { "request", "2000000000000" + s_requestCount }, { "to", ids.Cast<object>().ToList() } }));
    }

    public static class Canvas
    {
        // Billing: there is no payment provider, so no payment is ever made.
        public static void Pay(string productUrl, string action = "purchaseitem", int quantity = 1, int? quantityMin = null, int? quantityMax = null, string requestId = null, string pricepointsOverride = null, string testCurrency = null, FacebookDelegate callback = null)
        {
            Answer(callback, "The payment was not completed.", string.Empty);
        }

        // There is no web canvas to resize.
        public static void SetResolution(int width, int height, bool fullScreen, int preferredFullScreenWidth = 0, params FBScreen.Layout[] layoutParams)
        {
        }
    }

    static User Find(string id)
    {
        if (id == "me" || id == s_me.id)
            return s_me;
        return s_friends.FirstOrDefault(f => f.id == id);
    }

    static void Answer(FacebookDelegate callback, string error, string text)
    {
        FBResult result = new FBResult();
        result.Error = error;
        result.Text = text;
        Answer(callback, result);
    }

    static void Answer(FacebookDelegate callback, FBResult result)
    {
        if (callback != null)
            PluginCallbacks.Post(() => callback(result));
    }

    static void Answer(Action callback)
    {
        if (callback != null)
            PluginCallbacks.Post(callback);
    }
}
