/*
 * Explains why the user cannot enter a stage. It shows the user's grade, the grades the stage
 * allows, and texts chosen by whether the user is above that range. SetStage must be called before
 * the popup opens, since OnIn and IsUserHigh both read the stored stage id.
 */
using UnityEngine;

public class PanelPopupNotEnter : UIPopupPanel
{
    public UILabel labelHead;
    public UILabel labelPlayerRank;
    public UISprite spritePlayerRank;
    public UISprite[] spriteAvailableRanks;
    public UILabel labelAvailableRankInfo;

    private int m_stageId;

    protected override void OnIn(bool isFirstCall)
    {
        labelPlayerRank.text = AccountInfoManager.Instance.GetGradeName(AccountManager.Instance.CurrentUserGrade);
        spritePlayerRank.spriteName = AccountInfoManager.Instance.GetGradeSpriteName(AccountManager.Instance.CurrentUserGrade);

        StageInfo stageInfo = StageInfoManager.Instance.GetStageInfo(m_stageId);

        // Slot i shows grade minGrade + i until maxGrade is passed; e.g. min 2, max 3 and four
        // slots show grades 2 and 3 and hide the last two.
        for (int i = 0, cnt = spriteAvailableRanks.Length; i < cnt; ++i)
        {
            CommonDefine.UserGrade grade = (CommonDefine.UserGrade)((int)stageInfo.minGrade + i);

            if ((int)grade > (int)stageInfo.maxGrade)
            {
                spriteAvailableRanks[i].gameObject.SetActive(false);
                continue;
            }

            spriteAvailableRanks[i].gameObject.SetActive(true);
            spriteAvailableRanks[i].spriteName = AccountInfoManager.Instance.GetGradeSpriteName(grade);
        }

        // A grade above maxGrade selects the _Low texts; any other grade, including one below
        // minGrade, selects the _High texts.
        if (IsUserHigh())
        {
            labelHead.text = Localization.instance.Get("PopupNotEnter_Head_Low");
            labelAvailableRankInfo.text = Localization.instance.Get("PopupNotEnter_AvailableRank_Info_Low");
        }
        else
        {
            labelHead.text = Localization.instance.Get("PopupNotEnter_Head_High");
            labelAvailableRankInfo.text = Localization.instance.Get("PopupNotEnter_AvailableRank_Info_High");
        }
    }

    public void SetStage(int id)
    {
        m_stageId = id;
    }

    private bool IsUserHigh()
    {
        StageInfo stageInfo = StageInfoManager.Instance.GetStageInfo(m_stageId);
        return (int)AccountManager.Instance.CurrentUserGrade > (int)stageInfo.maxGrade;
    }
}
