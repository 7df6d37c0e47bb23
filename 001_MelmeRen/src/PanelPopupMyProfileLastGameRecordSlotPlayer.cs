/*
 * Draws one side of a recent game. It toggles the win, lose and draw objects, then picks the
 * profile image from the user's own texture, a requested Facebook picture, or a default.
 */
using UnityEngine;

public class PanelPopupMyProfileLastGameRecordSlotPlayer : MonoBehaviour
{
    public UITexture texProfile;
    public GameObject[] winObject;
    public GameObject[] loseObject;
    public GameObject[] drawObject;

    public void Play(bool isMe, bool isWin, bool isDraw, bool isFacebookLogin, string facebookId, string name)
    {
        foreach (GameObject go in winObject)
            go.SetActive(isWin);

        // Lose objects show only when neither win nor draw is set, so false for both means a loss.
        foreach (GameObject go in loseObject)
            go.SetActive(!isWin && !isDraw);

        foreach (GameObject go in drawObject)
            go.SetActive(isDraw);

        if (isMe)
        {
            texProfile.mainTexture = AccountManager.Instance.ProfileTexture;
        }
        else
        {
            // A Facebook player without an id gets the Facebook default picture; a player who is
            // not a Facebook player gets the plain default.
            if (isFacebookLogin)
            {
                // 페이스북 쪽에서 사용하려면 프로필 사진을 요청해서 로컬에 저장해둔다음 여기서는 로컬에서만 가져쓴다.
                if (string.IsNullOrEmpty(facebookId))
                    texProfile.mainTexture = AccountInfoManager.Instance.DefaultFacebookProfileTexture;
                else
                    FacebookManager.Instance.GetUserProfileTexture(facebookId, GetUserProfileTexture);
            }
            else
                texProfile.mainTexture = AccountInfoManager.Instance.DefaultProfileTexture;
        }
    }

    /// <summary>
    /// Callback for the Facebook picture request; on failure the plain default texture is used, not
    /// the Facebook default.
    /// </summary>
    void GetUserProfileTexture(bool success, Texture2D texture)
    {
        if (success)
            texProfile.mainTexture = texture;
        else
            texProfile.mainTexture = AccountInfoManager.Instance.DefaultProfileTexture;
    }
}
