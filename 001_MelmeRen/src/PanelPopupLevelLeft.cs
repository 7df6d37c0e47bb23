/*
 * Shows how many levels remain before the next level with a bonus reward, and what that level
 * gives. OnIn reads the player's level and the next bonus level, picks the heading text by the
 * gap, and shows the reward as either a chip amount or a ticket/size-up amount. It also sets a
 * line about the next reward bonus. A touch anywhere on the panel closes it.
 */
using UnityEngine;

public class PanelPopupLevelLeft : UIPopupPanel
{
	const int chipLabelLongLength = 9;
	
	public UILabel labelHead;
	public UILabel labelNowLevel;
	public UILabel labelNextLevel;
	public UILabel labelLastLevel;
	public GameObject nextLevel;
	public GameObject cashTicketObject;
	public UILabel labelCashTicketRewardCount;
	public GameObject chipObject;
	public UILabel labelChipRewardCount;
	public UILabel labelChipRewardCountLong;
	public GameObject chipCountObject;
	public GameObject chipCountObjectLong;
	public UILabel labelNextRewardBonus;

	protected override void OnIn(bool isFirstCall)
	{
		UIEventListener.Get(gameObject).onClick = go => Out();    // the scene's close: a touch on the panel
		int nextBonusRewardLevel = AccountInfoManager.Instance.GetNextBonusRewardLevel(AccountManager.Instance.Level);
		// For example, at level 7 with the next bonus at level 10 the gap is 3, which uses the
		// plural heading and shows the middle label, level 8.
		int levelGapCount = nextBonusRewardLevel - AccountManager.Instance.Level;

		if (levelGapCount > 1)
		{
			labelHead.text = Localization.instance.Get("PopupLevelLeft_Head", levelGapCount);
		}
		else
		{
			labelHead.text = Localization.instance.Get("PopupLevelLeft_Head_1Level");
		}

		labelNowLevel.text = AccountManager.Instance.Level.ToString();
		labelNextLevel.text = (AccountManager.Instance.Level + 1).ToString();
		labelLastLevel.text = nextBonusRewardLevel.ToString();
		// The intermediate-level marker only makes sense when at least one level lies between now
		// and the bonus level.
		nextLevel.SetActive(levelGapCount >= 2);

		int chip = 0,
			cashTicket = 0,
			sizeUp = 0;
		AccountInfoManager.Instance.GetLevelUpReward(nextBonusRewardLevel, out chip, out cashTicket, out sizeUp);

		// Takes whichever reward amount is largest, so one formatted string serves both the chip
		// and the ticket display.
		var rewardStr = Localization.instance.Get("PopupLevelLeft_Reward" , Mathf.Max(chip, cashTicket, sizeUp));

		if (chip > 0)
		{
			chipObject.SetActive(true);
			cashTicketObject.SetActive(false);
			
			// 숫자가 길경우 너무작아 보임을 예방하기 위한 
			bool isLong = rewardStr.Length >= chipLabelLongLength;
			// The threshold counts characters of the whole localized string, not digits.
			labelChipRewardCount.text = isLong == false ? rewardStr : string.Empty;
			labelChipRewardCountLong.text = isLong == true ? rewardStr : string.Empty;
			chipCountObject.SetActive(isLong == false);
			chipCountObjectLong.SetActive(isLong == true);
		}
		
		// This block runs after the chip block, so when chips and tickets or size-ups are both
		// positive, the ticket view wins. When every amount is 0, neither object is changed.
		if (cashTicket > 0 || sizeUp > 0)
		{
			chipObject.SetActive(false);
			cashTicketObject.SetActive(true);
			
			labelCashTicketRewardCount.text = rewardStr;
		}

		string txtNextRewardBonus = string.Empty;

		// 다음 보상 효과의 단에 도달하지 않았을 경우
		if (nextBonusRewardLevel > 0)
		{
			int bonusRate = AccountInfoManager.Instance.GetLevelRewardBonus(nextBonusRewardLevel);
			// A gap of one level uses the "next" text. Any other positive bonus level uses the
			// "next next" text.
			if (levelGapCount == 1)
				txtNextRewardBonus = Localization.instance.Get("PopupLevelLeft_NextRewardBonus", nextBonusRewardLevel , bonusRate);
			else
				txtNextRewardBonus = Localization.instance.Get("PopupLevelLeft_NextNextRewardBonus", nextBonusRewardLevel , bonusRate);
		}
		else
		{
			txtNextRewardBonus = string.Empty;
		}

		labelNextRewardBonus.text = txtNextRewardBonus;
	}
}
