/*
 * Shows the stage's minimum grade sprite and the chips needed to unlock the stage.
 */
using UnityEngine;

public class PanelStageSelectStageSlotLocker : MonoBehaviourObject 
{
#region Inspector
	public UISprite spriteGrade;
	public UILabel labelNeedMinChip;
#endregion

#region Public
	public void Play( StageInfo stageInfo )
	{
		spriteGrade.spriteName = AccountInfoManager.Instance.GetGradeSpriteName( stageInfo.minGrade );
		// The larger of the grade's minimum chips and the stage entry fee: a grade minimum of 1000
		// and an entry of 5000 shows 5000.
		long minimumChip = (long)Mathf.Max( AccountInfoManager.Instance.GetGradeMinChip( stageInfo.minGrade ), stageInfo.entryChip );
		labelNeedMinChip.text = Localization.instance.Get( "StageSlotLocker_NeedMinChip", minimumChip );
	}
#endregion
}
