/*
 * League ranking popup with two tabs, total winning and single. Each opening clears the current
 * tab and shows the entry tab, which is total winning by default. Closing saves the open tab as
 * the next entry tab, and SetEnterTap can override it before an opening. SelectTap keeps the page
 * objects and tab checkboxes in step and calls Play on the chosen sub-panel.
 */
using UnityEngine;

public class PanelPopupLeagueRank : UIPopupPanel
{
	//============================================================
	//instance
	//============================================================
	
	public GameObject goTotalWinning;
	public GameObject goSingle;
	
	public GameObject btnTapTotalWinning;
	public GameObject btnTapSingle;
	
	public UICheckbox checkTotalWinning;
	public UICheckbox checkSingle;
	
	
	
	public PanelPopupLeagueRankTotalWinning panelTotalWinning;
	public PanelPopupLeagueRankSingle panelSingle;
	
	
	
	private TapType m_tap;
	private TapType m_enterTap = TapType.TotalWinning;
	
	
	
	//============================================================
	//MonoBehaviour class function
	//============================================================
	
	void Awake()
	{
		UIEventListener.Get(btnTapTotalWinning).onClick = OnClickFunction;
		UIEventListener.Get(btnTapSingle).onClick = OnClickFunction;
		UIEventListener.Get(gameObject).onClick = go => PopupUI.Instance.CloseLeagueRank();	// the scene's close: a touch on the panel
	}
	
	
	//============================================================
	//UIPopupPanel class function
	//============================================================

	protected override void OnIn (bool isFirstCall)
	{
		// Reset to None so SelectTap does not skip the entry tab when it equals the tab left open
		// last time; every opening therefore calls Play again.
		m_tap = TapType.None;
		SelectTap(m_enterTap);
	}
	
	
	protected override void OnOut ()
	{
		// Saves the open tab so the next opening returns to it.
		m_enterTap = m_tap;
	}
	
	
	
	public void SetEnterTap(TapType tap)
	{
		m_enterTap = tap;
	}
	
	
	
	//============================================================
	//UIEvent function
	//============================================================
	
	private void OnClickFunction(GameObject go)
	{
		if (go == btnTapTotalWinning) {
			SelectTap(TapType.TotalWinning);
		}
		else if(go == btnTapSingle){
			SelectTap(TapType.Single);
		}
	}
	
	
	
	
	
	//============================================================
	//instance function
	//============================================================

	public enum TapType
	{
		/// <summary>
		/// None means no tab is shown; selecting it would hide both pages and untick both boxes.
		/// </summary>
		None,
		TotalWinning,
		Single,
	}
	
	
	private void SelectTap(TapType tap)
	{
		// Clicking the tab that is already open does nothing, so Play is not called again.
		if(m_tap == tap){
			return;
		}
		
		m_tap = tap;
		goTotalWinning.SetActive(m_tap == TapType.TotalWinning);
		goSingle.SetActive(m_tap == TapType.Single);
		
		
		checkTotalWinning.isChecked = (m_tap == TapType.TotalWinning);
		checkSingle.isChecked = (m_tap == TapType.Single);
		
		
		// Play runs only on the newly shown sub-panel; None matches no case.
		switch(m_tap){
		case TapType.TotalWinning:
			panelTotalWinning.Play();
			break;

		case TapType.Single:
			panelSingle.Play();
			break;
		}
	}
}
