using UnityEngine;
using System.Collections;
using BowlingClient.ChangeLocal;

/// <summary>
/// One accepted friend with challenge, delete and unblock buttons depending on edit and block
/// state.
/// </summary>
public class PanelPlayWithFriendsFriendListSlot : MonoBehaviour
{
    // 국기
    public UITexture texFlag;
    // 프로필 그림
    public UITexture texPicture;
    // 인 게임 유저인지 관련 스프라이트
    public GameObject goIngameBack;
    // 페북 유저인지 관련 스프라이트
    public GameObject goFacebookBack;
    // 페이스북 유저 마크
    public GameObject goFacebookMark;
    // 와이파이 끈 스프라이트
    public GameObject goWiFiOff;
    // 와이파이 켠 스프라이트
    public GameObject goWiFiOn;
    // 유저 이름 레이블
    public UILabel lblUsername;
    // 챌린지 버튼
    public GameObject btnChallenge;
    // 삭제 버튼
    public GameObject btnDelete;
    // 차단 버튼
    public GameObject btnNotAllow;

    // 슬롯 정보
    FriendInfo m_info;

    void Awake()
    {
        UIEventListener.Get(btnChallenge).onClick = OnClickFunction;
        UIEventListener.Get(btnDelete).onClick = OnClickFunction;
        UIEventListener.Get(btnNotAllow).onClick = OnClickFunction;
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }

    // 버튼 클릭 시
    void OnClickFunction(GameObject go)
    {
        // Challenge sets up the match, switches to friend mode and stage select, then closes this
        // screen.
        if (btnChallenge == go)
        {
            // 해당 유저 챌린지
            PlayWithFriendManager.Instance.ReadyFriendBattle(m_info.uid, m_info.pid, m_info.name, m_info.facebookId, m_info.countryCode);

            // 이동
            GameManager.Instance.ChangeGameMode(CommonDefine.GameMode.PlayWithFriends);
            PhaseMainmenu.SetState(PhaseMainmenu.State.StageSelect);

            // 같이 플레이 하기 닫기
            PlayWithFriendsUI.Instance.Close();
        }
        else if (go == btnDelete)
        {
            // 선택 유저를 차단한다.
            BKNetwork.Instance.BlockFriendReq(m_info.uid);
        }
        else if (btnNotAllow == go)
        {
            // 선택 유저를 차단 풀기
            BKNetwork.Instance.UnBlockFriendReq(m_info.uid);
        }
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

        bool isFacebookFriend = info.friendType == CommonDefine.FriendType.FacebookFriend;

        // 페이스북 프로필
        if (isFacebookFriend)
        {
            FacebookManager.Instance.GetUserProfileTexture(info.facebookId, OnUserProfileTextureDelegate);
        }

        // 배경
        goIngameBack.SetActive(!isFacebookFriend);
        goFacebookBack.SetActive(isFacebookFriend);
        goFacebookMark.SetActive(isFacebookFriend);

        // 온라인 상태
        goWiFiOff.SetActive(!info.isOnline);
        goWiFiOn.SetActive(info.isOnline);

        // 이름 + 레벨
        StartCoroutine(UpdateNameLabel());

        // 수정 모드를 끈다.
        SetEditMode(false);
    }

    // 슬롯을 수정 모드로 진입 or 진출 한다.
    public void SetEditMode(bool isEdit)
    {
        SetEditMode(isEdit, null);
    }

    // 슬롯을 수정 모드로 진입 or 진출 한다.
    public void SetEditMode(bool isEdit, FriendInfo updateInfo)
    {
        // 갱신할 친구 정보가 있다면
        if (updateInfo != null)
        {
            m_info = updateInfo;
        }

        // A blocked friend shows only unblock, in edit mode or not.
        if (m_info.isBlocked)
        {
            btnChallenge.SetActive(false);
            btnDelete.SetActive(false);
            btnNotAllow.SetActive(true);
        }
        else
        {
            btnChallenge.SetActive(!isEdit);
            btnDelete.SetActive(isEdit);
            btnNotAllow.SetActive(false);
        }

        // The name carries block and online state, so it changes with that state and must be
        // rebuilt here.
        name = MakeSlotName(m_info.isOnline, m_info.isBlocked, m_info.uid);
    }

    // 슬롯 이름 생성
    public static string MakeSlotName(bool isOnline, bool isBlocked, string uid)
    {
        // The block digit comes first and the online digit second, so name order lists unblocked
        // before blocked, then online before offline: an unblocked online uid "7" gives
        // "Block1Connect17".
        return string.Format("Block{0}Connect{1}{2}", isBlocked ? "2" : "1", isOnline ? "1" : "2", uid);
    }

    // 텍스쳐 등록 요청 콜백
    void OnUserProfileTextureDelegate(bool success, Texture2D texture)
    {
        if (success && texPicture != null)
        {
            texPicture.mainTexture = texture;
        }
    }
}
