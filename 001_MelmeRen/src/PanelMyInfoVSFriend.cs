/*
 * Shows the current friend-match opponent's name and picture. Play reads the opponent from
 * PlayWithFriendManager, fills the texture and label, then activates the object. Stop deactivates
 * it, and IsPlaying reports the active flag.
 */
using UnityEngine;

public class PanelMyInfoVSFriend : MonoBehaviourObject
{
    // 프로필
    public UITexture texProfile;
    // 이름 레이블
    public UILabel labelName;

    public void Play()
    {
        PlayWithFriendManager.OpponentInfo info = PlayWithFriendManager.Instance.CurrentOpponentInfo;

        // With no opponent, Play returns before activating, so IsPlaying keeps its previous value.
        if (info == null)
        {
            return;
        }

        LoadProfile(info);
        SetActive(true);
    }

    public void Stop()
    {
        SetActive(false);
    }

    // 상대방 프로필을 로드한다.
    void LoadProfile(PlayWithFriendManager.OpponentInfo info)
    {
        // 페이스북에 로그인 했다면 텍스쳐 요청
        if (info.isFacebookLogin)
        {
            // Facebook opponents get their picture asynchronously; the callback assigns it later,
            // and until then texProfile keeps its previous texture.
            FacebookManager.Instance.GetUserProfileTexture(info.facebookId, GetUserProfileTextureCallback);
        }
        // 페이스북에 로그인하지 않았다면 기본 이미지
        else
        {
            texProfile.mainTexture = AccountInfoManager.Instance.DefaultProfileTexture;
        }

        // 닉네임 갱신
        labelName.text = UIUtility.SetLabelTextPossible(labelName, info.name, info.uid);
    }

    // 유저 프로필 이미지 콜백함수.
    void GetUserProfileTextureCallback(bool success, Texture2D texture)
    {
        // The null check covers a callback that arrives after texProfile is gone; on failure the
        // earlier texture stays.
        if (success && texProfile != null)
        {
            texProfile.mainTexture = texture;
        }
    }

    public bool IsPlaying
    {
        get
        {
            return _activeSelf;
        }
    }
}
