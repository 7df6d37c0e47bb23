using UnityEngine;

/// <summary>
/// The player's options and the settings popup (PanelSetting holding the account, game options
/// and info parts), a scene controller. Sound is kept on the device; push and block challenge are
/// kept by the server, which sends them with the login (arroptioninfo) and gets every change.
/// </summary>
public class OptionManager : MonoBehaviour
{
	/// <summary>
	/// The option ids of the login's arroptioninfo (d26) and of ChangeOptionReq; the setting is
	/// "1" for on, "0" for off.
	/// </summary>
	public enum OptionType
	{
		BlockChallenge	= 1,
		Push			= 2,
	}

	private const string playerprefs_sound = "os";

	public PanelSetting					panelSetting;
	public PanelSettingsAccount			panelSettingsAccount;
	public PanelSettingsGameOptions		panelSettingsGameOptions;
	public PanelSettingsInfo			panelSettingsInfo;

	private bool	m_isSoundOn			= true;
	private bool	m_isPushOn			= true;
	private bool	m_isBlockChallenge	= false;

	static OptionManager s_instance;
	public static OptionManager Instance
	{
		get { return s_instance; }
	}

	void Awake()
	{
		s_instance = this;

		// The three parts sit in the settings popup, as the scene holds them.
		panelSettingsAccount.transform.parent		= panelSetting.transform;
		panelSettingsGameOptions.transform.parent	= panelSetting.transform;
		panelSettingsInfo.transform.parent			= panelSetting.transform;
	}

	/// <summary>
	/// The back key closes the settings popup when it has the focus.
	/// </summary>
	void Update()
	{
		if (panelSetting.IsFocus && !UIPopupPanelManager.IsActiveInputDefence && InputHelper.IsPressedBackButton)
		{
			panelSetting.Out();
		}
	}

	public void Init()
	{
		SetSound(PlayerPrefs.GetInt(playerprefs_sound, 1) == 1);
	}

	public void OpenUI()
	{
		UIPopupPanelManager.PlayPopup(panelSetting);
	}

	/// <summary>
	/// An option the server kept, at login. Unknown ids are ignored.
	/// </summary>
	public void SetOption(int optionId, string setting)
	{
		switch ((OptionType)optionId)
		{
		case OptionType.BlockChallenge:	m_isBlockChallenge = setting == "1";	break;
		case OptionType.Push:			m_isPushOn = setting == "1";			break;
		}
	}

	/// <summary>
	/// Off mutes every sound; on plays the music that was playing again.
	/// </summary>
	public void SetSound(bool isOn)
	{
		m_isSoundOn = isOn;
		PlayerPrefs.SetInt(playerprefs_sound, isOn ? 1 : 0);
		AudioManager.Instance.Mute(!isOn);
	}

	public void SetPush(bool isOn)
	{
		m_isPushOn = isOn;
		BKNetwork.Instance.ChangeOptionReq((int)OptionType.Push, isOn ? "1" : "0");
	}

	/// <summary>
	/// While on, the server delivers no friend's challenge. isSendServer is false for a value the
	/// server already holds.
	/// </summary>
	public void SetBlockChallenge(bool isOn, bool isSendServer)
	{
		m_isBlockChallenge = isOn;

		if (isSendServer)
		{
			BKNetwork.Instance.ChangeOptionReq((int)OptionType.BlockChallenge, isOn ? "1" : "0");
		}
	}

	public bool IsSoundOn			{ get { return m_isSoundOn; } }
	public bool IsPushOn			{ get { return m_isPushOn; } }
	public bool IsBlockChallenge	{ get { return m_isBlockChallenge; } }
}
