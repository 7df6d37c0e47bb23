/*
 * Popup whose update button, wired once in Awake, opens a fixed store page URL through
 * Application.OpenURL.
 */
using UnityEngine;

public class PanelPopupUpdate : UIPopupPanel
{
	public GameObject btnUpdateNow;

	void Awake()
	{
		UIEventListener.Get(btnUpdateNow).onClick = OnClickFunction;
	}
	
	void GoUpdatePage()
	{
		Application.OpenURL("https://itunes.apple.com/app/id769737983?mt=8");
	}
	
	void OnClickFunction (GameObject go)
	{
		if (go == btnUpdateNow)
		{
			GoUpdatePage();
		}
	}
}
