/*
 * Keeps the account section of settings in sync with the Facebook login state. It polls that state
 * each frame and refreshes the email label and login button when it changes. The button starts a
 * Facebook login, and a successful login opens the friend-invite popup.
 */
using UnityEngine;

public class PanelSettingsAccount : MonoBehaviour
{
	public UILabel labelLogin;
	public GameObject btnLogin;
	
	private bool m_isFacebookLogin;
	
	void Awake()
	{
		UIEventListener.Get(btnLogin).onClick = OnClickFunction;
	}
	
	void OnEnable()
	{
		UpdateAccount();	
	}
	
	void Update()
	{
		if (m_isFacebookLogin != AccountManager.Instance.IsFacebookLogin) {
			UpdateAccount();	
		}
	}
	
	private void UpdateAccount()
	{
		m_isFacebookLogin = AccountManager.Instance.IsFacebookLogin;
		
		btnLogin.SetActive(!m_isFacebookLogin);
		
		string textEmail = string.Empty;
		
		if (m_isFacebookLogin) {
			textEmail = FacebookManager.Instance.FacebookEmail;
		} else {
			textEmail = Localization.instance.Get("Settings_NoLogin");
		}
		
		labelLogin.text = textEmail;
	}
	
	void OnClickFunction (GameObject go)
	{
		if (go == btnLogin) {
			FacebookManager.Instance.Login(OnFacebookLoginComplete);
		}
	}
	
	void OnFacebookLoginComplete (bool success) {
		if (success) {
			PopupUI.Instance.OpenInviteFriendFacebook();
		}
	}
}
