/*
 * Drives the title screen as an ordered chain of states that runs from the intro through the
 * version check, resource and data loading, account checks, web login, purchase restore, game
 * server login, friend update, notices and gift boxes, ending at Connected. Each state is a row of
 * enter, per-frame update and exit delegates. NextState steps to the next row by index. States
 * without an update wait for a web, purchase or download callback to call NextState. Callbacks
 * fill shared fields such as the new-user flag, the game server address, the notice queues and the
 * gift-box queue, which later states read. Network failures drop the chain to State.None and show
 * a retry popup that restarts it from the intro.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using MiniJSON;
using BowlingKingWebCommon;
using GalnevexCommon;

public class PhaseTitle : PhaseBase
{
	private const float versionCheckDelayTime	= 0.0f;
	
	/// <summary>
	/// PlayerPrefs key for the day count on which a notice was last shown; compared with
	/// Utility.DayCount() when deciding which notices to queue.
	/// </summary>
	private const string playerpref_lastnoticetime		= "lnt";
	/// <summary>
	/// PlayerPrefs key for the notice list version that was current when a notice was last shown.
	/// </summary>
	private const string playerpref_lastnoticeversion	= "lnv";

	/// Title State
	public enum State
	{
		/// <summary>
		/// None (-1) has no row, so CurrentStateData is null and no update delegate runs while in
		/// it.
		/// </summary>
		None				= -1,
		TitleIntro			= 0,
		VersionCheck		= 1,
		LoadResource		= 2,
		LoadScript			= 3,
		WebFacebookLogin	= 4,
		CheckUserType		= 5,
		Registration		= 6,
		RequestPromotionInfo= 7,
		Login				= 8,
		InAppRestore		= 9,
		FacebookLogin		= 10,
		GameServerLogin		= 11,
		UpdateFriend		= 12,
		LoadNoticeList		= 13,
		ShowNoticeList		= 14,
		ShowGiftBox			= 15,
		Connected			= 16,
	}
	
	/// <summary>
	/// One row of the title state machine. The enter delegate runs once when NextState moves into
	/// the state. The update delegate runs every frame from Update. The exit delegate runs when
	/// NextState leaves the state. Every row built in OnInit passes null for the exit delegate.
	/// </summary>
	private class StateData
    {
		public State state = State.None;

		public VoidDelegate inDelegate = null;
		public VoidDelegate updateDelegate = null;
		public VoidDelegate outDelegate = null;

		public StateData(State _state, VoidDelegate _inDelegate, VoidDelegate _updateDelegate, VoidDelegate _outDelegate)
		{
			state = _state;
			inDelegate = _inDelegate;
			updateDelegate = _updateDelegate;
			outDelegate = _outDelegate;
		}
	}
	
	private delegate void VoidDelegate();

	/// <summary>
	/// A notice waiting to be shown: the image URL, which is also the key into the texture
	/// dictionary, the move value passed to the popup, and the forced-view flag read from the list.
	/// </summary>
	private class NoticeData
	{
		public string			url				= string.Empty;
		public CommonDefine.NoticeMove	noticeMove		= CommonDefine.NoticeMove.Invalid;
		public bool				isForcedView	= false;

		public NoticeData(string _url, CommonDefine.NoticeMove _noticeMove, bool _isForcedView)
		{
			url				= _url;
			noticeMove		= _noticeMove;
			isForcedView	= _isForcedView;
		}
	}
	
	public PanelTitle		panelTitle;
	public PanelWelcomeGift panelWelcomeGift;
	public PanelPopupNotice panelPopupNotice;
	public PanelPopupGiftbox panelPopupGiftbox;

	/// <summary>
	/// Indexed by the integer value of State, which is what m_currentStateIndex holds.
	/// </summary>
	private List<StateData> m_stateData = new List<StateData>();
	/// <summary>
	/// -1 means no active state (State.None). It is set only through ChangeState.
	/// </summary>
	private int		m_currentStateIndex			= -1;
	
	/// <summary>
	/// Set by VersionCheckCallback on success. It gates VersionCheckUpdate, so the chain does not
	/// leave VersionCheck before the login server URL has been applied.
	/// </summary>
	private bool m_isVersionCheckResponse			= false;
	/// <summary>
	/// Reset on each OnEnter, so every entry into this phase asks the server for the user type
	/// again. It stays set across a retry through PlayTitle.
	/// </summary>
	private bool m_isCheckedUserType				= false;
	/// <summary>
	/// True for an existing user or after RegistrationCallback. When set, the Registration state
	/// skips its server call.
	/// </summary>
	private bool m_isRegistered						= false;
	/// <summary>
	/// Set from the user-type response. It decides whether Update sends the player to the beginner
	/// stage or to the main menu, and whether Connected shows the welcome gift.
	/// </summary>
	private bool m_isNewUser						= false;
	
	/// <summary>
	/// Shop entry for the product currently being restored. PurchaseCompleteCallback uses it to
	/// grant the product on success.
	/// </summary>
	private CashShopInfo m_restoreShopProductInfo	= null;
	private bool m_isPurchaseRestoring				= false;
	
	/// <summary>
	/// Game server address and port taken from the login response. GameServerLogin connects with
	/// them, so Login must come before it.
	/// </summary>
	private string m_serverIP						= string.Empty;
	private int m_serverPort						= 0;

	private bool m_isLoadNoticeList					= false;
	private int m_noticeVersion	= 0;
	/// <summary>
	/// Number of distinct image URLs requested for this notice list. LoadNoticeListUpdate compares
	/// it with the texture dictionary size to know when every image callback has run.
	/// </summary>
	private int m_noticeImageRequestCount			= 0;

	/// <summary>
	/// Notice images keyed by URL. A failed download is stored as null. OnLeave destroys the
	/// textures and clears the dictionary.
	/// </summary>
	private Dictionary<string, Texture>	m_dictNoticeTexture = new Dictionary<string, Texture>();
	private Queue<NoticeData>			m_qNoticeData		= new Queue<NoticeData>();
	private Queue<AccountGiftBoxInfo>	m_qGiftBoxInfo		= new Queue<AccountGiftBoxInfo>();
	
	void Update()
	{
		// UI 패널 재생이 끝나면 다음 페이즈로 넘어간다.
		if(UIPopupPanelManager.IsProcessed)
		{
			// m_isNewUser comes from the user-type check, so a brand-new account is sent straight
			// into a one-on-one game on the beginner stage.
			if(m_isNewUser)
			{
				StageManager.Instance.SetStageIndex(ShardConfigInfo.Instance.BeginnerStageID);
				GameManager.Instance.ChangeGameMode(CommonDefine.GameMode.OneOnOne);
				PhaseManager.Instance.ChangePhase(CommonDefine.Phase.GameReady);
			}
			else
			{
				PhaseManager.Instance.ChangePhase(CommonDefine.Phase.Mainmenu);
			}
		}

		// States without an update delegate do nothing here; they advance only when their enter
		// method or a callback calls NextState.
		if(CurrentStateData != null && CurrentStateData.updateDelegate != null)
		{
			CurrentStateData.updateDelegate();
		}
	}

	/// <summary>
	/// Builds the state table once. OnEnter then starts the chain from TitleIntro through
	/// PlayTitle.
	/// </summary>
	protected override void OnInit ()
	{
		// Rows must be added in State enum order: NextState advances by index (current + 1), and
		// the list index must equal the enum value.
		m_stateData.Add(new StateData(State.TitleIntro,			TitleIntro,				TitleIntroUpdate,	null));
		m_stateData.Add(new StateData(State.VersionCheck,		VersionCheck,			VersionCheckUpdate,	null));
		m_stateData.Add(new StateData(State.LoadResource,		LoadResource,			LoadResourceUpdate,	null));
		m_stateData.Add(new StateData(State.LoadScript,			LoadScript,				null,				null));
		m_stateData.Add(new StateData(State.WebFacebookLogin,	WebFacebookLogin,		WebFacebookLoginUpdate,	null));
		m_stateData.Add(new StateData(State.CheckUserType,		CheckUserType,			null,				null));
		m_stateData.Add(new StateData(State.Registration,		Registration,			null,				null));
		m_stateData.Add(new StateData(State.RequestPromotionInfo, RequestPromotionInfo, null, null));
		m_stateData.Add(new StateData(State.Login,				Login,					null,				null));
		m_stateData.Add(new StateData(State.InAppRestore,		InAppRestore,			InAppRestoreUpdate,	null));
		m_stateData.Add(new StateData(State.FacebookLogin,		FacebookLogin,			FacebookLoginUpdate,null));
		m_stateData.Add(new StateData(State.GameServerLogin,	GameServerLogin,		GameServerLoginUpdate,	null));
		m_stateData.Add(new StateData(State.UpdateFriend,		UpdateFriend,			UpdateFriendUpdate,	null));
		m_stateData.Add(new StateData(State.LoadNoticeList,		LoadNoticeList,			LoadNoticeListUpdate,	null));
		m_stateData.Add(new StateData(State.ShowNoticeList,		ShowNoticeList,			ShowNoticeListUpdate,	null));
		m_stateData.Add(new StateData(State.ShowGiftBox,		ShowGiftBox,			ShowGiftBoxUpdate,	null));
		m_stateData.Add(new StateData(State.Connected,			Connected,				null,				null));
	}

	/// <summary>
	/// Clears the account flags before the chain starts, so values from an earlier visit to this
	/// phase cannot skip the user-type check or registration.
	/// </summary>
	protected override void OnEnter()
	{
		m_isNewUser			= false;
		m_isRegistered		= false;
		m_isCheckedUserType	= false;

		// Achievement banners are allowed on the title screen but achievement popups are held
		// back.
		AchievementUI.Instance.CanShowBanner(true);
		AchievementUI.Instance.CanShowPopup(false);

		PhaseMainmenu.SetState(PhaseMainmenu.State.Menu);
		PlayTitle();
	}
	
	/// <summary>
	/// Hides the title panel immediately and frees the notice images downloaded during this visit.
	/// </summary>
	protected override void OnLeave()
	{
		panelTitle.OutNow();

		foreach (Texture tx2dNotice in m_dictNoticeTexture.Values)
		{
			Destroy(tx2dNotice);
		}
		
		m_dictNoticeTexture.Clear();
	}
	
	/// 다음 상태로 넘어간다.
	private void NextState()
	{
		if(CurrentStateData != null)
		{
			StateData stateData = CurrentStateData;
			
			if(stateData.outDelegate != null)
			{
				stateData.outDelegate();
			}
		}
		
		// Adds one to the State value. From LoadScript (3), for example, this gives
		// WebFacebookLogin (4).
		ChangeState((State)m_currentStateIndex + 1);
		
		StateData nextStateData = CurrentStateData;
		
		if(nextStateData.inDelegate != null)
		{
			nextStateData.inDelegate();
		}
	}
	
	/// <summary>
	/// Records the state and plays its title-panel visuals. It does not run the enter delegate;
	/// NextState and PlayTitle do that.
	/// </summary>
	private void ChangeState(State state)
	{
		m_currentStateIndex = (int)state;
		panelTitle.PlayState(state);
	}

	/// <summary>
	/// Restarts the chain. TitleIntro is entered directly because NextState would step to current +
	/// 1 from whatever state is current.
	/// </summary>
	private void PlayTitle()
	{
		ChangeState(State.TitleIntro);
		TitleIntro();
	}

	/// <summary>
	/// Moving to None stops all update delegates until the no-network popup's retry calls
	/// PlayTitle.
	/// </summary>
	private void Disconnect()
	{
		ChangeState(State.None);
		PopupUI.Instance.OpenNoNetwork(OnRetryNoNetwork);
	}

	/// <summary>
	/// Null when the index is -1 (None) or past the last row, so callers check for null before
	/// using it.
	/// </summary>
	private StateData CurrentStateData
	{
		get
		{
			if(m_currentStateIndex < 0 || m_currentStateIndex >= m_stateData.Count)
			{
				return null;
			}
			
			return m_stateData[m_currentStateIndex];
		}
	}
	
	private State CurrentState
	{
		get
		{
			if(CurrentStateData == null)
			{
				return State.None;
			}
			
			return CurrentStateData.state;
		}
	}

	/// 타이틀 인트로.
	private void TitleIntro()
	{
		// Plays the title panel only if it is not already showing, so a restart through PlayTitle
		// does not play it twice.
		if(!panelTitle._activeSelf)
		{
			UIPopupPanelManager.Play(panelTitle);
		}
	}
	
	/// <summary>
	/// Leaves the intro on the first update frame after entering it.
	/// </summary>
	private void TitleIntroUpdate()
	{		
		NextState();
	}
	
	
	
	private void VersionCheck()
	{
		// Cleared first so that a repeated check, for example after a restart, waits for its own
		// response.
		m_isVersionCheckResponse = false;
		BKApi.Instance.VersionCheck(ClientVersion.WebServerVersion, ResourceManager.Instance.ResourceVersion, AccountManager.Instance.UID, VersionCheckCallback);	
	}
	
	private void VersionCheckUpdate()
	{
		// After a successful response, waits while ResourceManager is patching. For example, a
		// PatchProcess of 0.42 is shown as 42. The chain advances once patching stops.
		if(m_isVersionCheckResponse)
		{
			if(ResourceManager.Instance.IsPatching)
			{
				panelTitle.PlayResourceUpdate((int) (ResourceManager.Instance.PatchProcess * 100f));
			}
			else
			{
				NextState();
			}
		}
	}
	

	private void LoadResource()
	{
		DownloadAssetManager.Instance.Preload();
	}

	private void LoadResourceUpdate()
	{
		if(DownloadAssetManager.Instance.IsLoadComplete)
		{
			NextState();
		}
		else
		{
			// Progress is passed as a percentage; for example, a LoadProgress of 0.75 becomes 75.
			panelTitle.PlayLoadResource(DownloadAssetManager.Instance.LoadProgress * 100f);
		}
	}

	/// 스크립트 데이터 로딩.
	private void LoadScript()
	{
		// Localization and tooltip data are loaded before the other managers.
		DesignDataLocalization.Instance.Load();
		ToolTipManager.Instance.Load();
		
		AccountInfoManager.Instance.Load();
        AccountRewardManager.Instance.Load();
		AchievementInfoManager.Instance.Load();
		EquipmentInfoManager.Instance.Load();
		HotDealManager.Instance.Load();
		HurdleInfoManager.Instance.Load();
		RankManager.Instance.Load();
		RouletteInfoManager.Instance.Load();
        ShardConfigInfo.Instance.Load();
		ShopInfoManager.Instance.Load();
		SlotMachineInfoManager.Instance.Load();
		StageInfoManager.Instance.Load();
        QuestionBoxInfoManager.Instance.Load();
        MissionManager.Instance.Load();

		// The store is set up with the product ids from ShopInfoManager, so it must come after
		// ShopInfoManager has loaded.
		InAppManager.Instance.Init("com.pnixgames.bowlingking", ShopInfoManager.Instance.GetStoreProductIds());

		BowlingPinAssetManager.Instance.Init();
		
		// Every load here is called synchronously, so the chain moves on without waiting a frame.
		NextState();
	}

	private void WebFacebookLogin()
	{
		// Advances at once from the enter method, so the chain moves on without waiting on
		// FacebookManager.
		NextState();
	}
	
	private void WebFacebookLoginUpdate()
	{
		if(FacebookManager.Instance.IsLoggedIn)
		{
			NextState();
		}
	}

	/// <summary>
	/// With the type already known, for example after a retry, this passes straight on. Otherwise
	/// CheckUserTypeCallback advances the chain.
	/// </summary>
	private void CheckUserType()
	{
		if(m_isCheckedUserType)
		{
			NextState();
		}
		else
		{
			BKApi.Instance.CheckUserType(AccountManager.Instance.UID,
				CheckUserTypeCallback);
		}
	}

	/// <summary>
	/// An existing user skips the server call. A new user registers, and RegistrationCallback
	/// advances the chain.
	/// </summary>
	private void Registration()
	{
		if(m_isRegistered)
		{
			NextState();
		}
		else
		{
			BKApi.Instance.Registration(RegistrationCallback);
		}
	}

	/// <summary>
	/// Promotion info is only requested for a Facebook-logged-in user, and its callback advances
	/// the chain whether or not the request succeeds.
	/// </summary>
	private void RequestPromotionInfo()
	{
		if(FacebookManager.Instance.IsLoggedIn)
		{
			BKApi.Instance.PromotionInfos(AccountManager.Instance.UID, FacebookManager.Instance.FacebookID, RequestPromotionInfoCallback);
		}
		else
		{
			NextState();
		}
	}

	/// <summary>
	/// LoginCallback loads the whole account and advances the chain; a failure goes to Disconnect.
	/// </summary>
	private void Login()
	{
		BKApi.Instance.Login(AccountManager.Instance.UID, LoginCallback);
	}
	
	/// <summary>
	/// Subscribes to purchase completion for the length of this state; InAppRestoreUpdate
	/// unsubscribes when it leaves.
	/// </summary>
	private void InAppRestore()
	{
		InAppManager.PurchaseCompleteEvent += PurchaseCompleteCallback;
		
		m_isPurchaseRestoring = false;
		PlayInAppRestore();
	}
	
	private void InAppRestoreUpdate()
	{
		// Leaves only when no restore is in progress and InAppManager reports no failed-validation
		// data.
		if(!m_isPurchaseRestoring && !InAppManager.Instance.IsValidationFaileData())
		{
			InAppManager.PurchaseCompleteEvent -= PurchaseCompleteCallback;
			
			NextState();
		}
	}
	
	/// <summary>
	/// Starts restoring one product from the failed-validation data. PurchaseCompleteCallback calls
	/// this again after each result, so products are restored one at a time until none remain.
	/// </summary>
	private void PlayInAppRestore()
	{
		if(InAppManager.Instance.IsValidationFaileData())
		{
			string productId = InAppManager.Instance.GetCurrentRestoreProductID();
			if(productId != null)
			{
				m_restoreShopProductInfo = ShopInfoManager.Instance.GetCashShopInfoFromProductID(productId);
				InAppManager.Instance.RestoreConsumProduct(AccountManager.Instance.UID);
				m_isPurchaseRestoring = true;
			}
		}
	}
	
	/// <summary>
	/// With a Facebook session, the account is linked on the server. Without one, this state is
	/// skipped.
	/// </summary>
	private void FacebookLogin()
	{
		if(FacebookManager.Instance.IsLoggedIn)
		{
			BKApi.Instance.LoginFacebook(AccountManager.Instance.UID,
				FacebookManager.Instance.FacebookID, FacebookManager.Instance.FacebookName, FacebookLoginCallback);
		}
		else
		{
			NextState();
		}
	}
	
	/// <summary>
	/// Advances once AccountManager reports the Facebook login, which FacebookLoginCallback sets
	/// through AccountManager.FacebookLogin.
	/// </summary>
	private void FacebookLoginUpdate()
	{
		if(AccountManager.Instance.IsFacebookLogin)
		{
			NextState();
		}
	}

	/// 게임서버 접속.
	private void GameServerLogin()
	{
		// Drops any existing connection so the login below uses the address and port from the
		// latest LoginCallback.
		if(BKNetwork.Instance.IsConnected)
		{
			BKNetwork.Instance.Disconnect();
		}
		
		BKNetwork.Instance.Connect(AccountManager.Instance.UID, m_serverIP, m_serverPort);
	}
	
	private void GameServerLoginUpdate()
	{
		// Advances once the game server login finishes. A Disconnected state shows the retry popup
		// instead.
		if(BKNetwork.Instance.IsLogin)
		{
			NextState();
		}
		else if(BKNetwork.Instance.CurrentNetState == BKNetwork.NetState.Disconnected)
		{
			Disconnect();
		}
	}

	private void UpdateFriend()
	{
		FriendManager.Instance.UpdateFriendInfo();
	}
	
	private void UpdateFriendUpdate()
	{
		if(FriendManager.Instance.IsUpdateFriendComplete)
		{
			NextState();
		}
		else if(BKNetwork.Instance.CurrentNetState == BKNetwork.NetState.Disconnected)
		{
			Disconnect();
		}
	}

	//Wait for notice load.
	private void LoadNoticeList()
	{
		// With no notice list URL configured, the notice states are passed through with empty
		// queues.
		if(string.IsNullOrEmpty(ShardConfigInfo.Instance.NoticeListUrl))
		{
			NextState();
			return;
		}

		// Cleared so LoadNoticeListUpdate waits for this request's callback.
		m_isLoadNoticeList = false;
		
		WWWManager.Instance.LoadWWWAsync(ShardConfigInfo.Instance.NoticeListUrl, NoticeListCheckCallback);
	}

	private void LoadNoticeListUpdate()
	{
		// Waits for the list and for one texture entry, including failed ones stored as null, per
		// requested image URL. The counts are only equal once every image callback has run.
		if(m_isLoadNoticeList && m_dictNoticeTexture.Count == m_noticeImageRequestCount)
		{
			NextState();
		}
	}
	
	/// <summary>
	/// Does nothing on entry; ShowNoticeListUpdate does all the work.
	/// </summary>
	private void ShowNoticeList()
	{
	}
	
	private void ShowNoticeListUpdate()
	{
		// Shows one queued notice each time the popup is closed, and advances once the queue is
		// empty.
		if(!panelPopupNotice._activeSelf)
		{
			if(m_qNoticeData.Count == 0)
			{
				NextState();
			}
			else
			{
				NoticeData noticeData = m_qNoticeData.Dequeue();
				
				Texture noticeTexture = null;
				
				m_dictNoticeTexture.TryGetValue(noticeData.url, out noticeTexture);
				
				// A notice whose image failed is stored as null and still gets a popup, just
				// without a texture being set.
				if(noticeTexture != null)
				{
					panelPopupNotice.SetTexture(noticeTexture, noticeData.noticeMove);
				}

				UIPopupPanelManager.PlayPopup(panelPopupNotice);
				
				// Records today's day count and the list version each time a notice is shown.
				// NoticeListCheckCallback compares them on the next visit.
				PlayerPrefs.SetInt(playerpref_lastnoticetime, Utility.DayCount());
				PlayerPrefs.SetInt(playerpref_lastnoticeversion, m_noticeVersion);
			}
		}
	}

	/// <summary>
	/// Does nothing on entry; ShowGiftBoxUpdate shows the boxes that LoginCallback queued.
	/// </summary>
	private void ShowGiftBox()
	{
	}

	private void ShowGiftBoxUpdate()
	{
		// Shows one gift box popup each time the popup is closed, and advances once the queue is
		// empty.
		if(!panelPopupGiftbox._activeSelf)
		{
			if(m_qGiftBoxInfo.Count == 0)
			{
				NextState();
			}
			else
			{
				AccountGiftBoxInfo info = m_qGiftBoxInfo.Dequeue();
				panelPopupGiftbox.SetGiftBoxInfo(info);
				UIPopupPanelManager.PlayPopup(panelPopupGiftbox);
			}
		}		
	}
	
	/// <summary>
	/// The last state. It has no update delegate and does not call NextState, so the chain stops
	/// here. Update's popup-manager check then moves on to the next phase.
	/// </summary>
	private void Connected()
	{
		panelTitle.Out();
		
		if(m_isNewUser)
		{
			UIPopupPanelManager.Play(panelWelcomeGift);
		}
	}




	// Client <-> Web Callback
	private void VersionCheckCallback(bool isSuccess, int errorCode, string responseData)
	{
		// On failure, errorCode 3 opens the update popup and 4 opens the maintenance popup, whose
		// OK restarts the title. Code 2 resets the resource version and restarts the chain at
		// once. Any other code shows the no-network retry popup. None of these set
		// m_isVersionCheckResponse, so VersionCheck never advances on failure.
		if (!isSuccess)
		{
			if (errorCode == 3)
			{
				PopupUI.Instance.OpenUpdatePopup();
			}
			else if (errorCode == 4)
			{
				// On code 4 the response body holds the maintenance text and its begin and end
				// times, which are passed to the popup.
				Dictionary<string,object> deserialized	= (Dictionary<string,object>)Json.Deserialize(responseData);
			
				string closedServerText		= Convert.ToString(deserialized["closedservertext"]);
				int closedServerBeginUTCTime= Convert.ToInt32(deserialized["closedserverbeginutctime"]);
				int closedServerEndUTCTime	= Convert.ToInt32(deserialized["closedserverendutctime"]);
			
				PopupUI.Instance.OpenServerMaintenance(closedServerText, closedServerBeginUTCTime, closedServerEndUTCTime, OnServerMaintenanceOk);
			}
			else if (errorCode == 2)
			{
				ResourceManager.Instance.ResetVersion();
				PlayTitle();
			}
			else
			{
				Disconnect();
			}

			return;
		}
		
		Dictionary<string,object> resultInfo	= (Dictionary<string,object>)Json.Deserialize(responseData);

		string loginServerUrl		= Convert.ToString(resultInfo["loginserverurl"]);
		int resourceVersion			= Convert.ToInt32(resultInfo["resourceversion"]);
		eServerType serverType		= (eServerType)(byte)Convert.ToInt32(resultInfo["servertype"]);

		// A patch starts only when the server's resource version is higher than the local one and
		// a file URL list is present. VersionCheckUpdate then waits on IsPatching.
		if (ResourceManager.Instance.ResourceVersion < resourceVersion)
		{
			if (resultInfo.ContainsKey("arrresourcefileurl"))
			{
				List<object> arrResourceURL = (List<object>)resultInfo["arrresourcefileurl"];
				List<string> listResourceFileURL = new List<string>();;
				
				foreach (object item in arrResourceURL)
				{
					listResourceFileURL.Add((string)item);
				}
				
				ResourceManager.Instance.ProcessPatch(serverType, resourceVersion, listResourceFileURL.ToArray());
			}
		}


		// The login server URL is applied before the response flag is set, so every later BKApi
		// call in the chain goes to that server.
		BKApi.Instance.SetBaseUrl(loginServerUrl);
		
		m_isVersionCheckResponse = true;
	}
	
	private void CheckUserTypeCallback(bool isSuccess, int errorCode, string responseData)
	{
		if(!isSuccess)
		{
			Disconnect();
			return;
		}
		
		m_isCheckedUserType = true;

		Dictionary<string,object> resultInfo	= (Dictionary<string,object>)Json.Deserialize(responseData);

		// An existing user skips registration. A new user registers, and Update later sends them
		// to the beginner stage.
		eUserType userType			= (eUserType)Convert.ToInt32(resultInfo["c02"]);
		m_isRegistered				= userType == eUserType.eUserType_Existing;
		m_isNewUser					= userType == eUserType.eUserType_New;

		m_isCheckedUserType			= true;
		// Advances from CheckUserType to Registration.
		NextState();
	}
	
	/// <summary>
	/// Same as CheckUserTypeCallback, but for an existing user it also takes the UID from the
	/// response and stores it in AccountManager.
	/// </summary>
	private void CheckFacebookUserTypeCallback(bool isSuccess, int errorCode, string responseData)
	{
		if(!isSuccess)
		{
			Disconnect();
			return;
		}
		
		m_isCheckedUserType = true;

		Dictionary<string,object> resultInfo	= (Dictionary<string,object>)Json.Deserialize(responseData);
		
		eUserType userType			= (eUserType)Convert.ToInt32(resultInfo["c02"]);
		m_isRegistered				= userType == eUserType.eUserType_Existing;
		m_isNewUser					= userType == eUserType.eUserType_New;
		
		if(m_isRegistered)
		{
			string uid				= Convert.ToString(resultInfo["UID"]);
			AccountManager.Instance.SetUID(uid);
		}
		
		m_isCheckedUserType			= true;
		NextState();
	}

	private void RegistrationCallback(bool isSuccess, int errorCode, string responseData)
	{
		if(!isSuccess)
		{
			Disconnect();
			return;
		}
		
		Dictionary<string,object> resultInfo	= (Dictionary<string,object>)Json.Deserialize(responseData);
		// The server-issued UID replaces the current one, so later calls such as Login use it.
		AccountManager.Instance.SetUID(Convert.ToString(resultInfo["UID"]));
		
		m_isRegistered = true;
		
		// Reports the registration event with the new UID before the chain moves on.
		Fiksu.UploadRegistrationEvent(AccountManager.Instance.UID);
		NextState();
	}

	private void RequestPromotionInfoCallback(bool isSuccess, int errorCode, string responseData)
	{
		if (isSuccess)
		{
			Dictionary<string,object> resultInfo	= (Dictionary<string,object>)Json.Deserialize(responseData);

			// Only the first promotion in the list is used.
			List<object> arrInfo = (List<object>)resultInfo["CPM_PromotionInfo"];
			if (arrInfo != null && arrInfo.Count > 0)
			{
				Dictionary<string,object> dic		= (Dictionary<string,object>)arrInfo[0];
				CPM_PromotionInfo rcv				= new CPM_PromotionInfo();
				
				rcv.PromotionKey					= Convert.ToString(dic["PromotionKey"]);
				rcv.BeginTimeSpan					= Convert.ToInt64(dic["BeginTimeSpan"]);
				rcv.EndTimeSpan						= Convert.ToInt64(dic["EndTimeSpan"]);
				rcv.ClientToUrl						= Convert.ToString(dic["ClientToUrl"]);
				rcv.ClientToImageUrl				= Convert.ToString(dic["ClientToImageUrl"]);
				rcv.ClientToOpenStores				= Convert.ToString(dic["ClientToOpenStores"]);

				CrossPromotionManager.Instance.SetPromotionInfo(rcv);
			}
		}

		// Runs on failure too, so a failed promotion request never blocks the title.
		NextState();
	}

	private void LoginCallback(bool isSuccess, int errorCode, string responseData)
	{
		if(!isSuccess)
		{
			Disconnect();
			return;
		}
		
		// ShopManager.Login runs before any of the account data below is read.
		ShopManager.Instance.Login();
		
		Dictionary<string,object> resultInfo		= (Dictionary<string,object>)Json.Deserialize(responseData);

		int token					= Convert.ToInt32(resultInfo["c06"]);
		int pid						= Convert.ToInt32(resultInfo["a02"]);
		int level					= Convert.ToInt32(resultInfo["a10"]);
		int exp						= Convert.ToInt32(resultInfo["a11"]);
		long cash					= Convert.ToInt64(resultInfo["a12"]);
		long chip					= Convert.ToInt64(resultInfo["a13"]);
		int ticket					= Convert.ToInt32(resultInfo["a15"]);
		int ladderPoint				= Convert.ToInt32(resultInfo["a14"]);
		string nickname				= Convert.ToString(resultInfo["a04"]);
		bool canPlayFreeSlotMachine	= Convert.ToBoolean(resultInfo["a28"]);
		int lifeTimeBestScore		= Convert.ToInt32(resultInfo["a30"]);
		int lifeTimeSingleShotCount	= Convert.ToInt32(resultInfo["a31"]);
		int lifeTimeMaxCombo		= Convert.ToInt32(resultInfo["a32"]);
		int lifeTimePlayTime		= Convert.ToInt32(resultInfo["a33"]);
		
		float frameTotal			= (float)Convert.ToDouble(resultInfo["a16"]);
		float strikeTotal			= (float)Convert.ToDouble(resultInfo["a17"]);
		float spareTotal			= (float)Convert.ToDouble(resultInfo["a18"]);
		int challengeWin			= Convert.ToInt32(resultInfo["a19"]);
		int challengeLose			= Convert.ToInt32(resultInfo["a20"]);
		int challengeDraw			= Convert.ToInt32(resultInfo["a21"]);
		int singleWin				= Convert.ToInt32(resultInfo["a22"]);
		int singleLose				= Convert.ToInt32(resultInfo["a23"]);
		int singleDraw				= Convert.ToInt32(resultInfo["a24"]);
		int reporterCount			= Convert.ToInt32(resultInfo["a36"]);
		int bestReportCount			= Convert.ToInt32(resultInfo["a37"]);
		int slotTotalCount			= Convert.ToInt32(resultInfo["a38"]);
		int slotTotalRewardCount	= Convert.ToInt32(resultInfo["a39"]);
		int gutterballCount			= Convert.ToInt32(resultInfo["a26"]);
		int lifeTimeSumScore		= Convert.ToInt32(resultInfo["a34"]);
		// The server value is in milliseconds and is stored in seconds; for example, 90000 becomes
		// 90.
		float remainCollectTime		= Convert.ToInt32(resultInfo["a29"]) / 1000f;

		bool isADFree				= Convert.ToBoolean(resultInfo["a05"]);
		long registrationDate		= Convert.ToInt64(resultInfo["a27"]);
		bool isRegistedFacebook		= false;
		
		// A non-empty nickname is what marks the account as registered with Facebook here.
		if(!string.IsNullOrEmpty(nickname))
		{
			isRegistedFacebook = true;
		}

		// The server's time offset in seconds is subtracted from local time. For example, an
		// offset of 30 gives the local time minus 30 seconds.
		double diffServerUTCTime = Convert.ToInt64(resultInfo["a41"]);

		AccountManager.Instance.Login(m_isNewUser, token,
		                              pid, level, exp, cash, chip, ticket, ladderPoint,
		                              canPlayFreeSlotMachine, isRegistedFacebook, isADFree,
									  DateTime.Now.AddSeconds(-diffServerUTCTime));
		
		// Lifetime play time is multiplied by 60 before it is passed on; for example, 5 becomes
		// 300.
		AccountStatisticsManager.Instance.Login(lifeTimePlayTime * 60, lifeTimeBestScore, lifeTimeMaxCombo, lifeTimeSingleShotCount, frameTotal, strikeTotal, spareTotal,
		                                        challengeWin, challengeLose, challengeDraw, singleWin, singleLose, singleDraw,
		                                        reporterCount, bestReportCount, slotTotalCount, slotTotalRewardCount,
		                                        lifeTimeSumScore, gutterballCount, registrationDate);

		AccountManager.Instance.SetRemainCollectTime(remainCollectTime);

		int inviteFriendCount = Convert.ToInt32(resultInfo["a35"]);
		AccountManager.Instance.SetInviteFriendCount(inviteFriendCount);
		
		// 볼, 핀 정보 로드
		List<object> arrBallInfo = (List<object>)resultInfo["arrballinvinfo"];
		foreach(object item in arrBallInfo)
		{
			Dictionary<string,object> itemDictionary = (Dictionary<string,object>)item;
			
			int ballItemID	= Convert.ToInt32(itemDictionary["d01"]);
			bool isEquip	= Convert.ToBoolean(itemDictionary["d02"]);
			
			// Every owned ball is added, and any marked as equipped is then made the current ball.
			EquipmentManager.Instance.AddBall(ballItemID);

			if(isEquip)
			{
				EquipmentManager.Instance.ChangeBall(ballItemID);
			}
		}
		
		List<object> arrPinInfo = (List<object>)resultInfo["arrpininvinfo"];
		foreach(object item in arrPinInfo)
		{
			Dictionary<string,object> itemDictionary	= (Dictionary<string,object>)item;

			int pinItemID	= Convert.ToInt32(itemDictionary["d01"]);
			bool isEquip	= Convert.ToBoolean(itemDictionary["d02"]);
			
			EquipmentManager.Instance.AddPin(pinItemID);
			
			if(isEquip)
			{
				EquipmentManager.Instance.ChangePin(pinItemID);
			}
		}
		
		List<object> arrConsumeItem = (List<object>)resultInfo["arrconsumeinvinfo"];
		foreach(object item in arrConsumeItem)
		{
			Dictionary<string,object> itemDictionary	= (Dictionary<string,object>)item;
			
			CommonDefine.InGameItem inGameItem = (CommonDefine.InGameItem) Convert.ToInt32(itemDictionary["d06"]);
			int itemCount = Convert.ToInt32(itemDictionary["d07"]);

			// Items that map to InGameItem.Invalid are skipped.
			if(inGameItem != CommonDefine.InGameItem.Invalid)
			{
				AccountManager.Instance.SetInGameItemCount(inGameItem, itemCount);
			}
		}
		
		// 자동보급 데이터.
		List<object> arrAutoReward = (List<object>)resultInfo["arrrewardinfo"];
		foreach(object item in arrAutoReward)
		{
			Dictionary<string,object> itemDictionary	= (Dictionary<string,object>)item;
			
			CommonDefine.RewardType rewardType = (CommonDefine.RewardType) Convert.ToInt32(itemDictionary["d10"]);
			int rewardCount = Convert.ToInt32(itemDictionary["d11"]);

			AccountRewardManager.Instance.SetRewardInfo(rewardType, rewardCount);
		}
		
		List<object> arrPeriodicReward = (List<object>)resultInfo["arrperiodicrewardinfo"];
		foreach(object item in arrPeriodicReward)
		{
			Dictionary<string,object> itemDictionary	= (Dictionary<string,object>)item;
			
			CommonDefine.PeriodicRewardType periodicRewardType = (CommonDefine.PeriodicRewardType) Convert.ToInt32(itemDictionary["d20"]);
			int periodicRewardValue1 = Convert.ToInt32(itemDictionary["d21"]);
			int periodicRewardValue2 = Convert.ToInt32(itemDictionary["d22"]);

			AccountRewardManager.Instance.SetPeriodicRewardInfo(periodicRewardType, periodicRewardValue1, periodicRewardValue2);
		}
		
		// 달성도 복구 처리는 업적 매니저가 위에서 로드된 후에 진행되어야 한다.
		List<object> arrCompleteAchievementList = (List<object>)resultInfo["arrcompleteachievementinfo"];
		// Completion indices are collected and handed to AchievementManager in one array.
		List<int> completeIndexList = new List<int>();
		foreach(object item in arrCompleteAchievementList)
		{
			Dictionary<string,object> itemDictionary	= (Dictionary<string,object>)item;
			
			completeIndexList.Add(Convert.ToInt32(itemDictionary["d12"]));
		}
		
		AchievementManager.Instance.LoadCompleteAchievementList(completeIndexList.ToArray());
		
		// 친구초대 목록.
		List<object> arrInvitedFriends = (List<object>)resultInfo["arrinvitedfbfriendsinfo"];
		foreach(object item in arrInvitedFriends)
		{
			Dictionary<string,object> itemDictionary	= (Dictionary<string,object>) item;

			string facebookId = Convert.ToString(itemDictionary["a04"]);
			AccountManager.Instance.AddInvitedFriend(facebookId, false);
		}
		
		// 게임 내 원타임 상품
		List<object> arrOneTimePurchase = (List<object>)resultInfo["arronetimepurchaseinfo"];
		foreach(object item in arrOneTimePurchase)
		{
			Dictionary<string,object> itemDictionary	= (Dictionary<string,object>)item;

			int productId = Convert.ToInt32(itemDictionary["ProductID"]);
			ShopManager.Instance.AddOneTimePurchase(productId);
		}
		
		
		List<object> arrSchedeuldProduct = (List<object>)resultInfo["arrscheduledprodcutinfo"];
		foreach(object item in arrSchedeuldProduct)
		{
			Dictionary<string,object> itemDictionary	= (Dictionary<string,object>)item;

			int productId = Convert.ToInt32(itemDictionary["ProductID"]);
			long remainTimeSpan = Convert.ToInt64(itemDictionary["d23"]);

			ShopInfoManager.Instance.ProductRemainTime(productId, remainTimeSpan);
		}

		// Saved for GameServerLogin, which comes a few states later.
		m_serverIP						= Convert.ToString(resultInfo["c10"]);
		m_serverPort					= Convert.ToInt32(resultInfo["c11"]);

		// The frame send delay is only set when the response includes it.
		if (resultInfo.ContainsKey("c19"))
		{
			AccountManager.Instance.SetSendFrameDelayTime(Convert.ToInt32(resultInfo["c19"]));
		}

		List<object> arrPaymenthistory = (List<object>)resultInfo["arrpaymenthistory"];
		foreach(object item in arrPaymenthistory)
		{
			Dictionary<string,object> itemDictionary	= (Dictionary<string,object>)item;
			
			ShopManager.Instance.SetPurchaseCount(Convert.ToInt32(itemDictionary["ProductID"]), Convert.ToInt32(itemDictionary["e01"]));
		}


		//보상함 정보 받기
		AccountRewardManager.Instance.ClearGiftBox();
		m_qGiftBoxInfo.Clear();
			
		if(resultInfo.ContainsKey("arrgiftboxinfo"))
		{
			List<object> arrGiftBoxData = (List<object>)resultInfo["arrgiftboxinfo"];

		    foreach (object item in arrGiftBoxData)
		    {
				Dictionary<string, object> itemDictionary = (Dictionary<string, object>)item;
				CommonDefine.GiftType giftType	= CommonDefine.GiftType.Invalid;
				int itemCount			= 0;
				long eventCode			= 0;
				string message			= string.Empty;

				// Missing fields keep their defaults: Invalid type, zero count, zero event code
				// and an empty message.
				if (itemDictionary.ContainsKey("g01"))
					giftType = (CommonDefine.GiftType)Convert.ToInt32(itemDictionary["g01"]);
				if (itemDictionary.ContainsKey("g02"))
					itemCount = Convert.ToInt32(itemDictionary["g02"]);
				if (itemDictionary.ContainsKey("g03"))
					eventCode = Convert.ToInt64(itemDictionary["g03"]);
				if (itemDictionary.ContainsKey("g04"))
					message = Convert.ToString(itemDictionary["g04"]);

				AccountRewardManager.Instance.AddGiftBox(giftType, itemCount, eventCode, message);
				// Each gift box is both stored in AccountRewardManager and queued for
				// ShowGiftBoxUpdate to show on the title screen.
				m_qGiftBoxInfo.Enqueue(new AccountGiftBoxInfo(giftType, itemCount, eventCode, message));
		    }
		}

		// 업적 최근 클리어 번호 동기화.
		int lastClearAchievementID			= Convert.ToInt32(resultInfo["d24"]);
		MissionManager.Instance.SetClearProgress(lastClearAchievementID);
		// 업적 갱신 주기 동기화.
		float lastProgressRefreshTime		= Convert.ToInt32(resultInfo["d25"]);
		MissionManager.Instance.SetProgressRefreshTime(lastProgressRefreshTime);

		// 옵션 정보를 로드 합니다.
		if (resultInfo.ContainsKey("arroptioninfo"))
		{
			List<object> arrOption = (List<object>)resultInfo["arroptioninfo"];
			foreach(object item in arrOption)
			{
				Dictionary<string,object> itemDictionary	= (Dictionary<string,object>)item;
				
				int optionId	= Convert.ToInt32(itemDictionary["d26"]);
				string setting	= Convert.ToString(itemDictionary["d27"]);
				
				OptionManager.Instance.SetOption(optionId, setting);
			}
		}

		// Advances from Login to InAppRestore.
		NextState();
	}

	private void FacebookLoginCallback(bool isSuccess, int errorCode, string responseData)
	{
		// A failed Facebook link does not stop the title; the chain moves on.
		if(!isSuccess)
		{
			NextState();
			return;
		}
		
		Dictionary<string,object> dic = (Dictionary<string,object>)Json.Deserialize(responseData);
		
		string uid = Convert.ToString(dic["UID"]);

		// The chain advances here only when AccountManager accepts the Facebook login. Otherwise
		// FacebookLoginUpdate keeps polling AccountManager.IsFacebookLogin.
		if(AccountManager.Instance.FacebookLogin(false, uid, FacebookManager.Instance.FacebookID, FacebookManager.Instance.FacebookName))
		{
			NextState();
		}
	}

	private void PurchaseCompleteCallback(bool isSuccess, int errorCode, string responseData)
	{
		// Grants the restored product only when the restore succeeded and its shop entry was
		// found.
		if(m_restoreShopProductInfo != null && isSuccess)
		{
			ShopManager.Instance.PurchaseComplete(m_restoreShopProductInfo, 0, false);
		}
		
		// Clears the restoring flag, then tries the next product. If none remain,
		// InAppRestoreUpdate can leave the state.
		m_isPurchaseRestoring = false;
		
		PlayInAppRestore();
	}
	
	/// <summary>
	/// Marks the list as loaded and resets the image state before parsing. If the download fails or
	/// is empty, both counts stay at 0 and LoadNoticeListUpdate advances with no notices.
	/// </summary>
	private void NoticeListCheckCallback(WWWManager.WWWObject wwwObject)
	{
		m_isLoadNoticeList = true;
		m_dictNoticeTexture.Clear();
		m_qNoticeData.Clear();
		m_noticeImageRequestCount = 0;

		// Both values read as 0 when nothing has been stored yet.
		int lastNoticeTime = PlayerPrefs.GetInt(playerpref_lastnoticetime);
		int lastNoticeVersion = PlayerPrefs.GetInt(playerpref_lastnoticeversion);
		int curruntTime = Utility.DayCount();

		if(WWWManager.IsSuccessWWWObject(wwwObject))
		{
			string text = wwwObject.www.text;

			if(!string.IsNullOrEmpty(text))
			{
				Dictionary<string,object> resultJson = (Dictionary<string,object>)Json.Deserialize(text);
				
				if(resultJson.ContainsKey("version"))
				{
					m_noticeVersion = Convert.ToInt32(resultJson["version"]);
				}
				
				if(resultJson.ContainsKey("notice_new"))
				{
					List<object> postList = (List<object>) resultJson["notice_new"];
					
					foreach(object temp in postList)
					{
						Dictionary<string,object> postJson = (Dictionary<string,object>)temp;

						string noticeUrl				= string.Empty;
						bool isForceView				= false;
						CommonDefine.NoticeMove noticeMove	= CommonDefine.NoticeMove.Invalid;

						if(postJson.ContainsKey("url"))
						{
							noticeUrl = Convert.ToString(postJson["url"]);
						}
						
						if(postJson.ContainsKey("forceview"))
						{
							isForceView = Convert.ToBoolean(postJson["forceview"]);
						}
						
						if(postJson.ContainsKey("move"))
						{
							noticeMove = (CommonDefine.NoticeMove)Convert.ToInt32(postJson["move"]);
						}

						if(!string.IsNullOrEmpty(noticeUrl))
						{
							// A notice is queued if forced, or if the day or the list version
							// differs from the last one shown. Its image download starts at once,
							// once per URL, and is matched by URL.
							if(isForceView || curruntTime != lastNoticeTime || lastNoticeVersion != m_noticeVersion)
							{
								bool isRequested = false;
								// Checks whether an already-queued notice uses the same URL, so
								// two notices with one image cause one request and one dictionary
								// entry.
								foreach(NoticeData queued in m_qNoticeData)
								{
									if(queued.url == noticeUrl)
									{
										isRequested = true;
									}
								}
								m_qNoticeData.Enqueue(new NoticeData(noticeUrl, noticeMove, isForceView));
								if(!isRequested)
								{
									m_noticeImageRequestCount++;
									WWWManager.Instance.LoadWWWAsync(noticeUrl, NoticeImageLoadCallback);
								}
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Adds one entry per finished request, success or failure, which is what lets
	/// LoadNoticeListUpdate's counts become equal.
	/// </summary>
	private void NoticeImageLoadCallback(WWWManager.WWWObject wwwObject)
	{
		if(WWWManager.IsSuccessWWWObject(wwwObject))
		{
			// Keyed by URL; each URL is requested only once, so notices sharing a URL share the
			// image.
			m_dictNoticeTexture.Add(wwwObject.wwwPath, wwwObject.Texture);
		}
		else
		{
			// Storing null for a failure still counts as a finished request, so one bad image does
			// not hold the title in LoadNoticeList.
			m_dictNoticeTexture.Add(wwwObject.wwwPath, null);
		}
	}

	/// <summary>
	/// Retry from the no-network popup restarts the whole chain from the intro, including the
	/// version check.
	/// </summary>
	private void OnRetryNoNetwork()
	{
		PlayTitle();
	}
	
	/// <summary>
	/// OK on the maintenance popup restarts the chain, which repeats the version check.
	/// </summary>
	void OnServerMaintenanceOk()
	{
		PlayTitle();
	}
}
