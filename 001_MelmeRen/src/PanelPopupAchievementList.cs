/*
 * Shows all achievements in pages of 26 slots, with a total progress gauge and prev/next buttons.
 * OnIn refreshes the play-time achievement and the totals, resets to page 1 and builds it. Each
 * page change destroys the old slots and stops their pending icon downloads. It then clones
 * originalSlot for every achievement on the new page and re-sorts the grid. Icon download keys are
 * kept so that OnOut and every rebuild can cancel loads for slots about to vanish.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelPopupAchievementList : UIPopupPanel
{
    const int SlotCountPerPage = 26;
	
	public UIDraggablePanel draggablePanel;
	public UISprite spriteTotalAchievementProgress;
	public UILabel labelTotalAchievementInfo;

	public UILabel labelPage;
	public GameObject btnPrev;
	public GameObject btnNext;

	public GameObject originalSlot;
	public UIGrid uiGrid;

	List<string> m_listAchievementIconKey = new List<string>();
	List<GameObject> m_listSlots = new List<GameObject>();

    int m_currentPage = 1;
    int m_maxPageCount = 1;

    protected override void OnIn(bool isFirstCall)
    {
        // Play time is turned into whole hours by dividing by 3600 and truncating, e.g. 7199 gives
        // 1, before it goes to the achievement manager.
        int totalPlayTimeInHour = (int)(AccountStatisticsManager.Instance.PlayTime / 3600);
        AchievementManager.Instance.SetPlayTime(totalPlayTimeInHour);

		UpdateTotalProgress();

		m_currentPage = 1;
		// Ceiling division: 53 achievements give 53 / 26 = 2 plus 1 for the remainder, so 3 pages,
		// while 52 give exactly 2.
		m_maxPageCount = AchievementInfoManager.Instance.AchievementCount / SlotCountPerPage + ((AchievementInfoManager.Instance.AchievementCount % SlotCountPerPage) == 0 ? 0 : 1);
		UpdatePageLabel();
		UpdateButtons();



		UIEventListener.Get(btnPrev).onClick = OnClickFunction;
		UIEventListener.Get(btnNext).onClick = OnClickFunction;

		if(isFirstCall)
		{
			// The template slot stays inactive, so only its clones appear in the grid.
			originalSlot.SetActive(false);
		}
        MakeAchievementPage(m_currentPage);
    }
    
    protected override void OnOut()
    {
		StopAllAchievementIconWWW();
    }
    
	void OnClickFunction(GameObject go)
	{
		if(go == btnPrev)
		{
			if(m_currentPage > 1)
			{
				m_currentPage--;
				UpdatePageLabel();
				UpdateButtons();
				MakeAchievementPage(m_currentPage);
			}
		}
		else if(go == btnNext)
		{
			if(m_currentPage < m_maxPageCount)
			{
				m_currentPage++;
				UpdatePageLabel();
				UpdateButtons();
				MakeAchievementPage(m_currentPage);
			}
		}
	}
	
	void UpdateTotalProgress()
	{
		float achievementGaugeRatio = (float)AchievementManager.Instance.ClearCount / (float)AchievementInfoManager.Instance.AchievementCount;
		spriteTotalAchievementProgress.fillAmount = achievementGaugeRatio;
		labelTotalAchievementInfo.text = Localization.instance.Get("PopupAchievement_TotalProgress", AchievementManager.Instance.ClearCount, AchievementInfoManager.Instance.AchievementCount, achievementGaugeRatio * 100.0f);
	}

	void UpdatePageLabel()
	{
		labelPage.text = string.Format("{0} / {1}", m_currentPage, m_maxPageCount);
	}

	void UpdateButtons()
	{
		btnPrev.SetActive(m_currentPage > 1);
		btnNext.SetActive(m_currentPage < m_maxPageCount);
	}

    void MakeAchievementPage(int page)
    {
        ClearSlot();

        AchievementInfo[] infos = AchievementInfoManager.Instance.GetAchievement();
        if(infos.Length == 0) {
            Out();
        }

        // Page 2 covers indices 26 to 51; the loop stops early at the end of the array, so the
        // last page can hold fewer slots.
        int startIndex = (m_currentPage - 1) * SlotCountPerPage;
        int maxIndex = startIndex + SlotCountPerPage;

        for(int i = startIndex; i < maxIndex; ++i)
        {
            if(i >= infos.Length) 
                break;

            MakeAchievementSlot(infos[i]);
        }

		uiGrid.sorted = true;
		uiGrid.Reposition();
		draggablePanel.ResetPosition();
    }
    
    void ClearSlot()
    {
		StopAllAchievementIconWWW();

        foreach(GameObject go in m_listSlots)
        {
            // DestroyImmediate removes the slots at once, so the Reposition that follows in
            // MakeAchievementPage does not lay out slots still pending destruction.
            DestroyImmediate(go);
        }
        
        m_listSlots.Clear();
    }

	void StopAllAchievementIconWWW()
	{
		foreach(string key in m_listAchievementIconKey)
		{
			WWWManager.Instance.StopWWW(key);
		}

		m_listAchievementIconKey.Clear();
	}
    
    void MakeAchievementSlot(AchievementInfo info)
    {
        GameObject newObject = (GameObject)Instantiate(originalSlot);
        newObject.SetActive(true);
        PanelPopupAchievementSlot slot = newObject.GetComponent<PanelPopupAchievementSlot>(); 
        Utility.SetParentSaveChildLocalTranform(uiGrid.transform, newObject.transform);

		// The key is recorded before Play starts that slot's icon download, so
		// StopAllAchievementIconWWW can cancel it later.
		m_listAchievementIconKey.Add(WWWManager.MakePrivateKey(info.iconUrl));
        slot.Play(info);
        m_listSlots.Add(newObject);
    }
}
