/*
 * Sums the question box bonuses collected in the current game by reward type and shows one amount
 * label per type. If no boxes were collected, the popup closes itself at once through OutNow,
 * before any label is touched.
 */
using UnityEngine;

public class PanelResultYouGotBonus : UIPopupPanel {
	public UILabel labelCash;
	public UILabel labelChip;
	public UILabel labelTicket;
	public UILabel labelInGameItem;

	protected override void OnIn (bool isFirstCall)
	{
		// check queston box
		QuestionBoxInfo[] questionBoxs = QuestionBoxManager.Instance.GetCurrentGamePlayQuestionBoxInfos ();

		if (questionBoxs.Length == 0) {
			OutNow();
			return;
		}

		// total amount
		long totalCash = 0;
		long totalChip = 0;
		long totalTicket = 0;
		long totalInGameItem = 0;

		// Boxes of the same type add together, for example two Chip boxes of 50 and 30 show 80.
		// Types outside these four cases are ignored.
		foreach (var info in questionBoxs) {
			switch (info.type) {
			case CommonDefine.QuestionBoxType.Cash:
				totalCash += info.amount;
				break;
			case CommonDefine.QuestionBoxType.Chip:
				totalChip += info.amount;
				break;
			case CommonDefine.QuestionBoxType.Ticket:
				totalTicket += info.amount;
				break;
			case CommonDefine.QuestionBoxType.InGameItem:
				totalInGameItem += info.amount;
				break;
			}
		}

		// x string
		labelCash.text = Localization.instance.Get ("Result_YouGotTheBonus_Amount", totalCash);
		labelChip.text = Localization.instance.Get ("Result_YouGotTheBonus_Amount", totalChip);
		labelTicket.text = Localization.instance.Get ("Result_YouGotTheBonus_Amount", totalTicket);
		labelInGameItem.text = Localization.instance.Get ("Result_YouGotTheBonus_Amount", totalInGameItem);
	}
}
