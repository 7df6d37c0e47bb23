/*
 * Binds the sound, push and match-challenge options to pairs of on/off checkboxes, and opens the
 * language popup from a button. Each pair is set from OptionManager when the panel is enabled, and
 * only the first checkbox of each pair forwards state changes back.
 */
using UnityEngine;

public class PanelSettingsGameOptions : MonoBehaviour
{
	public UICheckbox checkboxSound;
	public UICheckbox checkboxSoundOff;
	
	public UICheckbox checkboxPush;
	public UICheckbox checkboxPushOFf;
	
	public UICheckbox checkboxGameMatch;
	public UICheckbox checkboxGameMatchOff;
	
	public GameObject btnLanguageChange;
	
	void Awake()
	{
		UIEventListener.Get(btnLanguageChange).onClick = OnClickFunction;
	}
	
	void OnEnable()
	{
		checkboxSound.isChecked 	= OptionManager.Instance.IsSoundOn;
		checkboxSoundOff.isChecked	= !OptionManager.Instance.IsSoundOn;
		
		checkboxPush.isChecked 		= OptionManager.Instance.IsPushOn;
		checkboxPushOFf.isChecked 	= !OptionManager.Instance.IsPushOn;
		
		checkboxGameMatch.isChecked 	= OptionManager.Instance.IsBlockChallenge;
		checkboxGameMatchOff.isChecked	= !OptionManager.Instance.IsBlockChallenge;
		
		// The handlers are added after the initial values are set, so syncing the checkboxes does
		// not write the options back.
		checkboxSound.onStateChange 	+= OnSoundStateChange;
		checkboxPush.onStateChange 		+= OnPushStateChange;
		checkboxGameMatch.onStateChange += OnGameMatchStateChange;
	}
	
	void OnDisable()
	{
		// Removing the handlers on disable stops repeated enables from subscribing them more than
		// once.
		checkboxSound.onStateChange 	-= OnSoundStateChange;
		checkboxPush.onStateChange 		-= OnPushStateChange;
		checkboxGameMatch.onStateChange -= OnGameMatchStateChange;
	}
	
	private void OnSoundStateChange (bool state)
	{
		OptionManager.Instance.SetSound(state);
	}
	
	private void OnPushStateChange (bool state)
	{
		OptionManager.Instance.SetPush(state);
	}

	private void OnGameMatchStateChange (bool state)
	{
		OptionManager.Instance.SetBlockChallenge(state, true);
	}
	
	void OnClickFunction (GameObject go)
	{
		if (go == btnLanguageChange) {
			PopupUI.Instance.OpenLanguageChange();	
		}
	}
}
