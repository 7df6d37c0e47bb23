/*
 * Wraps the Facebook SDK for a Unity game as a singleton that survives scene loads. It covers
 * init, login, feed posts, app-request invites, canvas payment, the friend list, and name and
 * profile-picture lookups. Most operations keep the caller's delegate in one field and call it
 * from the matching SDK callback, so a second call before the first finishes replaces the earlier
 * delegate. Name and picture lookups go into two queues that Update drains one request at a time,
 * pairing each response with the queue head. When signed in after init or login, a chain runs: the
 * cached name is read from disk, then the user's own name is fetched, then the friend list. Small
 * JSON files in the temporary cache path hold the user's name and the last day a feed was sent to
 * each friend.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Collections.Generic;
using Facebook;
using MiniJSON;

public class FacebookManager : MonoBehaviour
{
	public delegate void InitCompleteDelegate ();
	
	public delegate void LoginCompleteDelegate (bool success);
	
	public delegate void FeedCompleteDelegate (bool success);
	
	public delegate void InviteFriendCompleteDelegate (bool success, string[] inviteIds);
	
	public delegate void PayCompleteDelegate (bool success, string response);
	
	public delegate void GetFriendListDelegate (bool success);
	
	public delegate void GetUserNameCompleteDelegate (bool success, string name);
	
	public delegate void GetUserProfileTextureDelegate (bool success, Texture2D texture);
	
	#region private field

	/// <summary>
	/// JSON key shared by the name cache file and the Graph API responses for users and friends.
	/// </summary>
	private const string json_name = "name";

	/// <summary>
	/// Set only after a friend-list request succeeds and cleared on Login, so GetFriendList fetches
	/// again for a new account.
	/// </summary>
	private bool m_isFriendListLoaded = false;

	/// <summary>
	/// Guards the picture queue so only one picture request is in flight; its callback clears it.
	/// </summary>
	private bool m_isProfileLoading = false;

	private bool m_isUserNameLoading = false;

	private string m_facebookName = string.Empty;

	private string m_facebookEmail = string.Empty;

	private InitCompleteDelegate m_initCompleteDelegate = null;

	private LoginCompleteDelegate m_loginCompleteDelegate = null;

	private FeedCompleteDelegate m_feedCompleteDelegate = null;

	private InviteFriendCompleteDelegate m_inviteFriendCompleteDelegate = null;

	private PayCompleteDelegate m_payCompleteDelegate = null;

	private GetFriendListDelegate m_getFriendListDelegate = null;

	/// <summary>
	/// Friends whose list entry reports the app as installed; NoAppFriendList holds the rest.
	/// </summary>
	private List<FacebookFriend> m_appFriend = new List<FacebookFriend> ();

	private List<FacebookFriend> m_noAppFriend = new List<FacebookFriend> ();

	/// <summary>
	/// The head stays queued while its request runs and is removed in the callback, so responses
	/// pair with requests in order.
	/// </summary>
	private Queue<ProfileLoadInfo> m_qProfileLoadInfos = new Queue<ProfileLoadInfo> ();

	private Queue<UserNameLoadInfo> m_qUserNameLoadInfo = new Queue<UserNameLoadInfo> ();

	private Dictionary<string, Texture2D> m_dictProfileTexture = new Dictionary<string, Texture2D> ();

	/// <summary>
	/// Friend id to the day number of the last feed sent; values are objects because the whole
	/// dictionary is replaced by the JSON parser's output on load.
	/// </summary>
	private Dictionary<string, object> m_dictFeedDayToFriend = new Dictionary<string, object> ();

	#endregion
	#region property
	
	public bool IsLoggedIn {
		get {
			return FB.IsLoggedIn;
		}
	}
	
	public string FacebookID {
		get {
			return FB.UserId;
		}
	}

	public string FacebookName {
		get {
			return m_facebookName;
		}
	}

	public string FacebookEmail {
		get {
			return m_facebookEmail;
		}
	}
	
	public bool IsFriendListLoaded {
		get {
			return m_isFriendListLoaded;
		}
	}
	
	public List<FacebookFriend> AppFriendList {
		get {
			return m_appFriend;
		}
	}
	
	public List<FacebookFriend> NoAppFriendList {
		get {
			return m_noAppFriend;
		}
	}
	#endregion
	private class ProfileLoadInfo
	{
		public string 						facebookId;
		public GetUserProfileTextureDelegate getUserProfileTextureDelegate;
		
		public ProfileLoadInfo (string _facebookId, GetUserProfileTextureDelegate _getUserProfileTextureDelegate)
		{
			facebookId = _facebookId;
			getUserProfileTextureDelegate = _getUserProfileTextureDelegate;
		}
	}
	
	private class UserNameLoadInfo
	{
		public string 						facebookId;
		public GetUserNameCompleteDelegate	getUserNameCompleteDelegate;
		
		public UserNameLoadInfo (string _facebookId, GetUserNameCompleteDelegate _getUserNameCompleteDelegate)
		{
			facebookId = _facebookId;
			getUserNameCompleteDelegate = _getUserNameCompleteDelegate;
		}
	}

	#region Singleton:FacebookManager
	
	private static FacebookManager s_instance;
	
	/// <summary>
	/// Returns a component already in the scene if there is one, otherwise creates a persistent
	/// GameObject for it and calls Awake directly.
	/// </summary>
	public static FacebookManager Instance {
		get {
			if (s_instance == null) {
				s_instance = FindObjectOfType (typeof(FacebookManager)) as FacebookManager;
				if (s_instance == null) {
					GameObject go = new GameObject ("_FacebookManager");
					DontDestroyOnLoad (go);
					s_instance = go.AddComponent<FacebookManager> ();
					// 강제 한번 호출
					s_instance.Awake ();
				}
			}
			return s_instance;
		}
	}
	#endregion
	#region MonoBehaviour implementation
	
	private void Awake ()
	{
	}
	
	/// <summary>
	/// Each frame may start at most one queued picture request and one queued name request.
	/// </summary>
	private void Update ()
	{
		UpdateProfileLoad ();
		UpdateUserNameLoad ();
	}
	#endregion
	#region Public interface

	/// <summary>
	/// The delegate runs from OnInitComplete, or only after the name and friend-list chain when a
	/// session is already logged in.
	/// </summary>
	public void Init (InitCompleteDelegate initCompleteDelegate)
	{
		m_initCompleteDelegate = initCompleteDelegate;
		FB.Init (OnInitComplete, OnHideUnity);
	}
	
	public void FacebookPageLike ()
	{
		Application.OpenURL ("http://www.facebook.com/YOUR_PAGE_ID");
		// The like is reported to the game server one second after the page is opened, whether or
		// not the user actually likes it.
		StartCoroutine (WaitAndNotifyFacebookLikeIt ());
	}
	
	public void Login (LoginCompleteDelegate loginCompleteDelegate)
	{
		m_loginCompleteDelegate = loginCompleteDelegate;
		
		// Resetting the cache here forces the post-login chain to fetch the new account's friends
		// instead of reusing the old list.
		m_isFriendListLoaded = false;
		m_appFriend.Clear ();
		m_noAppFriend.Clear ();
		FB.Login ("email,publish_actions", OnLoginCallback);
	}
	
	public void Feed (string link, string linkName, string description, string picture, string toFacebookId, FeedCompleteDelegate feedCompleteDelegate)
	{
		m_feedCompleteDelegate = feedCompleteDelegate;

		FB.Feed (toId : toFacebookId, link : link, linkName : linkName, caption : "BowlingKing", description : description, picture : picture, actionName : string.Empty, actionLink : string.Empty, reference : string.Empty, source : string.Empty, callback : OnFeedCallback);
	}
	
	public void InviteFriend (string message, InviteFriendCompleteDelegate inviteFriendCompleteDelegate)
	{
		InviteFriend (message, null, inviteFriendCompleteDelegate);
	}
	
	public void InviteFriend (string message, string[] to, InviteFriendCompleteDelegate inviteFriendCompleteDelegate)
	{
		m_inviteFriendCompleteDelegate = inviteFriendCompleteDelegate;

		// The app_non_users filter limits the request dialog to friends who do not yet have the
		// app; a null to list lets the user choose.
		FB.AppRequest (message : message, to: to, filters: "[\"app_non_users\"]", excludeIds : null, maxRecipients: default(int?), data : string.Empty, title : string.Empty, callback : OnInviteFriendCallback);
	}
	
	public void Pay (string productId, int quantity, string requestId, PayCompleteDelegate payCompleteDelegate)
	{
		// Uses the segment after the last dot of the product id as the argument for the localized
		// URL, e.g. "a.b.item" gives "item"; with no dot, LastIndexOf returns -1 and the whole id
		// is used.
		string productUrl = Localization.instance.Get ("FacebookPay_ProductUrl", productId.Substring (productId.LastIndexOf ('.') + 1));
		
		m_payCompleteDelegate = payCompleteDelegate;
		
		FB.Canvas.Pay (productUrl : productUrl, action : "purchaseitem", quantity : quantity, quantityMin : null, quantityMax : null, requestId : requestId, pricepointsOverride : null, testCurrency : null, callback : OnPayCallback);
	}
	
	public void GetUserName (string facebookId, GetUserNameCompleteDelegate getUserNameCompleteDelegate)
	{
		// Only queued here; Update sends the request, and the delegate fires from
		// OnGetUserNameCallback.
		m_qUserNameLoadInfo.Enqueue (new UserNameLoadInfo (facebookId, getUserNameCompleteDelegate));
	}
	
	public void GetUserProfileTexture (string facebookId, GetUserProfileTextureDelegate getUserProfileTextureDelegate)
	{
		// A cached null, left by a failed load, counts as missing, so the id is queued again.
		if (m_dictProfileTexture.ContainsKey (facebookId) && m_dictProfileTexture [facebookId] != null) {
			getUserProfileTextureDelegate (true, m_dictProfileTexture [facebookId]);
		} else {
			m_qProfileLoadInfos.Enqueue (new ProfileLoadInfo (facebookId, getUserProfileTextureDelegate));
		}
	}

	public void ClearAllUserProfileTexture()
	{
		m_dictProfileTexture.Clear();
	}

	/// <summary>
	/// Linear search over app friends only; returns null for non-app friends or before the list has
	/// loaded.
	/// </summary>
	public FacebookFriend GetAppFriendInfo (string facebookId)
	{
		foreach (FacebookFriend info in m_appFriend) {
			if (info.facebookId == facebookId) {
				return info;
			}
		}
		
		return null;
	}
	#endregion
	#region Private interface

	private void GetFriendList (GetFriendListDelegate getFriendListDelegate)
	{
		// When cached, the delegate is called at once and is not stored.
		if (m_isFriendListLoaded) {
			getFriendListDelegate (true);
			return;
		}
		
		m_getFriendListDelegate = getFriendListDelegate;
		FB.API ("me/friends?fields=installed,name,id", HttpMethod.GET, OnFriendListCallback);
	}
	
	private void UpdateProfileLoad ()
	{
		if (m_isProfileLoading) {
			return;
		}
		
		if (m_qProfileLoadInfos.Count == 0) {
			return;
		}
		
		m_isProfileLoading = true;
		ProfileLoadInfo info = m_qProfileLoadInfos.Peek ();
		// Peek rather than Dequeue: the entry must stay at the head until the callback removes it.
		FB.API (info.facebookId + "/picture?g&width=128&height=128", HttpMethod.GET, OnGetUserProfileTextureCallback);
	}
	
	private void UpdateUserNameLoad ()
	{
		if (m_isUserNameLoading) {
			return;
		}
		
		if (m_qUserNameLoadInfo.Count == 0) {
			return;
		}
		
		m_isUserNameLoading = true;
		UserNameLoadInfo info = m_qUserNameLoadInfo.Peek ();
		FB.API (info.facebookId + "?fields=id,name,email", HttpMethod.GET, OnGetUserNameCallback);
	}
	
	private void Load ()
	{
		Load_UserId ();
		Load_FeedDayToFriend ();
	}
	
	/// <summary>
	/// The cache file is named after the current user id, so each account has its own name file and
	/// it is read only when that file exists and is not empty.
	/// </summary>
	private void Load_UserId ()
	{
		string filePath = GetFilePath_UserId ();
		if (File.Exists (filePath)) {
			byte[] bytes = File.ReadAllBytes (filePath);
			string json = Utility.ToString (bytes);
			
			if (!string.IsNullOrEmpty (json)) {
				LoadJson_UserId (json);
			}
		}
	}
	
	private void Save_UserId ()
	{
		// Without a session FB.UserId would give no usable file name, so nothing is written.
		if (!IsLoggedIn) {
			return;
		}
		
		string filePath = GetFilePath_UserId ();
		
		byte[] bytes = Utility.ToByteArray (MakeJson_UserId ());
		
		FileStream w = new FileStream (filePath, FileMode.Create);
		if (w != null) {
			w.Write (bytes, 0, bytes.Length);
			w.Close ();
		}
	}
	
	private void LoadJson_UserId (string json)
	{
		Dictionary<string, object> dict = (Dictionary<string, object>)Json.Deserialize (json);
		
		m_facebookName = Convert.ToString (dict [json_name]);
	}

	private string MakeJson_UserId ()
	{
		var dict = new Dictionary<string, object> ();
		
		dict.Add (json_name, FacebookName);

		return MiniJSON.Json.Serialize (dict);
	}

	/// <summary>
	/// True when no feed is recorded for the friend, or when at least the configured number of days
	/// have passed, e.g. last feed on day 100, today 103, setting 3 gives 3 &gt;= 3, so true.
	/// </summary>
	public bool CanFeedToFriend (string fid)
	{
		object dayCount;
		if (m_dictFeedDayToFriend.TryGetValue (fid, out dayCount)) {
			// Convert.ToInt32 accepts both the int stored this session and the numeric type the
			// JSON parser returns after a reload.
			return Utility.DayCount () - Convert.ToInt32 (dayCount) >= ShardConfigInfo.Instance.FeedUserDayCount;
		}
		
		return true;
	}
	
	/// <summary>
	/// Records today for the friend, then rewrites the whole dictionary to the file, replacing its
	/// previous contents.
	/// </summary>
	public void Save_FeedDayToFriend (string fid)
	{
		int dayCount = Utility.DayCount ();
		if (m_dictFeedDayToFriend.ContainsKey (fid)) {
			m_dictFeedDayToFriend [fid] = dayCount;
		} else {
			m_dictFeedDayToFriend.Add (fid, dayCount);
		}
		
		string json = MiniJSON.Json.Serialize (m_dictFeedDayToFriend);
		
		string filePath = GetFilePath_FeedDayToFriend ();
		
		byte[] bytes = Utility.ToByteArray (json);
		
		FileStream w = new FileStream (filePath, FileMode.Create);
		if (w != null) {
			w.Write (bytes, 0, bytes.Length);
			w.Close ();
		}
	}
	
	private void Load_FeedDayToFriend ()
	{
		string json = string.Empty;
		string filePath = GetFilePath_FeedDayToFriend ();
		if (File.Exists (filePath)) {
			byte[] bytes = File.ReadAllBytes (filePath);
			json = Utility.ToString (bytes);
			
			if (string.IsNullOrEmpty (json)) {
				return;
			}
		} else {
			return;
		}
		
		// The in-memory dictionary is replaced only when the file exists and has content;
		// otherwise the existing one stays.
		m_dictFeedDayToFriend = (Dictionary<string, object>)Json.Deserialize (json);
	}
	
	private IEnumerator SetResolutionFromWeb ()
	{
		WWW www = new WWW ("https://www.game-studio.example/resolution.txt");
		
		yield return www;
		
		// Defaults used when the download fails or the text does not split into exactly two
		// comma-separated parts, e.g. "800,600".
		int width = 555;
		int height = 740;
		
		if (www.error == null) {
			string text = www.text;
			
			string[] resolutions = text.Split (",".ToCharArray ());
			
			if (resolutions.Length == 2) {
				width = Convert.ToInt32 (resolutions [0]);
				height = Convert.ToInt32 (resolutions [1]);
			}
		}
		
		FB.Canvas.SetResolution (width, height, false, 0, new FBScreen.Layout[]{FBScreen.CenterHorizontal()});
	}
	
	private IEnumerator AddWebBanner ()
	{
		WWW wwwInjection = new WWW (Localization.instance.Get ("FacebookInjection_UpperBanner"));
		yield return wwwInjection;
		if (wwwInjection.error == null) {
			string injection = wwwInjection.text;
			// Runs the downloaded text as script in the hosting web page, and only when the
			// download had no error.
			Application.ExternalEval (injection);
		}
	}
	
	private string GetFilePath_UserId ()
	{
		string fileName = GetFileName_UserId ();
		
		return Path.Combine (Application.temporaryCachePath, fileName);
	}
	
	private string GetFileName_UserId ()
	{
		return FB.UserId;
	}

	private string GetFilePath_FeedDayToFriend ()
	{
		string fileName = GetFileName_FeedDayToFriend ();
		
		return Path.Combine (Application.temporaryCachePath, fileName);
	}
	
	private string GetFileName_FeedDayToFriend ()
	{
		return "FeedDayToFriend";
	}
	
	#endregion
	#region Facebook callback

	private void OnInitComplete ()
	{
		try
		{
			// Exceptions are swallowed so init always goes on to the login check and the caller's
			// delegate.
			FB.PublishInstall(null);
		}
		catch (System.Exception)
		{
		}

		if (IsLoggedIn) {
			Load ();

			// 유저 네임을 먼저 가져와서 유저 정보를 셋팅 한다.
			GetUserName (FacebookID, OnInitAndGetNameCallback);
		} else {
			if (m_initCompleteDelegate != null) {
				m_initCompleteDelegate ();
			}
		}
	}
	
	void OnHideUnity (bool isGameShown)
	{
		// Time is paused while the SDK hides the game, for example during a dialog, and resumed
		// when it is shown again.
		if (isGameShown == false) {
			TimeHelper.Pause ();
		} else {
			TimeHelper.Resume ();
		}
	}
	
	private void OnLoginCallback (FBResult result)
	{
		bool success = false;

		// The login delegate fires right away with the session state; name and friend loading go
		// on in the background and end in an account switch.
		if (IsLoggedIn) {
			success = true;
			Load ();
			
			// 로그인시에는 최우선으로 닉네임을 셋팅해 줘야 한다.
			GetUserName (FacebookID, OnLoginAndGetNameCallback);
		}

		if (m_loginCompleteDelegate != null) {

			m_loginCompleteDelegate (success);
		}
	}

	private void OnFeedCallback (FBResult result)
	{
		bool success = false;

		if (string.IsNullOrEmpty (result.Error)) {
			Dictionary<string, object> dict = (Dictionary<string, object>)Json.Deserialize (result.Text);
			// A post counts as successful when the response carries either id or post_id.
			success = dict.ContainsKey ("id") || dict.ContainsKey ("post_id");
		}

		if (m_feedCompleteDelegate != null) {

			m_feedCompleteDelegate (success);

			// Cleared so a later stray callback cannot call the same delegate twice.
			m_feedCompleteDelegate = null;
		}
		
		if (success)
		{
			AnalyticsManager.Instance.FacebookFeed();
		}
	}

	private void OnInviteFriendCallback (FBResult result)
	{
		bool success = false;
		List<string> inviteIds = new List<string> ();

		if (string.IsNullOrEmpty (result.Error)) {
			Dictionary<string, object> dict = (Dictionary<string, object>)Json.Deserialize (result.Text);
			success = dict.ContainsKey ("to");

			if (success) {
				List<object> allFriends = (List<object>)dict ["to"];
				foreach (object obj in allFriends) {
					string inviteId = (string)obj;
					inviteIds.Add (inviteId);
				}
			}
		}
		
		// Called even on failure or cancel, in which case the id list is empty.
		AccountManager.Instance.AddInvitedFriend (inviteIds, true);
		
		if (m_inviteFriendCompleteDelegate != null) {
			m_inviteFriendCompleteDelegate (success, inviteIds.ToArray ());
			
			m_inviteFriendCompleteDelegate = null;
		}
	}

	private void OnPayCallback (FBResult result)
	{
	}

	private void OnGetUserNameCallback (FBResult result)
	{
		bool success = false;
		string facebookId = string.Empty;
		string name = string.Empty;
		string email = string.Empty;
		
		// Cleared first so Update can send the next queued name request even if this one failed.
		m_isUserNameLoading = false;
		
		if (string.IsNullOrEmpty (result.Error)) {
			Dictionary<string, object> dict = (Dictionary<string, object>)Json.Deserialize (result.Text);
			
			success = dict.ContainsKey (json_name) && dict.ContainsKey ("id");

			if (success) {
				facebookId = Convert.ToString (dict ["id"]);
				name = Convert.ToString (dict [json_name]);
				
				// 유저정보 갱신시
				if (facebookId == FacebookID) {
					if (dict.ContainsKey ("email")) {
						email = Convert.ToString (dict ["email"]);
					}
					
					m_facebookName = name;
					m_facebookEmail = email;
					
					Save_UserId ();
				}
			}
		}

		if (m_qUserNameLoadInfo.Count == 0) {
			return;
		}
		
		UserNameLoadInfo info = m_qUserNameLoadInfo.Dequeue ();
		if (info.getUserNameCompleteDelegate != null) {
			// The name is empty when the request failed or the response lacked id or name.
			info.getUserNameCompleteDelegate (success, name);
			info.getUserNameCompleteDelegate = null;
		}
	}
	
	private void OnGetUserProfileTextureCallback (FBResult result)
	{
		bool success = false;
		Texture2D texture = null;
		
		m_isProfileLoading = false;
		
		if (string.IsNullOrEmpty (result.Error)) {
			
			texture = result.Texture;
			success = true;
		}

		if (m_qProfileLoadInfos.Count == 0) {
			return;
		}
		
		ProfileLoadInfo info = m_qProfileLoadInfos.Dequeue ();
		// The first result stored for an id, including a null from a failed load, is kept; later
		// results for it are not written.
		if (!m_dictProfileTexture.ContainsKey (info.facebookId)) {
			m_dictProfileTexture.Add (info.facebookId, texture);
		}

		if (info.getUserProfileTextureDelegate != null) {
			info.getUserProfileTextureDelegate (success, texture);
		}
	}

	private void OnFriendListCallback (FBResult result)
	{
		bool success = false;

		// Both lists are emptied even on error, so a failed reload leaves no friends.
		m_appFriend.Clear ();
		m_noAppFriend.Clear ();

		if (string.IsNullOrEmpty (result.Error)) {
			success = true;
			
			m_isFriendListLoaded = true;
			
			Dictionary<string, object> friends = (Dictionary<string, object>)Json.Deserialize (result.Text);
			
			if (friends.ContainsKey ("data")) {
				List<object> allFriends = (List<object>)friends ["data"];
				
				List<object> mixedBowlingFriends = new List<object> ();
				// Random shuffle: each pass takes a random remaining entry and removes it; count
				// is read once because allFriends shrinks, e.g. three entries give draws from 3,
				// then 2, then 1.
				for (int i = 0, count = allFriends.Count; i < count; i++) {
					int index = UnityEngine.Random.Range (0, allFriends.Count);
					mixedBowlingFriends.Add (allFriends [index]);
					allFriends.RemoveAt (index);
				}
				
				foreach (object obj in mixedBowlingFriends) {
					Dictionary<string, object> dict = (Dictionary<string, object>)obj;
					
					string facebookId = string.Empty;
					string name = string.Empty;
					bool isAppFriend = false;
					
					// Entries without an id or a name are skipped; a missing installed flag files
					// the friend as a non-app friend.
					if (!dict.ContainsKey ("id")) {
						continue;
					}
					
					if (!dict.ContainsKey (json_name)) {
						continue;
					}
					
					facebookId = Convert.ToString (dict ["id"]);
					name = Convert.ToString (dict [json_name]);
					
					if (dict.ContainsKey ("installed")) {
						isAppFriend = Convert.ToBoolean (dict ["installed"]);
					}

					FacebookFriend info = new FacebookFriend (facebookId, name, isAppFriend);
					if (isAppFriend) {
						m_appFriend.Add (info);
					} else {
						m_noAppFriend.Add (info);
					}
				}
			}
		}
		
		if (m_getFriendListDelegate != null) {
			m_getFriendListDelegate (success);
		}
	}
	
	private void OnInitAndGetNameCallback (bool success, string name)
	{
		GetFriendList (OnInitAndGetFriendListCallback);
	}
	
	private void OnInitAndGetFriendListCallback (bool success)
	{
		if (m_initCompleteDelegate != null) {
			m_initCompleteDelegate ();
		}
	}
	
	private void OnLoginAndGetNameCallback (bool success, string name)
	{
		GetFriendList (OnLoginAndGetFriendListCallback);
	}
	
	/// <summary>
	/// End of the login chain: the account switch starts only after name and friend list have been
	/// requested, whatever their outcome.
	/// </summary>
	private void OnLoginAndGetFriendListCallback (bool success)
	{
		AccountManager.Instance.SwitchAccount ();
	}

	private void SwitchAccountCallback (bool isSuccess, int errorCode, string responseData)
	{
		if (isSuccess) {
			Dictionary<string, object> dict = (Dictionary<string, object>)Json.Deserialize (responseData);
			
			string uid = Convert.ToString (dict ["UID"]);
			
			AccountManager.Instance.FacebookLogin (true, uid, Instance.FacebookID, Instance.FacebookName);
		}
	}

	private IEnumerator WaitAndNotifyFacebookLikeIt ()
	{
		yield return new WaitForSeconds (1f);
		
		BKNetwork.Instance.NotifyFacebookLikeIt ();
	}
	#endregion
}
