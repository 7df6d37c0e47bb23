/*
 * Fills one player card of the challenge panel with a name, a flag and a profile picture. The
 * default picture is set first so the card is never blank while a Facebook picture loads
 * asynchronously. LoadProfile then picks the local account's picture, the fetched Facebook
 * picture, a default Facebook picture when the id is empty, or the default picture.
 */
using UnityEngine;

public class PanelChallengeAcceptPlayer : MonoBehaviour
{
	public UITexture texProfile;
	public UITexture texFlag;

	public UILabel labelName;

	public void Play( bool isMe, string uid, string name, bool isFacebookLogin, string facebookId, string countryCode )
	{
		texProfile.mainTexture = AccountInfoManager.Instance.DefaultProfileTexture;
		LoadProfile( isMe, isFacebookLogin, facebookId );

		labelName.text = name;

		texFlag.mainTexture = AccountInfoManager.LoadFlagTexture( countryCode );
	}

	private void LoadProfile( bool isMe, bool isFacebookLogin, string facebookId )
	{
		if( isMe )
		{
			texProfile.mainTexture = AccountManager.Instance.ProfileTexture;
		}
		else if( isFacebookLogin )
		{
			if( string.IsNullOrEmpty( facebookId ) )
			{
				texProfile.mainTexture = AccountInfoManager.Instance.DefaultFacebookProfileTexture;
			}
			else
			{
				FacebookManager.Instance.GetUserProfileTexture( facebookId, GetUserProfileTexture );
			}
		}
		else
		{
			texProfile.mainTexture = AccountInfoManager.Instance.DefaultProfileTexture;
		}
	}
	
	private void GetUserProfileTexture( bool success, Texture2D texture )
	{
		// A failed load falls back to the default picture.
		if( success )
		{
			texProfile.mainTexture = texture;
		}
		else
		{
			texProfile.mainTexture = AccountInfoManager.Instance.DefaultProfileTexture;
		}
	}
}
