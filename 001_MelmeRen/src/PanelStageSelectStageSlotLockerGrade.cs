/*
 * Shows a grade sprite and moves the object to the given local position.
 */
using UnityEngine;

public class PanelStageSelectStageSlotLockerGrade : MonoBehaviourObject 
{
#region Inspector
	public UISprite spriteGrade;
#endregion

#region Public
	public void Play( CommonDefine.UserGrade grade, Vector3 position )
	{
		spriteGrade.spriteName = AccountInfoManager.Instance.GetGradeSpriteName( grade );
		_localPosition = position;
	}
#endregion
}
