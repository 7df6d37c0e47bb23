/*
 * Popup back button that calls every registered delegate when it is clicked, or when the device
 * back key is pressed while this panel has focus and input defence is off. All registered
 * delegates are dropped when the panel goes out, so callers must register again after reopening.
 */
using UnityEngine;

public class PanelShopBackBtn : UIPopupPanel {
	
	public delegate void BackBtnClickDelegate ();
	
	public GameObject btnBack;
	
	private BackBtnClickDelegate m_backBtnDelegate;
	
	void Awake()
	{
		UIEventListener.Get(btnBack).onClick += OnClickFunction;
	}
	
	protected override void OnOut ()
	{
		m_backBtnDelegate = null;
	}
	
	protected override void OnUpdate ()
	{
		if (UIPopupPanelManager.IsActiveInputDefence == false &&
			InputHelper.IsPressedBackButton &&
			IsFocus) {
            Back();
        }
	}
	
	private void Back ()
	{
		if (m_backBtnDelegate != null) {
			m_backBtnDelegate();
		}
	}
    
    void OnClickFunction(GameObject go)
	{
		if (go == btnBack) {
			Back();
		}
	}
    
    public void AddBackBtnClickDelegate (BackBtnClickDelegate clickDelegate) 
	{
		m_backBtnDelegate += clickDelegate;
	}
	
	public void DeleteBackBtnClickDelegate (BackBtnClickDelegate clickDelegate)
	{
		m_backBtnDelegate -= clickDelegate;
	}
}
