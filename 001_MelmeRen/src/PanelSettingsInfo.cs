/*
 * Fills the settings info section with the localized client version and an empty server label, and
 * routes the credit and contact buttons.
 */
using UnityEngine;

public class PanelSettingsInfo : MonoBehaviour
{
	public UILabel labelGameVersion;
	public UILabel labelServerUrl;
	
	public GameObject btnCredit;
	public GameObject btnQNA;
	
	void OnEnable()
	{
		labelGameVersion.text = Localization.instance.Get("Settings_GameVersion", ClientVersion.ClientVersionText);
		labelServerUrl.text = string.Empty;
		
		// Plain assignment replaces the handler, so enabling the panel again does not stack
		// clicks.
		UIEventListener.Get(btnCredit).onClick = OnClickFunction;
		UIEventListener.Get(btnQNA).onClick = OnClickFunction;
	}
	
	private void OpenQNA()
	{
		// The account UID and store type are inserted into the subject of a percent-encoded mail
		// link, which the platform then opens.
		string mail = string.Format("mailto:support%40helpdesk.example?subject=%5BContact%20Support%5D%20-%20%5B{0}%5D%20-%20%5B{1}%5D", AccountManager.Instance.UID, CommonDefine.StoreTypeString);
		Application.OpenURL(mail);
	}
	
	void OnClickFunction (GameObject go)
	{
		if (go == btnCredit) {
			PopupUI.Instance.OpenCredits();	
		} else if (go == btnQNA) {
			OpenQNA();	
		}
	}
}
