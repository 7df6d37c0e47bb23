/*
 * Runs the stage selection carousel. It builds one slot per stage from two template objects and
 * shows only the slots open on the server's day of week that match the current single or multi
 * game mode. It then centers the panel on a starting slot. On each entry it rebuilds the slots
 * after a language change, or refilters them after a mode or day change, and it throttles a stage
 * user-count request. Arrow clicks move the draggable panel one cell at a time, and a selected
 * stage becomes a phase change on the next update.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PanelStageSelect : UIPopupPanel 
{
    const float loadStageDelayTime = 1.0f;
    /// <summary>
    /// Seconds between StageUserCntReq network calls, which is ten minutes.
    /// </summary>
    const float stageUserCntReqDelayTime = 600.0f;

    public UICenterOnChild uiCenterOnChild;
    public UIDraggablePanel dragablePanel;
    public UIGrid uiGrid;
    public GameObject originalObject;
    public GameObject originalSingleObject;

    public PanelStageSelectArrow panelStageSelectArrow;
    public AudioClip changeCenterAudioClip;

    /// <summary>
    /// All built slots, sorted by name, and the subset currently shown; the shown list keeps the
    /// same order because it is filled by walking the full list.
    /// </summary>
    List<PanelStageSelectStageSlotBase> m_listStageSlots = new List<PanelStageSelectStageSlotBase>();
    List<PanelStageSelectStageSlotBase> m_listShowStageSlots = new List<PanelStageSelectStageSlotBase>();

    /// <summary>
    /// Set once the phase change has been requested, so UpdateStartGame fires it only once per
    /// entry; OnIn resets it.
    /// </summary>
    bool m_isChangePhase = false;
    StageInfo m_selectStageInfo;
    GameObject m_currentSelectObject;
    float m_nextStageUserCntReqTime = 0.0f;
    /// <summary>
    /// Equals the shown slot count after UpdateStageSlot; UpdateArrow uses it to compute the scroll
    /// range.
    /// </summary>
    int m_activeSlotCount = 0;
    
    /// <summary>
    /// Stays false until the first IsChangeServerDayOfWeek call, which reports a change.
    /// </summary>
    bool m_isCheckDayOfWeek = false;
    DayOfWeek m_lastServerDayOfWeek = DayOfWeek.Monday;
    string m_lastLangage = string.Empty;
    CommonDefine.GameMode m_lastGameMode = CommonDefine.GameMode.Invalid;

    protected override void OnIn(bool isFirstCall)
    {
        // The templates are hidden only on the first entry; each copy made from them is activated
        // in MakeStageInfo(StageInfo).
        if (isFirstCall)
        {
            originalObject.SetActive(false);
            originalSingleObject.SetActive(false);
        }

        if (uiCenterOnChild == null)
        {
            uiCenterOnChild = GetComponentInChildren<UICenterOnChild>();
        }

        if (isFirstCall)
        {
            panelStageSelectArrow.SetClickDelegate(OnClickLeftRight);
            MakeStageInfo();
            UpdateStageSlot();
            uiCenterOnChild.onFinished = DragFinished;
        }
        else if (m_lastLangage != Localization.instance.currentLanguage)
        {
            MakeStageInfo();
            UpdateStageSlot();
        }
        else if (m_lastGameMode != GameManager.Instance.CurrentGameMode || IsChangeServerDayOfWeek())
        {
            UpdateStageSlot();
        }

        StageUserCntReq();

        m_selectStageInfo = null;
        m_isChangePhase = false;

        // Asks for online friends' stage info only when the last notification is older than the
        // configured delay, measured on the real-time clock.
        if(BKNetwork.Instance.LastNotifyOnlineFriendsTime + BowlingDefine.requestOnlineFriendStageInfoDelayTime < TimeHelper.realtimeSinceStartup)
        {
            BKNetwork.Instance.RequestOnlineFriendStageInfo();
        }

        // Stored after the checks above, so the next entry compares against this entry's mode and
        // language.
        m_lastGameMode = GameManager.Instance.CurrentGameMode;
        m_lastLangage = Localization.instance.currentLanguage;
    }

    protected override void OnUpdate()
    {
        if (IsInOrOutAnimationPlaying) return;

        UpdateStartGame();
        UpdateArrow();
    }

    /// <summary>
    /// Finds the shown slot lying within half a cell (plus one unit) of the panel's center, then
    /// springs the panel to that slot's neighbour, clamped to the first and last slot. Example:
    /// with cellWidth 200 and panel x -400, a slot at x 400 matches; moving right targets a slot at
    /// x 600, so the panel springs to -600. If no slot matches, the panel springs to the origin.
    /// </summary>
    public void Move(bool isLeft)
    {
        int stageSlotCount = m_listShowStageSlots.Count;

        Vector3 currentPosition = dragablePanel.transform.localPosition;
        Vector3 movePosition = Vector3.zero;
        for (int i = 0; i < stageSlotCount; i++)
        {
            if (Mathf.Abs(currentPosition.x + m_listShowStageSlots[i]._localPosition.x) < uiGrid.cellWidth / 2.0f + 1.0f)
            {
                int index = Mathf.Clamp(i + (isLeft ? -1 : 1), 0, stageSlotCount - 1);
                movePosition = m_listShowStageSlots[index]._localPosition;
                // The panel moves opposite to the slot, so the slot's x is negated to bring it to
                // the center.
                movePosition.x = -movePosition.x;
                break;
            }
        }

        // The third argument is the spring strength; when the spring ends, MoveFinished recenters
        // to snap onto a child.
        SpringPanel springPanel = SpringPanel.Begin(dragablePanel.gameObject, movePosition, 8.0f);
        springPanel.onFinished = MoveFinished;
    }

    void MoveToFirstStage()
    {
        if (GameManager.Instance.CurrentGameMode == CommonDefine.GameMode.Single)
        {
            MoveToFirstStageSingle();
        }
        else
        {
            MoveToFirstStageMulti();
        }

    }

    /// <summary>
    /// Walks the shown slots in order while the account's chips allow play and the user's grade
    /// reaches the stage's minimum, stopping at the first slot that fails either test. The last
    /// passing slot becomes the start. The index counts passing slots from -1: three affordable
    /// slots followed by one the user can't afford give index 2, so the panel moves to x = -2 ×
    /// cellWidth.
    /// </summary>
    void MoveToFirstStageMulti()
    {
        int index = -1;
        PanelStageSelectStageSlotBase slot = null;
        foreach(PanelStageSelectStageSlotBase tempSlot in m_listShowStageSlots)
        {
            if (tempSlot._activeSelf == false ) continue;
            
            StageInfo info = tempSlot.GetStageInfo();
            if(info.IsPlayPossible(AccountManager.Instance.Chip))
            {
                if(AccountManager.Instance.CurrentUserGrade < info.minGrade)
                {
                    break;
                }

                slot = tempSlot;
                index++;
            }
            else
            {
                break;
            }
        }

        if (slot != null)
        {
            dragablePanel.DisableSpring();
            // MoveRelative takes an offset, so the current position is subtracted to land on the
            // absolute target; any running spring is stopped first.
            dragablePanel.MoveRelative(new Vector3(-uiGrid.cellWidth * index, 0.0f, 0.0f) - dragablePanel.transform.localPosition);
            m_currentSelectObject = slot.gameObject;
        }
    }

    /// <summary>
    /// Picks the first active shown slot; the index is 0 whenever one is found, so the panel moves
    /// to x 0.
    /// </summary>
    void MoveToFirstStageSingle()
    {
        int index = -1;
        PanelStageSelectStageSlotBase slot = null;
        foreach(PanelStageSelectStageSlotBase tempSlot in m_listShowStageSlots)
        {
            if(tempSlot._activeSelf == false ) continue;

            slot = tempSlot;
            index++;
            break;
        }

        if (slot != null)
        {
            dragablePanel.DisableSpring();
            dragablePanel.MoveRelative(new Vector3(-uiGrid.cellWidth * index, 0.0f, 0.0f) - dragablePanel.transform.localPosition);
            m_currentSelectObject = slot.gameObject;
        }
    }
    
    void StageUserCntReq()
    {
        // On the first entry the next request time is 0, so a request is sent; after that,
        // requests go out at most once per stageUserCntReqDelayTime.
        if(TimeHelper.time >= m_nextStageUserCntReqTime)
        {
            BKNetwork.Instance.StageUserCntReq();
            m_nextStageUserCntReqTime = TimeHelper.time + stageUserCntReqDelayTime;
        }
    }

    void UpdateCenterObject()
    {
        // Plays the newly centered stage's downloaded audio asset, plus the change sound, only
        // when the centered object differs from the last one seen.
        if (m_currentSelectObject != uiCenterOnChild.centeredObject)
        {
            m_currentSelectObject = uiCenterOnChild.centeredObject;
            PanelStageSelectStageSlotBase slot = m_currentSelectObject.GetComponent<PanelStageSelectStageSlotBase>();

            AudioClip audioClip = DownloadAssetManager.Instance.GetAsset<AudioClip>(slot.GetStageInfo().assetID, "audio");
            AudioManager.Instance.PlayAudioClip(audioClip);

            AudioManager.Instance.PlayAudioClip(changeCenterAudioClip);
        }
    }

    void UpdateStartGame()
    {
        // m_selectStageInfo is set by OnStageSelect from a slot callback; the target phase depends
        // on the stage's type.
        if (m_selectStageInfo != null && m_isChangePhase == false)
        {
            if (m_selectStageInfo.stageType == CommonDefine.StageType.Single)
            {
                PhaseManager.Instance.ChangePhase(CommonDefine.Phase.SingleGameReady);
            }
            else
            {
                PhaseManager.Instance.ChangePhase(CommonDefine.Phase.GameReady);
            }

            m_isChangePhase = true;
        }
    }

    void UpdateArrow()
    {
        int activeSlotCount = m_activeSlotCount;
        // The panel's x becomes more negative as it scrolls right, so currentX is the scroll
        // distance. Example: 4 shown slots with cellWidth 200 give maxMove 600. At currentX 0 only
        // the right arrow shows, at 600 only the left one shows, and between 100 and 500 both
        // show.
        float maxMove = uiGrid.cellWidth * (activeSlotCount - 1);
        float currentX = -dragablePanel.transform.localPosition.x;
        bool showLeft = currentX > uiGrid.cellWidth / 2.0f;
        bool showRight = currentX < maxMove - uiGrid.cellWidth / 2.0f;

        panelStageSelectArrow.ShowLeft(showLeft);
        panelStageSelectArrow.ShowRight(showRight);
    }

    /// <summary>
    /// Destroys every existing slot and builds new ones for all stage infos. It clears the shown
    /// list but does not filter, so callers follow it with UpdateStageSlot. DestroyImmediate
    /// removes the old slots at once, so the Reposition below lays out only the new ones.
    /// </summary>
    void MakeStageInfo()
    {
        m_activeSlotCount = 0;
        m_listShowStageSlots.Clear();

        foreach(PanelStageSelectStageSlotBase obj in m_listStageSlots)
        {
            DestroyImmediate(obj.gameObject);
        }
        m_listStageSlots.Clear();

        StageInfo[] stageInfoList = StageInfoManager.Instance.GetStageInfos();
        foreach (StageInfo info in stageInfoList)
        {
            MakeStageInfo( info );
        }

        uiGrid.sorted = true;
        uiGrid.Reposition();
        // Sorting the list by object name, which is the zero-padded view order, matches the grid's
        // name-sorted layout.
        m_listStageSlots.Sort(SortSlot);
        uiCenterOnChild.Recenter();
    }

    void UpdateStageSlot()
    {
        m_activeSlotCount = 0;
        m_listShowStageSlots.Clear();
        
        // Read once, so every slot in this pass is checked against the same day.
        DayOfWeek serverDayOfWeek = BKNetwork.Instance.ServerTime.DayOfWeek;

        foreach (PanelStageSelectStageSlotBase slot in m_listStageSlots)
        {
            StageInfo info = slot.GetStageInfo();
            
            // A slot is shown when its stage is open today and its type fits the mode: single
            // stages in single mode, every other stage type in the other modes.
            bool active = StageInfoManager.Instance.IsOpenStage(info.id, serverDayOfWeek) &&
                            ((info.stageType == CommonDefine.StageType.Single &&  GameManager.Instance.CurrentGameMode == CommonDefine.GameMode.Single) ||
                            (info.stageType != CommonDefine.StageType.Single &&  GameManager.Instance.CurrentGameMode != CommonDefine.GameMode.Single));

            slot.SetActive(active);
            slot.ChangeMode();
            
            if(active)
            {
                m_activeSlotCount++;
                m_listShowStageSlots.Add(slot);
            }
        }

        uiGrid.Reposition();
        MoveToFirstStage();
        // Saved for IsChangeServerDayOfWeek to compare on the next entry.
        m_lastServerDayOfWeek = BKNetwork.Instance.ServerTime.DayOfWeek;
    }

    void MakeStageInfo(StageInfo stageInfo)
    {
        GameObject stageObj;
        if (stageInfo.stageType == CommonDefine.StageType.Single)
        {
            stageObj = GameObject.Instantiate(originalSingleObject) as GameObject;
        }
        else
        {
            stageObj = GameObject.Instantiate(originalObject) as GameObject;
        }
        
        stageObj.SetActive(true);
        // The name is the zero-padded view order (7 becomes "007"), so name sorting follows
        // numeric order for values up to 999.
        stageObj.name = string.Format("{0:000}", stageInfo.viewOrder);
        PanelStageSelectStageSlotBase slot = stageObj.GetComponent<PanelStageSelectStageSlotBase>();
        // Passes OnStageSelect as the slot's select callback.
        slot.Play(stageInfo, OnStageSelect);
        Utility.SetParentSaveChildLocalTranform(uiGrid.transform, stageObj.transform);

        m_listStageSlots.Add(slot);
    }

    /// <summary>
    /// Returns true on its first call. After that it compares the server's current day with the day
    /// saved by the last UpdateStageSlot.
    /// </summary>
    bool IsChangeServerDayOfWeek()
    {
        if (m_isCheckDayOfWeek == false)
        {
            m_isCheckDayOfWeek = true;
            return true;
        }
        return !(m_lastServerDayOfWeek == BKNetwork.Instance.ServerTime.DayOfWeek);
    }

    /// <summary>
    /// Orders slots by object name, which is the zero-padded view order set in
    /// MakeStageInfo(StageInfo).
    /// </summary>
    int SortSlot(PanelStageSelectStageSlotBase a, PanelStageSelectStageSlotBase b)
    {
        return a.name.CompareTo(b.name);
    }

    void MoveFinished()
    {
        uiCenterOnChild.Recenter();
    }

    void DragFinished()
    {
        UpdateCenterObject();
    }

    void OnStageSelect(StageInfo stageInfo)
    {
        StageManager.Instance.SetStageIndex(stageInfo.id);
        m_selectStageInfo = stageInfo;
    }

    void OnClickLeftRight(bool isLeft)
    {
        Move(isLeft);
    }
}
