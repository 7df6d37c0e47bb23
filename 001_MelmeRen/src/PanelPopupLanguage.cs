/*
 * Language picker popup. Each opening rebuilds one slot per language from the localization manager
 * and marks the current language's slot as both selected and in use. Slot clicks come back through
 * SelectSlot, which keeps one slot highlighted at a time. Accept moves the in-use mark, switches
 * the language, reloads the info managers, sets the game mode and changes to the main menu phase;
 * Cancel only closes the popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelPopupLanguage : UIPopupPanel
{
	//============================================================
	//instance
	//============================================================
	
    public GameObject langSelectOriginalSlot;
    public UIGrid langSelectUiGrid;
    public UIDraggablePanel draggablePanel;
	
	public GameObject btnAccept;
	public GameObject btnCancel;
	
	
	/// <summary>
	/// Language and slot last chosen through SelectSlot; Accept applies these.
	/// </summary>
	private string m_selectedLanguage;
	private PanelPopupLanguageSlot m_selectedSlot;
	
	private List<GameObject> m_listSlots = new List<GameObject>();
	
	
	
	
	//============================================================
	//UIPopupPanel class function
	//============================================================

	protected override void OnIn (bool isFirstCall)
	{
		// Templates are hidden and buttons wired only on the first opening; later openings only
		// rebuild the slots.
		if(isFirstCall){
			langSelectOriginalSlot.SetActive(false);

			UIEventListener.Get(btnAccept).onClick = OnClickFunction;
			UIEventListener.Get(btnCancel).onClick = OnClickFunction;
		}
		
		// ClearSlot sets m_selectedLanguage to null, so SelectSlot below does not skip the current
		// language as if it were already chosen.
		ClearSlot();
		
		string[] languageList = NGUILocalizationManager.instance.GetLanguageList();
		
		string nowLanguage = Localization.instance.currentLanguage;
		for(int i=0; i<languageList.Length; ++i){
			PanelPopupLanguageSlot slot = MakeSlot(languageList[i]);
			
			// The slot matching the current language starts both highlighted and marked in use.
			if(nowLanguage == languageList[i]){
				SelectSlot(slot);
				slot.SetUse(true);
			}
			
		}
		
		langSelectUiGrid.sorted = true;
		langSelectUiGrid.Reposition();
		// Moves the scroll view back to its start after the rebuild.
		draggablePanel.ResetPosition();
	}
	
	
	//============================================================
	//UIEvent function
	//============================================================
	
	private void OnClickFunction(GameObject go)
	{
		if( go == btnAccept ){
			
			//언어선택
			UseSlot(m_selectedSlot);
			// Accept does not call Out; the popup stays up as the managers reload and the phase
			// changes to the main menu.
			NGUILocalizationManager.instance.OnLocalize(m_selectedLanguage);
			
			AccountInfoManager.Instance.Load();
			AchievementInfoManager.Instance.Load();
			EquipmentInfoManager.Instance.Load();
			RankManager.Instance.Load();
			StageInfoManager.Instance.Load();

            GameManager.Instance.ChangeGameMode(CommonDefine.GameMode.OneOnOne);
            
			PhaseManager.Instance.ChangePhase(CommonDefine.Phase.Mainmenu);
			
		} else if( go == btnCancel ) {
			//팝업닫기
			Out();
		}
	}
	
	
	
	
	//============================================================
	//instance function
	//============================================================
	
	public void SelectSlot(PanelPopupLanguageSlot slot)
	{
		// Only the highlight changes here; the in-use mark moves later, on Accept, through
		// UseSlot.
		string selectlanguage = slot.GetLanguage();
		
		//같은 언어 선택은 무시
		if(selectlanguage == m_selectedLanguage){
			return;
		}
		
		m_selectedLanguage = selectlanguage;
		
		if(m_selectedSlot != null){
			m_selectedSlot.SetSelected(false);
		}
		
		// The new slot becomes the one Accept will pass to UseSlot.
		m_selectedSlot = slot;
		
		slot.SetSelected(true);
	}
	
	
	
	/// <summary>
	/// Clears the in-use mark on every slot, then sets it on the given one, so only that slot shows
	/// it.
	/// </summary>
	private void UseSlot(PanelPopupLanguageSlot useSlot)
	{
		foreach(GameObject slot in m_listSlots){
			PanelPopupLanguageSlot scr = slot.GetComponent<PanelPopupLanguageSlot>();
			if(scr == null){
				continue;
			}
			scr.SetUse(false);
		}
		
		useSlot.SetUse(true);
	}
	
	
	
	private void ClearSlot()
	{
		foreach(GameObject slot in m_listSlots){
			DestroyImmediate(slot);
		}
		m_listSlots.Clear();
		
		m_selectedLanguage = string.Empty;
		m_selectedLanguage = null;
	}
	
	
	
	/// <summary>
	/// Returns the slot's script so OnIn can select and mark the current language's slot.
	/// </summary>
	private PanelPopupLanguageSlot MakeSlot(string language)
	{
		GameObject slot = Instantiate (langSelectOriginalSlot) as GameObject;
		slot.SetActive(true);
		
		PanelPopupLanguageSlot slotScr = slot.GetComponent<PanelPopupLanguageSlot>();
		Utility.SetParentSaveChildLocalTranform(langSelectUiGrid.transform, slot.transform);
		slotScr.Play(language, this);
		m_listSlots.Add(slot);
		
		return slotScr;
	}
}
