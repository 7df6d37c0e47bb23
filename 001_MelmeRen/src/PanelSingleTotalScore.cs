/*
 * Shows the last game's score each time the popup opens.
 */
using UnityEngine;

public class PanelSingleTotalScore : UIPopupPanel
{
	public UILabel labelScore;
	
	protected override void OnIn(bool isFirstCall)
	{
		labelScore.text = BowlingGameSystem.Instance.LastMyScore.ToString();
	}
}
