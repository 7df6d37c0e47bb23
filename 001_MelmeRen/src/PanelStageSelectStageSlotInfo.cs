/*
 * Fills a stage's info face with localized rules, prize and fee texts and a comma-separated list
 * of grade names, then applies the configured local scale.
 */
using UnityEngine;

public class PanelStageSelectStageSlotInfo : MonoBehaviourObject 
{
#region Inspector
	public UILabel labelRules;
	public UILabel labelWinningRules;
	public UILabel labelPrize;
	public UILabel labelRentalFee;
	public UILabel labelRank;

	public Vector3 playLocalScale = new Vector3( 0.0f, 1.0f, 1.0f );
#endregion

#region Public
	public void Play( StageInfo stageInfo )
	{
		labelRules.text = Localization.instance.Get( "StageSelect_Info_Rules", stageInfo.maxFrame );
		labelWinningRules.text = Localization.instance.Get( "StageSelect_Info_Winning" );
		labelPrize.text = Localization.instance.Get( "Number", stageInfo.winChip );
		labelRentalFee.text = Localization.instance.Get( "StageSelect_Info_RentalFee" );
		labelRank.text = GetGradeText( stageInfo );

		_transform.localScale = playLocalScale;
	}
#endregion

#region Private
	/// <summary>
	/// Joins the names of every grade from minGrade to maxGrade, both ends included. Example: a min
	/// of 2 and a max of 4 gives "name2, name3, name4". If min is above max the loop never runs,
	/// and the result is an empty string.
	/// </summary>
	private string GetGradeText( StageInfo stageInfo )
	{
		if( stageInfo == null )
		{
			return string.Empty;
		}
		
		string result = string.Empty;
		for( int i = ( int )stageInfo.minGrade; i <= ( int )stageInfo.maxGrade; i++ )
		{
			if( i > ( int )stageInfo.minGrade )
			{
				result += ", ";
			}
			result += AccountInfoManager.Instance.GetGradeName( ( CommonDefine.UserGrade )i ); 
		}
		return result;
	}
#endregion
}
