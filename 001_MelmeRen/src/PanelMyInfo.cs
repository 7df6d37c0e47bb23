using UnityEngine;
using BowlingClient.ChangeLocal;
	
/// <summary>
/// Top bar showing name, profile, flag, level, experience, cash and chips; chip changes are
/// animated rather than set at once.
/// </summary>
public class PanelMyInfo : UIPopupPanel
{
    // 칩 애니메이션 시간
    public const float chipAnimTime = 1.616f;
    // 이름 레이블
    public UILabel labelName;
    // 프로필 텍스쳐
    public UITexture texProfile;
    // 레벨 레이블
    public UILabel labelLevel;
    // 경험치 스프라이트
    public UISprite spriteExp;
    // 국기 텍스쳐
    public UITexture texFlag;
    // 캐시 금액 레이블
    public UILabel labelCash;
    // 칩 금액 레이블
    public UILabel labelChip;
    // 캐시 샵 버튼
    public GameObject btnCash;
    // 칩 샵 버튼
    public GameObject btnChip;
    // 내 프로필 버튼
    public GameObject btnProfile;
    // 칩 즉시 갱신 없이 애니메이션 하는 경우 씀.
    public Animation chipAnimationObject;
    // 칩 애니메이션 이름
    public string upAnimationName;
    /// <summary>
    /// Played when the chip count falls; the up animation is used for rises and for no change.
    /// </summary>
    public string downAnimationName;
    public string idleAnimationName;
    // 친구 대전 돈
    public PanelMyInfoVSFriend panelMyInfoVSFriend;

    // 이전에 갱신했던 레벨
    int m_lastLevel = -1;
    // 이전에 갱신했던 경험치
    int m_lastExp = -1;
    // 이전에 갱신했던 캐시
    long m_lastCash = -1;
    // 이전에 갱신했던 칩
    long m_lastChip = -1;
    // 돈 갱신을 하는지
    bool m_isUpdateMoney = false;
    /// <summary>
    /// Lets OnUpdate redraw the profile once after the Facebook profile finishes loading.
    /// </summary>
    bool m_isFacebookProfileLoadComplete = false;

    void Awake()
    {
        UIEventListener.Get(btnCash).onClick = OnClickFunction;
        UIEventListener.Get(btnChip).onClick = OnClickFunction;
        UIEventListener.Get(btnProfile).onClick = OnClickFunction;
    }

    /// <summary>
    /// Stops a running chip label animation so it does not resume half finished when the panel
    /// returns.
    /// </summary>
    void OnDisable()
    {
        StopAllCoroutines();
    }

    protected override void OnIn(bool isFirstCall)
    {
        // 프로필 갱신
        UpdateProfile();

        // 돈 레이블 갱신
        StartUpdateMoney();

        // The chip label and last value are set directly on entry, so opening the panel never
        // animates from a stale count.
        SetChipLabel(AccountManager.Instance.Chip);
        m_lastChip = AccountManager.Instance.Chip;

        chipAnimationObject.Play(idleAnimationName);

        UpdateLevel();
        // Cleared after UpdateProfile set it, so the profile is redrawn once more when a Facebook
        // profile load completes later.
        m_isFacebookProfileLoadComplete = false;
    }

    protected override void OnUpdate()
    {
        UpdateMoney();
        UpdateLevel();
        UpdateVSFriend();

        if (AccountManager.Instance.IsFacebookLogin && !m_isFacebookProfileLoadComplete && AccountManager.Instance.IsFacebookProfileLoadComplete)
        {
            UpdateProfile();
        }
    }

    // 프로필 갱신
    void UpdateProfile()
    {
        labelName.text = AccountManager.Instance.Name;
        texProfile.mainTexture = AccountManager.Instance.ProfileTexture;
        texFlag.mainTexture = AccountInfoManager.LoadFlagTexture(AccountManager.Instance.CountryCode);
        m_isFacebookProfileLoadComplete = true;
    }

    /// <summary>
    /// Does nothing between StopUpdateMoney and StartUpdateMoney, letting callers hold the shown
    /// cash and chips steady.
    /// </summary>
    void UpdateMoney()
    {
        if (!m_isUpdateMoney)
        {
            return;
        }

        UpdateCashNow();
        UpdateChipNow();
    }

    void UpdateLevel()
    {
        // 레벨 갱신
        if (AccountManager.Instance.Level != m_lastLevel)
        {
            labelLevel.text = AccountManager.Instance.Level.ToString();
            m_lastLevel = AccountManager.Instance.Level;
        }
        // 경험치 갱신
        if (m_lastExp != AccountManager.Instance.Exp)
        {
            // Clamped because Exp can reach or pass MaxExp; with MaxExp at zero the division gives
            // infinity or NaN before the clamp.
            spriteExp.fillAmount = Mathf.Clamp01((float)AccountManager.Instance.Exp / (float)AccountManager.Instance.MaxExp);
            m_lastExp = AccountManager.Instance.Exp;
        }
    }

    // 친구 대전 갱신
    void UpdateVSFriend()
    {
        // The opponent banner shows only in friend mode with a known opponent; Play and Stop are
        // called only on a change of state.
        if (GameManager.Instance.CurrentGameMode == CommonDefine.GameMode.PlayWithFriends && PlayWithFriendManager.Instance.CurrentOpponentInfo != null)
        {
            if (!panelMyInfoVSFriend.IsPlaying)
            {
                panelMyInfoVSFriend.Play();
            }
        }
        else
        {
            if (panelMyInfoVSFriend.IsPlaying)
            {
                panelMyInfoVSFriend.Stop();
            }
        }
    }

    // 칩 변경 컴포넌트를 시작한다.
    void StartChipAnim(long start, long end)
    {
        // 이전 연출을 중단한다.
        StopAllCoroutines();

        // The down animation is chosen only when chips fall; idle is queued to follow either one.
        chipAnimationObject.Play(start <= end ? upAnimationName : downAnimationName);
        chipAnimationObject.PlayQueued(idleAnimationName);

        // 칩 연출을 시작한다.
        StartCoroutine(UIUtility.ChipLabelAnim(labelChip, 0, chipAnimTime, start, end, true));
    }

    // 칩 레이블을 현재 칩 갱신에 맞게 변경한다.
    void SetChipLabel(long chip)
    {
        labelChip.text = Localization.instance.Get("Number", chip);
    }

    // 돈 갱신을 시작한다.
    public void StartUpdateMoney()
    {
        m_isUpdateMoney = true;
    }

    // 돈 갱신을 중지한다.
    public void StopUpdateMoney()
    {
        m_isUpdateMoney = false;
    }

    // 캐시를 갱신한다.
    public void UpdateCashNow()
    {
        if (AccountManager.Instance.Cash != m_lastCash)
        {
            labelCash.text = Localization.instance.Get("Number", AccountManager.Instance.Cash);
            m_lastCash = AccountManager.Instance.Cash;
        }
    }

    // 칩을 갱신한다.
    public void UpdateChipNow()
    {
        // The starting value for the animation is the previous count, so m_lastChip must be
        // updated after StartChipAnim.
        if (AccountManager.Instance.Chip != m_lastChip)
        {
            // 칩 변경 연출을 시작한다.
            StartChipAnim(m_lastChip, AccountManager.Instance.Chip);

            m_lastChip = AccountManager.Instance.Chip;
        }
    }

    // 버튼 클릭 시
    void OnClickFunction(GameObject go)
    {
        if (go == btnCash)
        {
            ShopUI.Instance.OpenCashShop();
        }
        else if (go == btnChip)
        {
            ShopUI.Instance.OpenChipShop();
        }
        else if (btnProfile == go)
        {
            PopupUI.Instance.OpenMyProfilePopup();
        }
    }
}
