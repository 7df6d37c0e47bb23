/*
 * Holds the current player's account state in one lazily created instance: identity, currencies,
 * level, tutorial counts, invited friends and in-game item counts. The first read of Instance runs
 * Offline, which decrypts the saved UID from PlayerPrefs with a key that is also kept in
 * PlayerPrefs. SetUID encrypts and saves the UID again. Login copies server values in and
 * snapshots the starting currencies, while Logout resets session fields and tears down dependent
 * managers before returning to the Title phase. FacebookLogin compares the incoming UID with the
 * stored one and, on a mismatch, stores the new UID and logs out; SwitchAccount reaches it through
 * a server callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Security.Cryptography;
using MiniJSON;

public class AccountManager
{
	// Json Key
	private	const string			json_uid			= "uid";

	// Play Pref Key
	private const string			playepref_account	= "at";
	private const string			playepref_accountkey= "atk";
	private const string			playepref_tutorialplaycount	= "tc";			// 튜토리얼 플레이 횟수.
	private const string			playepref_singletutorialplaycount = "stc";	// 싱글 모드 튜토리얼 플레이 횟수.
	
	/// <summary>
	/// Starts true and is set to false by both Login and Logout; no shown code sets it back to
	/// true.
	/// </summary>
	private bool					m_isOfflineMode		= true;
	
	private int						m_tutorialPlayCount = 0;					// 튜토리얼 플레이 횟수.
	private int						m_singleTutorialPlayCount = 0;				// 싱글 모드 튜토리얼 플레이 횟수.
	private	bool					m_isLoggedIn					= false;
	private bool					m_isNewUser						= false;
	private int						m_token							= 0;
	private int						m_pid							= 0;

	private string					m_uid							= string.Empty;

	private bool					m_isFacebookProfileLoadComplete	= false;
	private int						m_level							= 0;
	private int						m_exp							= 0;
	/// <summary>
	/// Login-time snapshots of cash, chip and ticket; SetCash, SetChip and SetTicket do not touch
	/// them, so they keep the values from the last Login.
	/// </summary>
	private long					m_loginCash						= 0;
	private long					m_loginChip						= 0;
	private int						m_loginTicket					= 0;
	private long					m_cash							= 0;
	private long					m_chip							= 0;
	private int						m_ticket						= 0;
	private int						m_ladderPoint					= 0;
	private bool					m_isFacebookAccount				= false;
	private bool					m_canPlayFreeSlotMachine		= false;
	private bool					m_isOpenedSlotMachine			= false;
	/// <summary>
	/// Absolute deadline on the TimeHelper.realtimeSinceStartup clock, not a duration; at 0,
	/// IsInCollectTime is true as soon as that clock reaches 0.
	/// </summary>
	private float					m_nextCollectTime				= 0.0f;

	private Texture2D				m_profileTexture				= null;
	private string					m_facebookID					= string.Empty;
	private string					m_name							= string.Empty;
	private string					m_countryCode					= string.Empty;
	private int						m_gamePlayCount					= 0;
	private bool					m_isADFree						= false;
	private int						m_inviteFriendCount				= 0;
	private Dictionary< CommonDefine.InGameItem, int >	m_dictIngameItemCount = new Dictionary< CommonDefine.InGameItem, int >();
	private List< string >				m_listInvitedFriend				= new List< string >();
	private int						m_sendFrameDelayTime			= 0;	// 네트워크 동기화를 위한 값.
	/// <summary>
	/// Stays default(DateTime) until Login sets it, so LifeTime read before any Login spans almost
	/// the whole DateTime range.
	/// </summary>
	private System.DateTime			m_registerTime;										// 인게임 라이프 타임 계산을 위한 값.

	//----------------------------------------------------
	// AccountManager 싱글톤 선언.
	//----------------------------------------------------
	private static AccountManager s_instance	=	null;
	public static AccountManager Instance
	{
		get
		{
			if( s_instance == null )
			{
				s_instance = new AccountManager();
				// Loading runs only on first creation, so the saved UID and tutorial counts are in
				// place before any caller can read them.
				s_instance.Offline();
			}
			
			return s_instance;
		}
	}

	public void SetUID( string uid )
	{
		m_uid	=	uid;
		// The statistics manager is told before Save, so it reacts to the new UID even though it
		// is written to PlayerPrefs only afterwards.
		AccountStatisticsManager.Instance.ChangeAccount();
		Save();
	}

	/// <summary>
	/// Takes the server's login result; SetUID must run first, because the display name and the
	/// push setup both use the stored m_uid.
	/// </summary>
	public void Login( bool isNewUser, int token, int pid,
	                   int level, int exp, long cash, long chip, int ticket, int ladderPoint,
	                   bool canPlayFreeSlotMachine, bool isFacebookAccount, bool isADFree, System.DateTime registerTime )
	{
		m_isLoggedIn				=	true;
		m_isNewUser					=	isNewUser;
		m_isOfflineMode				=	false;
		
		m_isFacebookAccount			=	isFacebookAccount;
		
		m_token						=	token;
		m_pid						=	pid;
		
		// The name starts as the UID and is replaced by the Facebook name only when FacebookLogin
		// succeeds for the same UID.
		m_name						=	m_uid;
		m_level						=	level;
		m_exp						=	exp;
		m_cash						=	cash;
		m_chip						=	chip;
		m_ticket					=	ticket;
		m_loginCash					=	cash;
		m_loginChip					=	chip;
		m_loginTicket				=	ticket;
		m_ladderPoint				=	ladderPoint;
		m_canPlayFreeSlotMachine	=	canPlayFreeSlotMachine;
		m_gamePlayCount				=	0;
		m_isADFree					=	isADFree;
		m_registerTime				=	registerTime;
		
		// Passing null installs the default profile texture until a Facebook profile image
		// arrives.
		SetProfileTexture( null );
		GCMManager.Setup( m_uid );

		// Ads are switched on exactly when the account is not ad-free; ADFree later turns them off
		// for the rest of the session.
		AdManager.IsActivated		= !isADFree;
	}

	/// <summary>
	/// Clears session values but keeps m_uid, the tutorial counts, the in-game item counts and the
	/// slot machine opened flag; it ends by closing every popup and changing to the Title phase.
	/// </summary>
	public void Logout()
	{
		m_isLoggedIn				=	false;
		m_isNewUser					=	false;
		m_isOfflineMode				=	false;
		m_isFacebookAccount 		=	false;
		
		m_token						=	0;
		m_pid						=	0;
		
		m_name						=	string.Empty;
		m_level						=	0;
		m_exp						=	0;
		m_cash						=	0;
		m_chip						=	0;
		m_ticket					=	0;
		m_loginCash					=	0;
		m_loginChip					=	0;
		m_loginTicket				=	0;
		m_ladderPoint				=	0;
		m_canPlayFreeSlotMachine	=	false;
		m_facebookID				=	string.Empty;
		m_countryCode				=	string.Empty;
		m_nextCollectTime			=	0.0f;
		m_gamePlayCount				=	0;
		m_isADFree					=	false;
		
		SetProfileTexture( null );
		
		ClearInvitedFriend();

		EquipmentManager.Instance.ClearEquipment();
		AccountRewardManager.Instance.Logout();

		PlayWithFriendManager.Instance.CancelFriendBattle();
		PlayWithFriendManager.Instance.ClearRecieveFriendBattle();
		
		UIPopupPanelManager.CloseAll();
		PhaseManager.Instance.ChangePhase( CommonDefine.Phase.Title );
	}

	public bool FacebookLogin( bool isSwitchAccount, string uid, string facebookID, string name )
	{
		// On a UID mismatch the new UID is saved and the session is logged out, and the false
		// result tells the caller that no Facebook profile was applied.
		if( m_uid != uid )
		{
			SetUID( uid );
			
			Logout();
			return	false;
		}

		// The load flag is cleared before the texture request, and GetUserProfileTextureCallback
		// sets it again when the request reports back.
		m_isFacebookProfileLoadComplete	= false;
		m_isFacebookAccount				= true;
		m_facebookID					= facebookID;
		m_name							= name;
		
		FacebookManager.Instance.GetUserProfileTexture( facebookID, GetUserProfileTextureCallback );
		
		// The friend refresh and the server and cross-promotion notifications run only for a
		// switch, as in the SwitchAccountCallback path.
		if( isSwitchAccount )
		{
			FriendManager.Instance.UpdateFriendInfo();
			
			BKNetwork.Instance.NotifyFacebookLogin( facebookID, name );
			CrossPromotionManager.Instance.SendPromotionEvent( GalnevexCommon.CPM_EventType.Login );
		}

		return	true;
	}

	public void SwitchAccount()
	{
		// Needs both a game login and a Facebook login; otherwise the call does nothing.
		if( this.IsLoggedIn && FacebookManager.Instance.IsLoggedIn )
		{
			BKApi.Instance.SwitchAccount( this.UID, FacebookManager.Instance.FacebookID, FacebookManager.Instance.FacebookName, this.SwitchAccountCallback );
		}
	}

	public void SetCountryCode( string countryCode )
	{
		// Lower-cases the code, so "KR" and "kr" are stored as the same value.
		m_countryCode	= countryCode.ToLower();
	}

	public void SetRemainCollectTime( float time )
	{
		// Turns a remaining duration into a deadline: with the clock at 100 and time 30, the
		// deadline is 130, and at 110 RemainCollectTime is 20.
		m_nextCollectTime	= TimeHelper.realtimeSinceStartup + time;
	}

	public void SetSendFrameDelayTime( int second )
	{
		m_sendFrameDelayTime	= second;
	}

	public void Online()
	{

	}

	public void Offline()
	{
		Load();
	}

	public void SetChip( long chip )
	{
		// The difference is taken before the assignment: going from 1000 to 1500 chips reports
		// +500 to statistics, while the player manager gets the new total through Chip.
		long diff	= chip - m_chip;
		m_chip		= chip;
		
		AccountStatisticsManager.Instance.ChangeChip( diff );
		BowlingPlayerManager.Instance.ChangeChip( PID, Chip );
	}
	public void SetCash( long cash )
	{
		m_cash	= cash;
	}
	public void SetExp( int exp )
	{
		m_exp	= exp;
	}
	public void SetLevel( int level )
	{
		m_level					= level;
		
		// The event fires only when the level is set to exactly that level; jumping past it does
		// not fire it.
		if( level == BowlingDefine.fiksu_customevent_level)
		{
			// Jumping from below that level to above it in one call skips the event.
			Fiksu.UploadCustomEvent();
		}
	}
	public void SetTicket( int ticket )
	{
		m_ticket	= ticket;
	}
	public void SetLadderPoint( int ladderPoint )
	{
		m_ladderPoint	= ladderPoint;
	}
	public void SetInGameItemCount( CommonDefine.InGameItem item, int count )
	{
		if( m_dictIngameItemCount.ContainsKey( item ) )
		{
			m_dictIngameItemCount[item]		= count;
		}
		else
		{
			m_dictIngameItemCount.Add( item, count );
		}
	}
	/// <summary>
	/// Adds to an existing count; for an item not seen yet, the count becomes the given value.
	/// </summary>
	public void AddInGameItemCount( CommonDefine.InGameItem item, int count )
	{
		if( m_dictIngameItemCount.ContainsKey( item ) )
		{
			m_dictIngameItemCount[item]		+= count;
		}
		else
		{
			m_dictIngameItemCount.Add( item, count );
		}
	}
	
	public int GetInGameItemCount( CommonDefine.InGameItem item )
	{
		// NOTE : 되감기는 플레이어 보관 항목이 아니므로 무조건 0으로 체크하도록 함.
		if (item == CommonDefine.InGameItem.Rewind)
		{
			return 0;
		}

		if( m_dictIngameItemCount.ContainsKey( item ) )
		{
			return	m_dictIngameItemCount[item];
		}
		else
		{
			return 0;
		}
	}

	public void PlayGame()
	{
		m_gamePlayCount++;
	}

	public void EndGame()
	{
		
	}

	public void PlayTutorial()
	{
		m_tutorialPlayCount++;
		PlayerPrefs.SetInt( playepref_tutorialplaycount, m_tutorialPlayCount );
	}

	public void PlaySingleTutorial()
	{
		m_singleTutorialPlayCount++;
		PlayerPrefs.SetInt( playepref_singletutorialplaycount, m_singleTutorialPlayCount );
	}

	public void OpenSlotMachine()
	{
		m_isOpenedSlotMachine		= true;
	}

	public void PlaySlotMachine()
	{
		m_canPlayFreeSlotMachine	= false;
	}

	public void ClearInvitedFriend()
	{
		m_inviteFriendCount	= 0;
		m_listInvitedFriend.Clear();
	}

	public void SetInviteFriendCount( int inviteFriendCount )
	{
		m_inviteFriendCount	= inviteFriendCount;
	}

	/// <summary>
	/// A Facebook ID already in the list is ignored, so calling again does not raise the count
	/// twice.
	/// </summary>
	public void AddInvitedFriend( string facebookID, bool increaseCount )
	{
		if( m_listInvitedFriend.Contains( facebookID ) == false )
		{
			m_listInvitedFriend.Add( facebookID );

			if( increaseCount )
			{
				m_inviteFriendCount++;
			}
		}
	}
	
	/// <summary>
	/// Only IDs that were new are collected and reported. With {A} already stored and input [A, B,
	/// B], the report is [B] and the count rises by one. The second B is skipped because the first
	/// B was already added.
	/// </summary>
	public void AddInvitedFriend( List< string > listFacebookID, bool increaseCount )
	{
		List< string > listInvitedID = new List<string>();
		
		foreach( string facebookID in listFacebookID )
		{
			if( m_listInvitedFriend.Contains( facebookID ) == false )
			{
				listInvitedID.Add( facebookID );
				m_listInvitedFriend.Add( facebookID );
				
				if( increaseCount )
				{
					m_inviteFriendCount++;
				}
			}
		}

		// These notifications run even when no new ID was found, with an empty list and a count of
		// 0.
		BKNetwork.Instance.NotifyFacebookInviteFriends( listInvitedID );
		AnalyticsManager.Instance.InviteFriend( listInvitedID.Count );
	}


	public void ADFree()
	{
		m_isADFree					= true;
		AdManager.IsActivated		= false;
	}
	
	//----------------------------------------------------
	// 디바이스에 저장/불러오기 / 암호화 담당.
	//----------------------------------------------------
	private void Save()
	{
		// The UID is encrypted with the key from GekUIDKey and stored as Base64 text, because
		// PlayerPrefs holds strings.
		byte[]		cypherUID	= Utility.EncryptTextToMemory( m_uid, this.GekUIDKey() );
		string		enc64UID	= Convert.ToBase64String( cypherUID );

		PlayerPrefs.SetString( playepref_account, enc64UID );
	}

	private void Load()
	{
		// PlayerPrefs returns an empty string for a missing key, which leaves m_uid empty.
		string	str	= PlayerPrefs.GetString( playepref_account );
		
		if( !string.IsNullOrEmpty( str ) )
		{
			byte[]		cypherUID		= Convert.FromBase64String( str );
			m_uid						= Utility.DecryptTextFromMemory( cypherUID, GekUIDKey() );
		}
		else
		{
			m_uid						= string.Empty;
		}

		// Missing tutorial counts read as 0, because that is the PlayerPrefs default for a missing
		// int key.
		m_tutorialPlayCount					= PlayerPrefs.GetInt( playepref_tutorialplaycount );
		m_singleTutorialPlayCount			= PlayerPrefs.GetInt( playepref_singletutorialplaycount );
	}

	/// <summary>
	/// Returns the UID encryption key. It uses the stored key first and then the device identifier,
	/// and replaces an empty or shorter-than-8 value with a fixed eight-character string.
	/// </summary>
	private byte[] GekUIDKey()
	{
		string	key		= PlayerPrefs.GetString( playepref_accountkey );
		
		if( string.IsNullOrEmpty( key ) )
		{
			key		= SystemInfo.deviceUniqueIdentifier;
		}

		if( string.IsNullOrEmpty( key ) || key.Length<8 )
		{
			key			= "abcdefgh";
		}
		
		// The chosen key is written back, so later saves and loads keep using it even if the
		// device identifier changes.
		PlayerPrefs.SetString( playepref_accountkey, key );

		return	Utility.ToByteArray( key );
	}

	//----------------------------------------------------
	// Texture 상태를 일정하게 유지하기 위한 함수들.
	//----------------------------------------------------
	private void SetProfileTexture( Texture2D tex )
	{
		// Falls back to the default texture for null input, which covers both Login and Logout and
		// a profile load that returns no image.
		if( tex == null )
		{
			tex		= AccountInfoManager.Instance.DefaultProfileTexture;
		}

		m_profileTexture	= tex;
	}
	
	//----------------------------------------------------
	// Callback 함수들.
	//----------------------------------------------------
	private void GetUserProfileTextureCallback( bool success, Texture2D tex )
	{
		// The success flag is not checked: a failed load still sets the texture, which falls back
		// to the default on null, and marks loading complete.
		SetProfileTexture( tex );
		m_isFacebookProfileLoadComplete		= true;
	}

	private	void	SwitchAccountCallback( bool isSuccess, int errorCode, string responseData )
	{
		if( isSuccess )
		{
			// Reads the new UID from the response and reuses FacebookLogin as a switch, so an
			// account change there stores the UID and logs out.
			Dictionary< string, object >			dictRoot	= (Dictionary< string, object >)Json.Deserialize( responseData );
			
			string	uid										= Convert.ToString( dictRoot[ "UID" ] );
			
			FacebookLogin( true, uid, FacebookManager.Instance.FacebookID, FacebookManager.Instance.FacebookName );
		}
	}

	//----------------------------------------------------
	// Property
	//----------------------------------------------------
	public bool	IsLoggedIn									{ get { return m_isLoggedIn; } }							// 로그인 상태.
	public bool IsNewUser									{ get { return m_isNewUser; } }								// 신규유저인가?
	public bool IsOfflineMode								{ get { return m_isOfflineMode; } }							// 오프라인 상태인가?
	public bool IsFacebookAccount							{ get { return m_isFacebookAccount; } }
	public bool IsFacebookProfileLoadComplete				{ get { return m_isFacebookProfileLoadComplete; } }
	public string UID										{ get { return m_uid; } }									// Account UID
	public int Token										{ get { return m_token; } }									// 토큰.
	public int PID											{ get { return m_pid; } }									// Player ID.
	public bool IsFacebookLogin								{ get { return !string.IsNullOrEmpty( m_facebookID ); } }
	public string FacebookID								{ get { return m_facebookID; } }
	public string Name										{ get { return m_name; } }									// Player Name.
	public Texture2D ProfileTexture							{ get { return m_profileTexture; } }
	public string CountryCode								{ get { return m_countryCode; } }
	public int Level										{ get { return m_level; } }									// 레벨.
	public int Exp											{ get { return m_exp; } }									// 경험치.
	public int MaxExp										{ get { return AccountInfoManager.Instance.GetLevelMaxExp( this.Level ); } }
	public long Cash										{ get { return m_cash; } }									// 캐쉬 보유량.
	public long Chip										{ get { return m_chip; } }									// 칩 보유량.
	public int Ticket										{ get { return m_ticket; } }									// 티켓 보유량.
	public long LoginCash									{ get { return m_loginCash; } }
	public long LoginChip									{ get { return m_loginChip; } }
	public int LoginTicket									{ get { return m_loginTicket; } }
	public int LadderPoint									{ get { return m_ladderPoint; } }							// 래더 포인트.
	public CommonDefine.UserGrade CurrentUserGrade			{ get { return AccountInfoManager.Instance.GetUserGrade( m_chip ); } }
	public bool CanPlayFreeSlotMachine						{ get { return m_canPlayFreeSlotMachine; } }
	public bool IsOpenedSlotMachine							{ get { return m_isOpenedSlotMachine; } }
	/// <summary>
	/// True once the stored deadline has been reached or passed.
	/// </summary>
	public bool IsInCollectTime								{ get { return m_nextCollectTime <= TimeHelper.realtimeSinceStartup; } }
	/// <summary>
	/// Clamped at zero, so it never goes negative after the deadline has passed.
	/// </summary>
	public float RemainCollectTime							{ get { return Mathf.Max( 0.0f, m_nextCollectTime - TimeHelper.realtimeSinceStartup ); } }
	/// <summary>
	/// Counts one ticket-paid play per full MinTicket, plus one free play if available: with 7
	/// tickets, MinTicket 3 and a free play, the result is 2 + 1 = 3.
	/// </summary>
	public int MinigamePlayPossibleCount					{ get { int minigamePossibleCount = m_ticket / SlotMachineInfoManager.Instance.MinTicket; if( CanPlayFreeSlotMachine ) minigamePossibleCount++; return minigamePossibleCount; } }
	/// <summary>
	/// Integer division of cash by the roulette cost: with 250 cash and a cost of 100, the result
	/// is 2.
	/// </summary>
	public int MinigameRoulettePossibleCount				{ get { return (int)m_cash / RouletteInfoManager.Instance.NeedCash; } }
	public int GamePlayCount								{ get { return m_gamePlayCount; } }							// 게임 플레이 수.
	public int TutorialPlayCount							{ get { return m_tutorialPlayCount; } }						// 튜토리얼 플레이 횟수.
	public int SingleTutorialPlayCount						{ get { return m_singleTutorialPlayCount; } }				// 싱글 튜토리얼 플레이 횟수.
	public int InviteFriendCount							{ get { return m_inviteFriendCount; } }						// 초대한 친구 수
	/// <summary>
	/// Returns the live list, so callers that change it change this account's invited set directly.
	/// </summary>
	public List< string > InvitedFriendList					{ get { return m_listInvitedFriend; } }						// 초대한 친구 리스트
	public bool IsADFree									{ get { return m_isADFree; } }								// 광고제거여부
	public int SendFrameDelayTime							{ get { return m_sendFrameDelayTime; } }					// 네트워크 동기화를 위한 프레임 딜레이 시간.
	/// <summary>
	/// Measured against DateTime.Now, so the value grows on each read.
	/// </summary>
	public TimeSpan LifeTime 								{ get { return DateTime.Now - m_registerTime; } }			// 라이프 타임.
	public DateTime RegisterTime 							{ get { return m_registerTime; } }							// 가입일.
}
