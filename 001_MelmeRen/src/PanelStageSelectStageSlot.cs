/*
 * Drives one stage card on the stage-select screen. OnPlay, reached through the base Play, fills
 * the card from m_stageInfo, wires its buttons and sets the initial grade state: enabled, grade
 * too high or grade too low. Each Update then polls the account grade, the chip count and the
 * friends-online timestamp, and reruns the grade check, the locker refresh or the friend list only
 * when its cached value differs. Info mode switches between a front face and an info face through
 * animations, and Update hides the unused face once the animation stops. Selecting the stage
 * passes hot-deal, grade and chip checks before the selection callback runs.
 */
using UnityEngine;

public class PanelStageSelectStageSlot : PanelStageSelectStageSlotBase
{
	/// <summary>
	/// Range for the displayed online count when the real count is below maxUserCount; int
	/// Random.Range excludes the upper bound, so the label shows 50 to 499.
	/// </summary>
	private const int minUserCount = 50;
	private const int maxUserCount = 500;

#region Inspector
	public UITexture texEmblem;
	public UITexture texTitle;
	public Shader defaultShader;
	public Shader disableShader;
	public UILabel labelStageName;
	public UILabel labelPrize;
	public UILabel labelEnterChip;
	public UILabel labelOnlinePlayer;
	public UILabel labelRules;
	public Animation rulesAnimation;
	public string frame5rulesAnimationName;
	public string frame7rulesAnimationName;
	public string frame10rulesAnimationName;

	public GameObject btnSelectStage;
	public GameObject btnInfoMore;
	public GameObject btnBackInfo;
	public PanelStageSelectStageSlotInfo panelStageSelectStageSlotInfo;
	public PanelStageSelectStageSlotLocker panelStageSelectStageSlotLocker;
	public PanelStageSelectStageSlotFriend panelStageSelectStageSlotFriend;
	public Animation infoAnimation;

	public string infoAnimationIn;
	public string infoAnimationOut;

	public GameObject defaultObject;
	public GameObject disableObject;
	public GameObject upDisableObject;
	public UILabel labelDisable;

	public GameObject infoObject;
	public GameObject noInfoObject;
	public GameObject trickShotObject;
	public GameObject questionBoxObject;

	public AudioClip cannotJoinAudioClip;
#endregion

#region Private
	/// <summary>
	/// -1 differs from any non-negative count, so the first Update with a stage refreshes the
	/// online label.
	/// </summary>
	private int m_userCount = -1;
	private bool m_isInfoMode = false;
	private CommonDefine.UserGrade m_lastUserGrade = CommonDefine.UserGrade.Invalid;
	/// <summary>
	/// Set only by SetUserGradeTooLow; while true, a chip change refreshes the locker's needed-chip
	/// text.
	/// </summary>
	private bool m_isGradeTooLow = false;
	private long m_lastUserChip;
	/// <summary>
	/// Cached as an int cast of the network timestamp; a change rebuilds the friend slots.
	/// </summary>
	private int m_lastNotifyOnlineFriendsTime;
#endregion

#region Behaviour
	void Update()
	{
		if( m_stageInfo != null && ( m_stageInfo.userCount != m_userCount ) )
		{
			m_userCount = m_stageInfo.userCount;
			int userCount = m_userCount;
			// Example: a real count of 120 shows a random value from 50 to 499 that is redrawn
			// only when the real count changes; a real count of 600 shows 600.
			if( m_userCount < maxUserCount )
			{
				userCount = Random.Range( minUserCount, maxUserCount );
			}
			labelOnlinePlayer.text = Localization.instance.Get( "StageSelect_PlayerOnline", userCount );
		}

		// Both faces are active during a switch; once the in or out animation ends, the face not
		// in use is deactivated.
		if( infoAnimation.isPlaying == false )
		{
			if( m_isInfoMode && noInfoObject.activeSelf == true )
			{
				noInfoObject.SetActive( false );
			}

			if( m_isInfoMode == false && infoObject.activeSelf == true )
			{
				infoObject.SetActive( false );
			}
		}

		UpdateGrade();
		UpdateUserChip();
		UpdateFriendSlot();
	}
#endregion

#region Private
	private void UpdateGrade()
	{
		if( m_stageInfo == null )
		{
			return;
		}

		// OnPlay already ran the check once, so this reruns it only when the grade changes later.
		if( AccountManager.Instance.CurrentUserGrade != m_lastUserGrade )
		{
			UpdatePlayPossible();
		}
	}

	private void UpdateUserChip()
	{
		if( m_stageInfo == null )
		{
			return;
		}

		// UpdatePlayPossible also stores the chip count, so a grade recheck in the same frame does
		// not refresh the locker a second time here.
		if( AccountManager.Instance.Chip != m_lastUserChip )
		{
			m_lastUserChip = AccountManager.Instance.Chip;
			if( m_isGradeTooLow == true )
			{
				panelStageSelectStageSlotLocker.Play( m_stageInfo );
			}
		}
	}

	private void UpdateFriendSlot()
	{
		if( m_stageInfo == null )
		{
			return;
		}

		// The rebuild picks random friends, so it runs only when the notify time changes and not
		// every frame.
		if( m_lastNotifyOnlineFriendsTime != ( int )BKNetwork.Instance.LastNotifyOnlineFriendsTime )
		{
			if( GameManager.Instance.CurrentGameMode == CommonDefine.GameMode.Solo )
			{
				panelStageSelectStageSlotFriend.Play( m_stageInfo.id );
			}
			else
			{
				panelStageSelectStageSlotFriend.Stop();
			}
			m_lastNotifyOnlineFriendsTime = ( int )BKNetwork.Instance.LastNotifyOnlineFriendsTime;
		}
	}

	private void UpdatePlayPossible()
	{
		if( m_stageInfo == null )
		{
			return;
		}

		CommonDefine.UserGrade userGrade = AccountManager.Instance.CurrentUserGrade;
		// In PlayWithFriends mode the upper grade limit is skipped, so a higher grade can still
		// enter; the lower limit always applies. IsInGrade uses the same rule.
		if( userGrade > m_stageInfo.maxGrade && GameManager.Instance.CurrentGameMode != CommonDefine.GameMode.PlayWithFriends )
		{
			SetUserGradeTooHigh();
		}
		else if( userGrade < m_stageInfo.minGrade )
		{
			SetUserGradeTooLow();
		}
		else
		{
			SetPlayPossible();
		}
		m_lastUserGrade = userGrade;
		// Storing the chip count here keeps UpdateUserChip from calling the locker again right
		// after SetUserGradeTooLow.
		m_lastUserChip = AccountManager.Instance.Chip;
	}
#endregion

#region Protected
	protected override void OnPlay()
	{
		labelStageName.text = m_stageInfo.name;

		// Each asset is looked up by the stage's assetID plus a fixed key, "emblem" here and "bar"
		// below.
		Texture texEmblemAsset = DownloadAssetManager.Instance.GetAsset<Texture>( m_stageInfo.assetID, "emblem" );
		texEmblem.mainTexture = texEmblemAsset;

		Texture barAsset = DownloadAssetManager.Instance.GetAsset<Texture>( m_stageInfo.assetID, "bar" );
		texTitle.mainTexture = barAsset;

		labelPrize.text = Localization.instance.Get( "Number", m_stageInfo.winChip );
		labelEnterChip.text = Localization.instance.Get( "StageSelect_EnterChip", m_stageInfo.entryChip );
		labelRules.text = Localization.instance.Get( "StageSelect_Rules", m_stageInfo.maxFrame );
		if( rulesAnimation != null )
		{
			string ruleAnimName = string.Empty;
			// Only 5, 7 and 10 frame stages have a rules animation; any other count leaves the
			// name empty and nothing plays.
			switch( m_stageInfo.maxFrame )
			{
			case 5:
				ruleAnimName = frame5rulesAnimationName;
				break;
			case 7:
				ruleAnimName = frame7rulesAnimationName;
				break;
			case 10:
				ruleAnimName = frame10rulesAnimationName;
				break;
			}
			
			if( string.IsNullOrEmpty( ruleAnimName ) == false )
			{
				rulesAnimation.Play( ruleAnimName );
			}
		}

		UIEventListener.Get( btnSelectStage ).onClick += OnClickFunction;
		UIEventListener.Get( btnInfoMore ).onClick += OnClickFunction;
		UIEventListener.Get( btnBackInfo ).onClick += OnClickFunction;

		panelStageSelectStageSlotInfo.Play( m_stageInfo );

		// Both faces start active; the first Update with no info animation playing deactivates
		// whichever face the current mode does not use.
		infoObject.SetActive( true );
		noInfoObject.SetActive( true );

		UpdatePlayPossible();

		// Same choice as UpdateFriendSlot: friends are listed only in Solo mode.
		if( GameManager.Instance.CurrentGameMode == CommonDefine.GameMode.Solo )
		{
			panelStageSelectStageSlotFriend.Play( m_stageInfo.id );
		}
		else
		{
			panelStageSelectStageSlotFriend.Stop();
		}

		trickShotObject.SetActive( m_stageInfo.isTrickShot );
		questionBoxObject.SetActive( m_stageInfo.isQuestionBox );
	}

	protected override void OnChangeMode()
	{
		UpdatePlayPossible();
	}

	void PlayInfo()
	{
		infoAnimation.Play( infoAnimationIn );
		noInfoObject.SetActive( true );
		infoObject.SetActive( true );
		m_isInfoMode = true;
	}

	void BackInfo()
	{
		infoAnimation.Play( infoAnimationOut );
		noInfoObject.SetActive( true );
		infoObject.SetActive( true );
		m_isInfoMode = false;
	}

	void SetPlayPossible()
	{
		defaultObject.SetActive( true );
		disableObject.SetActive( false );
		upDisableObject.SetActive( false );

		texEmblem.shader = defaultShader;
		texTitle.shader = defaultShader;
		m_isGradeTooLow = false;
	}

	/// <summary>
	/// Grade too high: shows the disabled overlay and switches the emblem and title to
	/// disableShader.
	/// </summary>
	void SetUserGradeTooHigh()
	{
		defaultObject.SetActive( false );
		disableObject.SetActive( true );
		upDisableObject.SetActive( false );

		texEmblem.shader = disableShader;
		texTitle.shader = disableShader;
		m_isGradeTooLow = false;
	}

	/// <summary>
	/// Grade too low: keeps the normal shaders, shows the upper overlay and fills the locker with
	/// the required grade and chips.
	/// </summary>
	void SetUserGradeTooLow()
	{
		defaultObject.SetActive( false );
		disableObject.SetActive( false );
		upDisableObject.SetActive( true );

		texEmblem.shader = defaultShader;
		texTitle.shader = defaultShader;

		panelStageSelectStageSlotLocker.Play( m_stageInfo );
		m_isGradeTooLow = true;
	}

	void ClickSelectStage()
	{
		// In info mode the select button only returns to the front face and does not select.
		if( m_isInfoMode == true )
		{
			BackInfo();
		}
		else
		{
			// Only a result of 0 continues to the grade and chip checks; any other value ends the
			// click here.
			if( HotDealManager.Instance.PlayStageSelect( m_stageInfo.id ) == 0 )
			{
				if( IsInGrade() == false )
				{
					// Grade above the stage maximum opens the grade error popup; otherwise the
					// grade is below the minimum, and the chips-needed popup gets the minimum
					// grade.
					if( AccountManager.Instance.CurrentUserGrade > m_stageInfo.maxGrade )
					{
						PopupUI.Instance.OpenStageGradeErrorPopup( m_stageInfo.id );
					}
					else
					{
						PopupUI.Instance.OpenChipsNeeded( m_stageInfo.minGrade );
					}
					AudioManager.Instance.PlayAudioClip( cannotJoinAudioClip );
					return;
				}
				
				// Once the grade passes, too few chips for the stage opens the chip shop.
				if( m_stageInfo.IsPlayPossible( AccountManager.Instance.Chip ) == false )
				{
					ShopUI.Instance.OpenChipShop();
					AudioManager.Instance.PlayAudioClip( cannotJoinAudioClip );
					return;
				}

				if( m_onSelectStage != null )
				{
					m_onSelectStage( m_stageInfo );
				}
			}
		}
	}

	private bool IsInGrade()
	{
		CommonDefine.UserGrade userGrade = AccountManager.Instance.CurrentUserGrade;
		if( userGrade > m_stageInfo.maxGrade && GameManager.Instance.CurrentGameMode != CommonDefine.GameMode.PlayWithFriends )
		{
			return false;
		}
		else if( userGrade < m_stageInfo.minGrade )
		{
			return false;
		}

		return true;
	}
#endregion

#region UIEvent
	void OnClickFunction( GameObject go )
	{
		if( btnSelectStage == go )
		{
			ClickSelectStage();
		}

		if( btnInfoMore == go )
		{
			PlayInfo();
		}
		else if( btnBackInfo == go )
		{
			BackInfo();
		}
	}
#endregion
}
