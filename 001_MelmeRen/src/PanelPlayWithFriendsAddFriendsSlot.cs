using UnityEngine;
using System.Collections;
using BowlingClient.ChangeLocal;

/// <summary>
/// One pending friend request, with a button opening accept or decline.
/// </summary>
public class PanelPlayWithFriendsAddFriendsSlot : MonoBehaviour
{
    // 국기
    public UITexture texFlag;
    // 프로필 그림
    public UITexture texPicture;
    // 와이파이 끈 스프라이트
    public GameObject goWiFiOff;
    // 와이파이 켠 스프라이트
    public GameObject goWiFiOn;
    // 유저 이름 레이블
    public UILabel lblUsername;
    // 수락 버튼
    public GameObject btnAddFriends;

    // 슬롯 정보
    FriendInfo m_info;

    void Awake()
    {
        UIEventListener.Get(btnAddFriends).onClick = OnClickFunction;
    }

    /// <summary>
    /// Stops the name wait coroutine; it is not restarted by enabling again, only by Play.
    /// </summary>
    void OnDisable()
    {
        StopAllCoroutines();
    }

    // 닉네임이 업데이트 되면 갱신한다.
    IEnumerator UpdateNameLabel()
    {
        while (!m_info.isUpdatedName)
        {
            yield return null;
        }

        // 이름 갱신
        lblUsername.text = UIUtility.SetLabelTextPossible(lblUsername, m_info.name, m_info.uid);
    }

    // 슬롯 초기화
    public void Play(FriendInfo info)
    {
        m_info = info;

        // 국기 텍스쳐
        texFlag.mainTexture = AccountInfoManager.LoadFlagTexture(info.countryCode);

        // 페이스북 프로필
        if (info.friendType == CommonDefine.FriendType.FacebookFriend)
        {
            FacebookManager.Instance.GetUserProfileTexture(info.facebookId, OnUserProfileTextureDelegate);
        }

        // 온라인 상태
        goWiFiOff.SetActive(!info.isOnline);
        goWiFiOn.SetActive(info.isOnline);

        // 이름 + 레벨
        StartCoroutine(UpdateNameLabel());

        // The uid is the name used by DeleteAddFriendSlot to find this slot and by the grid for
        // sorting.
        name = string.Format("{0}", info.uid);
    }

    // 버튼 클릭 시
    void OnClickFunction(GameObject go)
    {
        if (go == btnAddFriends)
        {
            PopupUI.Instance.OpenAcceptFriendRequest(m_info.name, OnAddFriendAccept, OnAddFriendDecline);
        }
    }

    // 텍스쳐 등록 요청 콜백
    void OnUserProfileTextureDelegate(bool success, Texture2D texture)
    {
        if (success && texPicture != null)
        {
            texPicture.mainTexture = texture;
        }
    }

    // 친구 수락
    void OnAddFriendAccept()
    {
        BKNetwork.Instance.AcceptInviteInGameFriendReq(m_info.uid, m_info.pid);
    }

    // 친구 수락 거절
    void OnAddFriendDecline()
    {
        BKNetwork.Instance.RefuseInviteInGameFriendReq(m_info.uid, m_info.pid);
    }
}
