/*
 * Fills the local player's card in the single-game result: name, level, flag and profile picture.
 * The card is filled when the result popup calls Play. Clicking the card opens the player's own
 * profile popup.
 */
using UnityEngine;

public class PanelSingleResultMeProfile : MonoBehaviour
{
	public UITexture texProfile;
	public UILabel labelName;
	public UILabel labelLevel;
	
	public UITexture texFlag;

	public GameObject btnProfile;

	void Awake()
	{
		UIEventListener.Get(btnProfile).onClick = OnClickFunction;
	}
	
	public void Play()
	{
		// Name and UID are both passed in, and the returned text becomes the label.
		labelName.text = UIUtility.SetLabelTextPossible(labelName, AccountManager.Instance.Name, AccountManager.Instance.UID);

		labelLevel.text = AccountManager.Instance.Level.ToString();
		
		texFlag.mainTexture = AccountInfoManager.LoadFlagTexture(AccountManager.Instance.CountryCode);
		
		texProfile.mainTexture = AccountManager.Instance.ProfileTexture;
	}

	private void OnClickFunction(GameObject go)
	{
		if(go == btnProfile)
		{
			PopupUI.Instance.OpenMyProfilePopup();
		}
	}
}
