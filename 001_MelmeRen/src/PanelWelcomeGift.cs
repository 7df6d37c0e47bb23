using UnityEngine;

public class PanelWelcomeGift : UIPopupPanel 
{
	public UILabel labelCash;							// 캐쉬 지급량 라벨
	public UILabel labelChip;							// 칩 지급량 라벨
	public UILabel labelTicket;							// 티켓 지급량 라벨
	
	/// <summary>
	/// Fills the popup with the cash, chip and ticket amounts granted at login.
	/// </summary>
	protected override void OnIn(bool isFirstCall)
	{
		labelCash.text = AccountManager.Instance.LoginCash.ToString();
		labelChip.text = AccountManager.Instance.LoginChip.ToString();
		labelTicket.text = AccountManager.Instance.LoginTicket.ToString();

		// A touch on the panel closes it; the title waits for that before leaving.
		if(isFirstCall)
			UIEventListener.Get(gameObject).onClick = go => Out();
	}
}
