using UnityEngine;
using BowlingClient.ChangeLocal;

/// <summary>
/// Panel showing the player's grade and chip count, with a balloon moved along a gauge between two
/// anchor transforms.
/// </summary>
public class PanelMyGrade : UIPopupPanel
{
    // 내 등급 이미지
    public UISprite spriteMyGrade;
    // 등급 레이블
    public UILabel labelGrade;
    // 대접 게이지를 이동 시킬 풍선 칩 모습
    public Transform chipBalloonObject;
    // 칩 풍선이 이동할 출발 위치
    public Transform chipBalloonStartPosition;
    // 칩 풍선이 이동할 도착 위치
    public Transform chipBalloonEndPosition;
    // 칩 레이블
    public UILabel labelChip;
    // 내 프로필 보기 버튼
    public GameObject btnProfile;

    // 이전에 갱신했던 칩
    long m_lastChip = 0;

    void Awake()
    {
        UIEventListener.Get(btnProfile).onClick = OnClickFunction;
    }

    protected override void OnIn(bool isFirstCall)
    {
        UpdateGrade(AccountManager.Instance.Chip);
    }

    /// <summary>
    /// Redraws only when the chip count differs from the last drawn value, so an unchanged balance
    /// costs nothing per frame.
    /// </summary>
    protected override void OnUpdate()
    {
        if (m_lastChip != AccountManager.Instance.Chip)
        {
            UpdateGrade(AccountManager.Instance.Chip);
        }
    }

    // 등급 갱신
    void UpdateGrade(long chip)
    {
        spriteMyGrade.spriteName = AccountInfoManager.Instance.GetGradeSpriteName(AccountManager.Instance.CurrentUserGrade);
        labelGrade.text = AccountInfoManager.Instance.GetGradeName(AccountManager.Instance.CurrentUserGrade);
        labelChip.text = Localization.instance.Get("Number", chip);
        m_lastChip = chip;

        // The gauge spans the whole Bronze to RoyalDiamond range, not just the current grade.
        float gauge01 = AccountInfoManager.Instance.GetGradeGauge01(chip, CommonDefine.UserGrade.Bronze, CommonDefine.UserGrade.RoyalDiamond);
        // Linear interpolation from start to end: a gauge of 0.25 with start (0,0) and end (200,0)
        // puts the balloon at (50,0).
        chipBalloonObject.localPosition = (chipBalloonEndPosition.localPosition - chipBalloonStartPosition.localPosition) * gauge01 + chipBalloonStartPosition.localPosition;
    }

    // 버튼 클릭 시
    void OnClickFunction(GameObject go)
    {
        if (btnProfile == go)
        {
            PopupUI.Instance.OpenMyProfilePopup();
        }
    }
}
