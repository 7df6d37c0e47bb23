/*
 * Opens an achievement popup that shows the description at once and the icon only after its
 * asynchronous download succeeds.
 */
using UnityEngine;

public class PanelAchievement : UIPopupPanel
{
	public UITexture		texIcon;
	public UILabel			labelName;
	
	public void Play( AchievementInfo info )
	{
		texIcon.gameObject.SetActive(false);
		WWWManager.Instance.LoadWWWAsync( info.iconUrl, true, false, OnIconTextureCallback );
		
		labelName.text = info.description;
		
		In();
	}

	void OnIconTextureCallback( WWWManager.WWWObject wwwObject )
	{
		// A failed download or a null texture leaves the icon hidden.
		if( texIcon != null && WWWManager.IsSuccessWWWObject( wwwObject ) && wwwObject.Texture != null )
		{
			texIcon.gameObject.SetActive(true);
			texIcon.mainTexture = wwwObject.Texture;
		}
	}
}
