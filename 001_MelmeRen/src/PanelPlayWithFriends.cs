using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Friends screen with pending requests, a searchable friend list, Facebook login and invite
/// rewards.
/// </summary>
public class PanelPlayWithFriends : UIPopupPanel
{
    // 친구 검색 주기
    const float SearchCycleTime_sec = 2f;

    // 함께 플레이하기 전체
    public UIDraggablePanel draggablePanel;
    // 같이 플레이 하기 테이블
    public UITable tablePlayWithFriend;

    // 친구 신청 수락. 해야 될 사람 테이블
    public GameObject addFriendTable;
    // 친구 신청 수락. 해야 될 사람 원본 슬록
    public GameObject addFriendsOriginalSlot;
    // addFriendsOriginalSlot 그리드
    public UIGrid addFriendsUiGrid;

    // 친구 목록
    public GameObject friendListTable;
    public GameObject btnSearchNew;
    public UIInput inputSearch;
    public GameObject btnEdit;
    // 친구 리스트 원본 슬롯
    public GameObject friendListOriginalSlot;
    // friendListOriginalSlot 그리드
    public UIGrid friendListUiGrid;

    // 페이스북 로그인
    public GameObject btnFriendListFacebookLogin;
    public GameObject goLoginLabel;
    public GameObject goLoginReward;
    public GameObject goLoginLabelNoReward;

    // 페이스북 친구 초대하기
    public GameObject goInviteAndGetReward;
    public GameObject goInviteAndNoReward;
    public GameObject inviteFriends;
    public UILabel lblInvitedCount;
    public UILabel lblInvitedFacebookCount;
    public GameObject btnInvite;
    public GameObject btnInviteNoReward;

    // 보상 슬롯
    public GameObject rewardOriginalSlot;
    public UIGrid rewardUiGrid;

    // 초대된 사람 보기 UI
    public UIPopupPanel panelInviteFriendsList;

    // 친구 리스트를 수정하는지?
    bool m_isFriendListEdit = false;

    // 이전에 검색을 했던 시간
    float m_prevSearchTime = 0;
    // 이전에 검색했던 단어
    string m_searchText;
    // 초대 횟수
    int m_invitedCount = 0;

    // 친구 신청 수락. 해야 될 사람 슬롯 목록
    List<GameObject> m_listAddFriendsSlots = new List<GameObject>();
    // 친구 목록 슬롯 목록
    List<GameObject> m_listFriendListSlots = new List<GameObject>();
    // 보상 슬롯 목록
    List<GameObject> m_listRewardSlots = new List<GameObject>();

    /// <summary>
    /// Slots are rebuilt on every entry; button handlers are added only on the first call so they
    /// are not set twice.
    /// </summary>
    protected override void OnIn(bool isFirstCall)
    {
        if(isFirstCall)
        {
            // 버튼 이벤트 등록
            UIEventListener.Get(btnEdit).onClick = OnClickFunction;
            UIEventListener.Get(btnInvite).onClick = OnClickFunction;
            UIEventListener.Get(btnInviteNoReward).onClick = OnClickFunction;
            UIEventListener.Get(btnFriendListFacebookLogin).onClick = OnClickFunction;
            UIEventListener.Get(btnSearchNew).onClick = OnClickFunction;
        }

        // 슬롯 원본 끄기
        addFriendsOriginalSlot.SetActive(false);
        friendListOriginalSlot.SetActive(false);
        rewardOriginalSlot.SetActive(false);

        bool canRecvReward = ShardConfigInfo.Instance.CanRecvReward;
        goInviteAndGetReward.SetActive(canRecvReward);
        goInviteAndNoReward.SetActive(!canRecvReward);

        m_invitedCount = AccountManager.Instance.InviteFriendCount;

        // 친구 목록 수정 모드 끄기
        m_isFriendListEdit = false;

        // 이전 검색 시간 초기화
        m_prevSearchTime = TimeHelper.time;
        // 이전 검색했던 단어도 초기화
        m_searchText = string.Empty;
        // 검색창 날라 버리기
        inputSearch.text = m_searchText;

        // 친구 신청 수락. 해야 될 사람
        UpdateAddFriends();

        // 친구 목록
        UpdateFriendList();

        // 페이스북 초대 횟수
        UpdateInviteFriends();

        // 테이블 정렬
        tablePlayWithFriend.Reposition();
    }

    protected override void OnUpdate()
    {
        // 검색 필터링
        SearchFiltering();
    }

    protected override void OnOut()
    {
        // 스크롤 원상 복귀
        draggablePanel.ResetPosition();
    }

    protected override void OnFocus()
    {
        // 초대 현황을 갱신한다.
        UpdateInviteFriends();
    }

    // 친구 신청 수락 해야 할 사람 = 슬록 이름으로 삭제한다.
    public void DeleteAddFriendSlot(string slotName)
    {
        GameObject deleteTarget = null;

        foreach (GameObject slot in m_listAddFriendsSlots)
        {
            if (slot.name == slotName)
            {
                deleteTarget = slot;
                break;
            }
        }

        if (deleteTarget != null)
        {
            m_listAddFriendsSlots.Remove(deleteTarget);
            // DestroyImmediate removes the child now, so Reposition right after does not count it.
            GameObject.DestroyImmediate(deleteTarget);

            // 슬롯 그리드 정렬
            addFriendsUiGrid.Reposition();

            // 삭제했더니 친구 테이블에 친구가 없으면 테이블 오프
            if (m_listAddFriendsSlots.Count == 0)
            {
                addFriendTable.SetActive(false);
            }

            tablePlayWithFriend.Reposition();
        }
    }

    // 친구 리스트를 다시 만든다.
    public void RecreateFriendList()
    {
        // 친구 목록 갱신
        UpdateFriendList();
        // 인바이트 친구 목록 갱신
        UpdateInviteFriends();
    }

    // 친구 목록의 슬롯 버튼을 새로 고친다.
    public void RefreshFriendListSlotButton(FriendInfo info, bool isBlocked)
    {
        string slotName = PanelPlayWithFriendsFriendListSlot.MakeSlotName(info.isOnline, isBlocked, info.uid);
        RefreshFriendListSlotButton(info, slotName);
    }

    // 버튼 클릭 시
    void OnClickFunction(GameObject go)
    {
        if (btnEdit == go)
        {
            // 수정모드가 반대로 바꼈으니
            m_isFriendListEdit = !m_isFriendListEdit;

            // 슬롯들 또한 변경 해줌.
            foreach (GameObject slot in m_listFriendListSlots)
            {
                slot.GetComponent<PanelPlayWithFriendsFriendListSlot>().SetEditMode(m_isFriendListEdit);
            }
        }
        else if(btnInvite == go || btnInviteNoReward == go)
        {
            // 페이스북 로그인 이라면..
            if(AccountManager.Instance.IsFacebookLogin)
            {
                UIPopupPanelManager.PlayPopup(panelInviteFriendsList);
            }
            // 페이스북에 관한 것은 모두 페이스북 매니저가 관리한다!
            else
            {
                FacebookManager.Instance.Login(OnFacebookLoginComplete);
            }
        }
        else if(btnFriendListFacebookLogin == go)
        {
            FacebookManager.Instance.Login(OnFacebookLoginComplete);
        }
        else if (btnSearchNew == go)
        {
            PopupUI.Instance.OpenSearchNewPlayer();
        }
    }

    // 페이스북 로그인 콜백
    void OnFacebookLoginComplete(bool success)
    {
        if (success)
        {
            // 페이스북 초대 탭 갱신
            UpdateInviteFriends();

            // 버튼들 끄기
            btnFriendListFacebookLogin.SetActive(false);
        }
    }

    // 친구 신청 수락 해야 할 사람 갱신
    void UpdateAddFriends()
    {
        ClearAddFriendsSlot();

        List<FriendInfo> friendList = FriendManager.Instance.FriendInfos;

        // 친구 신청 수락 해야 할 사람 목록
        List<FriendInfo> addFriendsList = new List<FriendInfo>();

        // 친구 정보만 저장해야 한다.
        for (int n = 0; n < friendList.Count; n++)
        {
            if (!friendList[n].isAccept)
            {
                addFriendsList.Add(friendList[n]);
            }
        }

        FriendInfo[] addFriends = addFriendsList.ToArray();

        if (addFriends.Length == 0)
        {
            addFriendTable.SetActive(false);
            return;
        }

        addFriendTable.SetActive(true);

        // 슬롯들 만든다.
        for (int n = 0; n < addFriends.Length; n++)
        {
            MakeAddFriendsSlot(addFriends[n]);
        }

        // Sorted grids order children by name, which here is the uid.
        addFriendsUiGrid.sorted = true;
        addFriendsUiGrid.Reposition();
    }

    // 친구 리스트 갱신
    void UpdateFriendList()
    {
        ClearFriendListSlot();

        List<FriendInfo> friendInfos = FriendManager.Instance.FriendInfos;
        List<FriendInfo> friends = new List<FriendInfo>();
        string keyWord = m_searchText.ToLower();

        // 친구 정보만 저장해야 한다.
        for (int n = 0; n < friendInfos.Count; n++)
        {
            FriendInfo info = friendInfos[n];

            if (!info.isAccept)
            {
                continue;
            }

            // 이름 필터링
            if (!string.IsNullOrEmpty(m_searchText) && !info.name.ToLower().Contains(keyWord))
            {
                continue;
            }

            friends.Add(info);
        }

        // 친구 목록
        FriendInfo[] friendsList = friends.ToArray();

        if (friendsList.Length == 0)
        {
            // With no matches the old slots are already gone but the table is left in its current
            // active state.
            return;
        }

        friendListTable.SetActive(true);

        // 슬롯들 만든다.
        for (int n = 0; n < friendsList.Length; n++)
        {
            MakeFriendListSlot(friendsList[n]);
        }

        // Slot names begin with a block and online prefix, so sorting puts unblocked before
        // blocked and online before offline.
        friendListUiGrid.sorted = true;
        friendListUiGrid.Reposition();
    }

    // 인바이트 친구 목록 갱신
    void UpdateInviteFriends()
    {
        // 페이스북에 로그인 되었다면
        bool isLogin = AccountManager.Instance.IsFacebookLogin;
        // 페이스북 로그인 버튼을 끄자.
        btnFriendListFacebookLogin.SetActive(!isLogin);

        // 보상 조건을 체크한다.
        bool canRecvReward = ShardConfigInfo.Instance.CanRecvReward;
        // The login prompts show only while logged out; the reward or no-reward version depends on
        // CanRecvReward.
        goLoginLabel.SetActive(!isLogin && canRecvReward);
        goLoginReward.SetActive(!isLogin && canRecvReward);
        goLoginLabelNoReward.SetActive(!isLogin && !canRecvReward);

        m_invitedCount = AccountManager.Instance.InviteFriendCount;
        int appFriendCount = FacebookManager.Instance.AppFriendList.Count;

        lblInvitedCount.text = Localization.instance.Get("PlayWithFriends_InvitedCount", Localization.instance.Get("Number", m_invitedCount));
        lblInvitedFacebookCount.text = Localization.instance.Get("PlayWithFriends_InvitedFacebookCount", appFriendCount);

        // 보상을 노출한다.
        if (ShardConfigInfo.Instance.CanRecvReward)
        {
            UpdateInviteFriendsReward();
        }
    }

    // 인바이트 친구 보상을 갱신한다.
    void UpdateInviteFriendsReward()
    {
        ClearRewardSlot();

        // 앱 친구
        MakeRewardSlot(AccountRewardManager.Instance.GetRewardInfo(CommonDefine.RewardType.InviteFriends_3), false);
        MakeRewardSlot(AccountRewardManager.Instance.GetRewardInfo(CommonDefine.RewardType.InviteFriends_5), false);
        MakeRewardSlot(AccountRewardManager.Instance.GetRewardInfo(CommonDefine.RewardType.InviteFriends_10), false);
        MakeRewardSlot(AccountRewardManager.Instance.GetRewardInfo(CommonDefine.RewardType.InviteFriends_20), false);

        // 페이스북 친구
        MakeRewardSlot(AccountRewardManager.Instance.GetRewardInfo(CommonDefine.RewardType.InviteFriends_30), true);
        MakeRewardSlot(AccountRewardManager.Instance.GetRewardInfo(CommonDefine.RewardType.InviteFriends_40), true);

        rewardUiGrid.sorted = true;
        rewardUiGrid.Reposition();
    }

    // 친구 신청 목록 제거
    void ClearAddFriendsSlot()
    {
        foreach (GameObject slot in m_listAddFriendsSlots)
        {
            GameObject.DestroyImmediate(slot);
        }

        m_listAddFriendsSlots.Clear();
    }

    // 친구 목록 제거
    void ClearFriendListSlot()
    {
        foreach (GameObject slot in m_listFriendListSlots)
        {
            GameObject.DestroyImmediate(slot);
        }

        m_listFriendListSlots.Clear();
    }

    // 보상 슬롯 제거
    void ClearRewardSlot()
    {
        foreach (GameObject slot in m_listRewardSlots)
        {
            GameObject.DestroyImmediate(slot);
        }

        m_listRewardSlots.Clear();
    }

    // 친구 신청 수락 해야 될 사람 슬롯 생성
    void MakeAddFriendsSlot(FriendInfo info)
    {
        // Each slot is a copy of the hidden template, switched on and put under the grid before
        // Play fills it.
        GameObject obj = GameObject.Instantiate(addFriendsOriginalSlot) as GameObject;
        obj.SetActive(true);
        PanelPlayWithFriendsAddFriendsSlot component = obj.GetComponent<PanelPlayWithFriendsAddFriendsSlot>();

        // 리스트 추가
        Utility.SetParentSaveChildLocalTranform(addFriendsUiGrid.transform, obj.transform);

        // 데이터 갱신
        component.Play(info);

        // 슬롯 저장
        m_listAddFriendsSlots.Add(obj);
    }

    // 친구 목록 슬롯 생성
    void MakeFriendListSlot(FriendInfo info)
    {
        GameObject obj = GameObject.Instantiate(friendListOriginalSlot) as GameObject;
        obj.SetActive(true);
        PanelPlayWithFriendsFriendListSlot component = obj.GetComponent<PanelPlayWithFriendsFriendListSlot>();

        // 리스트 추가
        Utility.SetParentSaveChildLocalTranform(friendListUiGrid.transform, obj.transform);

        // 데이터 갱신
        component.Play(info);

        // 슬롯 저장
        m_listFriendListSlots.Add(obj);
    }

    // 보상 슬롯 생성
    void MakeRewardSlot(AccountRewardInfo info, bool isAppFriendReward)
    {
        GameObject obj = GameObject.Instantiate(rewardOriginalSlot) as GameObject;
        obj.SetActive(true);
        PanelPlayWithFriendsInviteFriendsRewardSlot component = obj.GetComponent<PanelPlayWithFriendsInviteFriendsRewardSlot>();

        // 리스트 추가
        Utility.SetParentSaveChildLocalTranform(rewardUiGrid.transform, obj.transform);

        // 데이터 갱신
        component.Play(info, isAppFriendReward);

        // 슬롯 저장
        m_listRewardSlots.Add(obj);
    }

    // 친구 목록의 슬롯 버튼을 새로 고친다.
    void RefreshFriendListSlotButton(FriendInfo info, string slotName)
    {
        // 슬롯 갱신 정보 켜고 다시 그리게 한다.
        foreach (GameObject slotObj in m_listFriendListSlots)
        {
            // 이름이 일치하면 갱신한다.
            if (slotObj.name == slotName)
            {
                slotObj.GetComponent<PanelPlayWithFriendsFriendListSlot>().SetEditMode(m_isFriendListEdit, info);
                break;
            }
        }

        friendListUiGrid.Reposition();
    }

    // 검색 필터링 실행한다.
    void SearchFiltering()
    {
        // 검색창이 선택된 상태가 아니라면 무시
        if (!inputSearch.selected)
        {
            return;
        }

        // 이전과 검색어가 같다면 무시
        string text = inputSearch.text;

        if (text == m_searchText)
        {
            return;
        }

        float time = TimeHelper.time;

        // 최근에 검색을 했다면 패스한다.
        if (time - m_prevSearchTime < SearchCycleTime_sec)
        {
            return;
        }

        m_prevSearchTime = time;
        m_searchText = text;

        // 친구 목록을 새로 그린다.
        UpdateFriendList();

        // 패널을 원상 복귀 한다.
        draggablePanel.ResetPosition();
    }
}
