/*
 * Mission-clear popup. OnIn shows the reward just earned, then fills a progress bar and places one
 * marker per mission reward along the line between the start and end transforms. The step matching
 * the current progress gets a clear ring. The button closes the popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelPopupMissionClear : UIPopupPanel
{
	public GameObject goProgressGraph;
	public UISprite spriteProgressBar;
	public GameObject rewardSlot;
	public Transform transProgressStart;
	public Transform transProgressEnd;
	public PanelPopupMissionClearReward clearReward;
	public GameObject btnGetReward;
	
	int m_currentProgress;
	int m_rewardCount;
	
	List<GameObject> m_listRewardSlot = new List<GameObject>();
	
	void Awake()
	{
		rewardSlot.SetActive(false);
		UIEventListener.Get(btnGetReward).onClick = OnClickFunction;
	}

	protected override void OnIn(bool isFirstCall)
	{
		UpdateClearReward();
		
		// Destroys the previous opening's markers so that reopening the popup does not duplicate
		// them.
		ClearRewardSlot();
		
		m_currentProgress = MissionManager.Instance.CurrentProgress;
		
		MissionRewardInfo[] infos = MissionManager.Instance.MissionRewardInfos();
		
		m_rewardCount = infos.Length;
		
		// Progress is 1-based. With progress 3 of 5 rewards, the fill is (3-1)/(5-1) = 0.5, and
		// Clamp01 keeps the value between 0 and 1.
		spriteProgressBar.fillAmount = Mathf.Clamp01(((float)m_currentProgress - 1) / ((float)m_rewardCount - 1));
		
		foreach (MissionRewardInfo info in infos)
		{
			MakeRewardSlot(info);
		}
	}
	
	void UpdateClearReward()
	{
		clearReward.Play(MissionManager.Instance.CurrentRewardInfo());
	}
	
	void ClearRewardSlot()
	{
		foreach (GameObject go in m_listRewardSlot)
		{
			DestroyImmediate(go);
		}
		
		m_listRewardSlot.Clear();
	}
	
	void MakeRewardSlot(MissionRewardInfo info)
	{
		GameObject go = Instantiate(rewardSlot) as GameObject;
		go.SetActive(true);
		
		PanelPopupMissionClearRewardSlot slot = go.GetComponent<PanelPopupMissionClearRewardSlot>();
		
		// Uses the same 1-based ratio as the bar, so sequence 1 sits at the start transform and
		// the last sequence at the end. Sequence 2 of 5 gives 0.25.
		float ratio = (float)(info.sequence - 1) / ((float)m_rewardCount - 1);
		go.transform.localPosition = ((transProgressEnd.localPosition - transProgressStart.localPosition) * ratio) + transProgressStart.localPosition;

		Utility.SetParentSaveChildLocalTranform(goProgressGraph.transform, go.transform);
		
		// Only the marker whose sequence equals the current progress gets the clear ring.
		slot.Play(info, m_currentProgress == info.sequence);
		
		m_listRewardSlot.Add(go);
	}
	
	void OnClickFunction(GameObject go)
	{
		if (go == btnGetReward)
		{
			Out();				
		}
	}
}
