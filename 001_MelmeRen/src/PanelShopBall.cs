/*
 * Shop panel with ball and pin tabs. SetTap shows the chosen tab's panel and checks its button
 * while hiding and unchecking the other, and both buttons route their clicks to SetTap.
 */
using UnityEngine;

public class PanelShopBall : UIPopupPanel {
	
	public enum Tap {
		Ball,
		Pin,
	}
	
	public PanelShopBallTapBall panelShopBallTapBall;
	public PanelShopBallTapPin panelShopBallTapPin;
	
	public UICheckbox btnBall;
	public UICheckbox btnPin;
	
	void Awake()
	{
		UIEventListener.Get(btnBall.gameObject).onClick = OnClickFunction;
		UIEventListener.Get(btnPin.gameObject).onClick = OnClickFunction;
	}
	
	public void SetTap (Tap tap) {
		panelShopBallTapBall.SetActive(tap == Tap.Ball);
		panelShopBallTapPin.SetActive(tap == Tap.Pin);
		
		btnBall.isChecked = (tap == Tap.Ball);
		btnPin.isChecked = (tap == Tap.Pin);
	}
	
	void OnClickFunction (GameObject go)
	{
		if (go == btnBall.gameObject) {
			SetTap(Tap.Ball);
		} else if (go == btnPin.gameObject) {
			SetTap(Tap.Pin);
		}
	}
	
}
