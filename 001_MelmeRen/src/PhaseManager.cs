using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// The scene root: holds every phase and the scene-wide UI controllers, starts in Initialize and
/// keeps only the current phase's object active. CI has no phase class: its object is panelCI,
/// which is played while the phase lasts.
/// </summary>
public class PhaseManager : MonoBehaviour
{
	public PhaseInitialize			phaseInitialize;
	public PanelCI					panelCI;
	public PhaseTitle				phaseTitle;
	public PhaseMainmenu			phaseMainmenu;
	public PhaseGameReady			phaseGameReady;
	public PhaseGame				phaseGame;
	public PhaseGameResult			phaseGameResult;
	public PhaseSingleGameReady		phaseSingleGameReady;
	public PhaseSingleGame			phaseSingleGame;
	public PhaseSingleGameResult	phaseSingleGameResult;
	public PhaseMinigame			phaseMinigame;
	public PhaseMinigameRullet		phaseMinigameRullet;

	// Scene-wide controllers: each sets its instance in Awake.
	public PopupUI					popupUI;
	public ShopUI					shopUI;
	public PlayWithFriendsUI		playWithFriendsUI;
	public HotDealManager			hotDealManager;
	public DownloadAssetManager		downloadAssetManager;
	public AchievementUI			achievementUI;
	public ChallengeUI				challengeUI;
	public OptionManager			optionManager;
	public MissionManager			missionManager;

	public AudioClip				bgmClip;

	private static PhaseManager s_instance = null;

	private Dictionary<CommonDefine.Phase, int>	m_dictPhaseCount	= new Dictionary<CommonDefine.Phase, int>();
	private CommonDefine.Phase	m_currentPhase	= CommonDefine.Phase.Initialize;
	private CommonDefine.Phase	m_lastPhase		= CommonDefine.Phase.Initialize;
	private bool				m_isStarted		= false;

	public static PhaseManager Instance
	{
		get { return s_instance; }
	}

	public CommonDefine.Phase CurrentPhase
	{
		get { return m_currentPhase; }
	}

	public CommonDefine.Phase LastPhase
	{
		get { return m_lastPhase; }
	}

	/// <summary>
	/// How many times the current phase has been entered, this time included.
	/// </summary>
	public int CurrentPhaseCount
	{
		get
		{
			int count;
			m_dictPhaseCount.TryGetValue(m_currentPhase, out count);
			return count;
		}
	}

	void Awake()
	{
		s_instance = this;

		new BowlingGameSystem();

		// Panels wait hidden until they are played, and every phase waits for its turn.
		foreach (UIPopupPanel panel in GetComponentsInChildren<UIPopupPanel>(true))
		{
			panel.SetActive(false);
		}

		foreach (CommonDefine.Phase phase in System.Enum.GetValues(typeof(CommonDefine.Phase)))
		{
			GetPhaseObject(phase).SetActive(false);
		}
	}

	// Every Awake of the scene has run: the controllers' instances are set.
	void Start()
	{
		AudioManager.Instance.PlayAudioClip(bgmClip, true, true);

		ChangePhase(CommonDefine.Phase.Initialize);
	}

	public void ChangePhase(CommonDefine.Phase phase)
	{
		if (m_isStarted)
		{
			m_lastPhase = m_currentPhase;

			PhaseBase currentPhase = GetPhase(m_currentPhase);
			if (currentPhase != null)
			{
				currentPhase.LeavePhase();
			}
			else
			{
				panelCI.OutNow();
			}
		}

		m_isStarted		= true;
		m_currentPhase	= phase;

		int count;
		m_dictPhaseCount.TryGetValue(phase, out count);
		m_dictPhaseCount[phase] = count + 1;

		// Set before entering: the new phase may change the phase again from its OnEnter.
		PhaseBase nextPhase = GetPhase(phase);
		if (nextPhase != null)
		{
			nextPhase.EnterPhase();
		}
		else
		{
			UIPopupPanelManager.Play(panelCI);
		}
	}

	public void BGMMute(bool isMute)
	{
		if (isMute)
		{
			AudioManager.Instance.StopAudioClip(bgmClip);
		}
		else
		{
			AudioManager.Instance.PlayAudioClip(bgmClip, true, true);
		}
	}

	private PhaseBase GetPhase(CommonDefine.Phase phase)
	{
		switch (phase)
		{
		case CommonDefine.Phase.Initialize:			return phaseInitialize;
		case CommonDefine.Phase.Title:				return phaseTitle;
		case CommonDefine.Phase.Mainmenu:			return phaseMainmenu;
		case CommonDefine.Phase.GameReady:			return phaseGameReady;
		case CommonDefine.Phase.Game:				return phaseGame;
		case CommonDefine.Phase.GameResult:			return phaseGameResult;
		case CommonDefine.Phase.SingleGameReady:	return phaseSingleGameReady;
		case CommonDefine.Phase.SingleGame:			return phaseSingleGame;
		case CommonDefine.Phase.SingleGameResult:	return phaseSingleGameResult;
		case CommonDefine.Phase.Minigame:			return phaseMinigame;
		case CommonDefine.Phase.MinigameRullet:		return phaseMinigameRullet;
		}
		return null;
	}

	private GameObject GetPhaseObject(CommonDefine.Phase phase)
	{
		PhaseBase phaseBase = GetPhase(phase);
		return (phaseBase != null) ? phaseBase.gameObject : panelCI.gameObject;
	}
}
