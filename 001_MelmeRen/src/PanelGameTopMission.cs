/*
 * Mission box on the game top bar. Play shows the current mission, an optional second line for
 * missions with winFlag, and the icon and amount of the next reward. It then registers
 * NotifyMissionProgress with MissionManager so that progress changes redraw the first line. After
 * each fill, the background sprites are stretched to the widest visible label.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelGameTopMission : MonoBehaviourObject
{
	/// <summary>
	/// Lower bound in pixels for the background width, so short text never shrinks the box below
	/// it.
	/// </summary>
	private const int PanelMinPixelWidth = 155;

	[System.Serializable]
	public class MissionObject {
		public	GameObject	gameObject;
		public	UILabel		labelDescription;
		public	GameObject	goClear;
		public	GameObject	spriteClearLine;
	}
	
	public MissionObject[]		missions;
	
	public GameObject	goCash;
	public GameObject	goChip;
	public GameObject	goSizeup;
	public GameObject	goTicket;
	public UILabel		labelAmount;

	public Color		colorLabelDefault;
	public Color		colorLabelClear;

	public Transform transSpriteBG;
	public Transform transSpriteBottomBG;

	// Play
	public void Play()
	{
		MissionInfo currentMissionInfo = MissionManager.Instance.CurrentMissionInfo;
		MissionRewardInfo nextMissionRewardInfo = MissionManager.Instance.NextRewardInfo();
		
		// Without a mission or a next reward, the whole box is hidden and no progress callback is
		// registered.
		if (currentMissionInfo == null || nextMissionRewardInfo == null) {
			gameObject.SetActive(false);
			return;
		}

		// mission0
		missions[0].gameObject.SetActive(true);
		missions[0].labelDescription.text = currentMissionInfo.GetDescriptionText();
		missions[0].labelDescription.color = colorLabelDefault;
		missions[0].goClear.SetActive(false);
		missions[0].spriteClearLine.SetActive(true);

		// mission1
		missions[1].gameObject.SetActive(currentMissionInfo.winFlag);
		// The second line uses a fixed localized text and is shown only when the mission's winFlag
		// is set.
		missions[1].labelDescription.text = DesignDataLocalization.Instance.Get("RefMission_Desc0");
		missions[1].labelDescription.color = colorLabelDefault;
		missions[1].goClear.SetActive(false);
		missions[1].spriteClearLine.SetActive(false);
		
		// reward
		goCash.SetActive(nextMissionRewardInfo.rewardType == CommonDefine.RewardCostType.Gold);
		// Only the icon matching the reward type is shown; a Gold reward uses the cash icon, and
		// any other type shows no icon.
		goChip.SetActive(nextMissionRewardInfo.rewardType == CommonDefine.RewardCostType.Chip);
		goSizeup.SetActive(nextMissionRewardInfo.rewardType == CommonDefine.RewardCostType.ConsumeItem);
		goTicket.SetActive(nextMissionRewardInfo.rewardType == CommonDefine.RewardCostType.Ticket);
		labelAmount.text = Localization.instance.Get("NumberX", nextMissionRewardInfo.amount);
		
		MissionManager.Instance.NotifyProgressDelegate = NotifyMissionProgress;

		UpdatePanelSize();
	}

	private void UpdatePanelSize()
	{
		List<float> widthList = new List<float>();

		widthList.Add(PanelMinPixelWidth);

		// Mission 0
		widthList.Add(missions[0].labelDescription.relativeSize.x * missions[0].labelDescription.transform.localScale.x * UILabel.ms_scaleFactor);

		// Mission 1 (If Necessary)
		if (missions[1].gameObject.activeSelf) {
			widthList.Add(missions[1].labelDescription.relativeSize.x * missions[1].labelDescription.transform.localScale.x * UILabel.ms_scaleFactor);
		}

		// For example, labels of 120 and 180 give max(155, 120, 180) = 180, and a single label of
		// 120 gives 155.
		float width = Mathf.Max(widthList.ToArray());

		// Only the x scale changes; the y and z scales stay as set in the scene.
		transSpriteBG.localScale = new Vector3(width, transSpriteBG.localScale.y, transSpriteBG.localScale.z);
		transSpriteBottomBG.localScale = new Vector3(width, transSpriteBottomBG.localScale.y, transSpriteBottomBG.localScale.z);
	}
	
	// NotifyMissionProgress
	public void NotifyMissionProgress()
	{
		MissionInfo currentMissionInfo = MissionManager.Instance.CurrentMissionInfo;
		if (currentMissionInfo == null) {
			return;
		}
		
		// mission0
		missions[0].labelDescription.text = currentMissionInfo.GetDescriptionText();
		// Only the first line follows progress; the second line keeps what Play set.
		missions[0].labelDescription.color = (currentMissionInfo.isClear ? colorLabelClear : colorLabelDefault);
		missions[0].goClear.SetActive(currentMissionInfo.isClear);
		missions[0].spriteClearLine.SetActive(currentMissionInfo.isClear);

		if (currentMissionInfo.isClear) {
			var scale = missions[0].spriteClearLine.transform.localScale;
			// The strike line's x scale is set to the drawn text width, so it spans just the text.
			scale.x = UILabel.TextWidth(missions[0].labelDescription);
			missions[0].spriteClearLine.transform.localScale = scale;
		}

		UpdatePanelSize();
	}
}
