/// <summary>
/// One popup panel reused for several error and prompt messages. Each Open method stores the
/// callbacks for its buttons and activates its own content object while deactivating the others. It
/// then calls SetButton to choose a button layout and shows the panel through
/// UIPopupPanelManager.PlayPopup. Clicks reach a single handler, which routes confirm-style buttons
/// to Ok and dismiss-style buttons to Cancel. Both run their stored callback and then close the
/// panel. The Facebook page button runs m_buttonToDo and leaves the panel open. Every Open call
/// overwrites all three callbacks, so callbacks left from an earlier message never fire.
/// </summary>
public class PanelPopupFail : UIPopupPanel
{
	public delegate void VoidDelegate();

	/// <summary>
	/// Button layouts applied by SetButton. Each value names the buttons that stay visible.
	/// </summary>
	public enum ButtonState
	{
		OK,
		Continue,
		ContinueCancel,
		RetryCancel,
		RetryPlayOffline,
		AcceptDecline,
		YesNo,
		OKFacebook,
	};

	public UnityEngine.GameObject btnOkCenter;
	public UnityEngine.GameObject btnContinueCenter;
	public UnityEngine.GameObject btnCancel;
	public UnityEngine.GameObject btnContinue;
	public UnityEngine.GameObject btnRetry;
	public UnityEngine.GameObject btnPlayOffline;
	public UnityEngine.GameObject btnDecline;
	public UnityEngine.GameObject btnAccept;
	public UnityEngine.GameObject btnYes;
	public UnityEngine.GameObject btnNo;
	public UnityEngine.GameObject btnOkRight;
	public UnityEngine.GameObject btnGoFacebookPage;
	public UnityEngine.GameObject objDisconnected;
	public UnityEngine.GameObject objNoNetwork;
	public UnityEngine.GameObject objPurchaseError;
	public UnityEngine.GameObject objServerMaintenance;
	public UnityEngine.GameObject objAddFriendRequest;
	public UnityEngine.GameObject objAcceptFriendRequest;
	public UnityEngine.GameObject objFriendBusy;
	public UnityEngine.GameObject objQuitGame;
	public UnityEngine.GameObject objServerMessage;
	public UILabel labelServerMaintenance;
	public UILabel labelAddFriendRequest;
	public UILabel labelAcceptFriendRequestTitle;
	public UILabel labelAcceptFriendRequestDescription;
	public UILabel labelServerMessageTitle;
	public UILabel labelServerMessageMessage;
	public UILabel labelFriendBusy;

	/// <summary>
	/// Run by Ok before the panel closes. Null is allowed, and then Ok only closes the panel.
	/// </summary>
	private VoidDelegate m_ok = null;
	/// <summary>
	/// Run by Cancel before closing. The Open methods other than OpenAcceptFriendRequest set it to
	/// null, so their dismiss buttons only close the panel.
	/// </summary>
	private VoidDelegate m_cancel = null;
	/// <summary>
	/// Run by the Facebook page button without closing the panel. OpenServerMaintenance sets it to
	/// OpenFacebookPage, and the other Open methods clear it.
	/// </summary>
	private VoidDelegate m_buttonToDo = null;

	private void Awake()
	{
		// Every button shares one handler, which tells them apart by comparing references.
		UIEventListener.Get(btnOkCenter).onClick = OnClickFunction;
		UIEventListener.Get(btnContinueCenter).onClick = OnClickFunction;
		UIEventListener.Get(btnCancel).onClick = OnClickFunction;
		UIEventListener.Get(btnContinue).onClick = OnClickFunction;
		UIEventListener.Get(btnRetry).onClick = OnClickFunction;
		UIEventListener.Get(btnPlayOffline).onClick = OnClickFunction;
		UIEventListener.Get(btnDecline).onClick = OnClickFunction;
		UIEventListener.Get(btnAccept).onClick = OnClickFunction;
		UIEventListener.Get(btnYes).onClick = OnClickFunction;
		UIEventListener.Get(btnNo).onClick = OnClickFunction;
		UIEventListener.Get(btnOkRight).onClick = OnClickFunction;
		UIEventListener.Get(btnGoFacebookPage).onClick = OnClickFunction;
	}

	public void OpenServerMaintenance(string message, int startUtcTime, int endUtcTime, VoidDelegate okDelegate)
	{
		m_ok = okDelegate;
		m_cancel = null;
		m_buttonToDo = OpenFacebookPage;

		objDisconnected.SetActive(false);
		objNoNetwork.SetActive(false);
		objPurchaseError.SetActive(false);
		objServerMaintenance.SetActive(true);
		objAddFriendRequest.SetActive(false);
		objAcceptFriendRequest.SetActive(false);
		objFriendBusy.SetActive(false);
		objQuitGame.SetActive(false);
		objServerMessage.SetActive(false);
		// Both timestamps are converted to local time, and the DateTime values are passed as
		// format arguments after the message.
		System.DateTime startLocalTime = GalnevexCommon.TimeUtility.ToDateTime(startUtcTime).ToLocalTime();
		System.DateTime endLocalTime = GalnevexCommon.TimeUtility.ToDateTime(endUtcTime).ToLocalTime();
		labelServerMaintenance.text = Localization.instance.Get("PopupFail_ServerMaintenace", message,
		                                                       startLocalTime, endLocalTime);
		// The OKFacebook layout pairs the OK button with the Facebook page button, which uses
		// m_buttonToDo.
		SetButton(ButtonState.OKFacebook);
		
		UIPopupPanelManager.PlayPopup(this);
	}

	public void OpenNoNetwork(VoidDelegate retryDelegate)
	{
		// The retry callback is stored as m_ok, so the single centre OK button triggers the retry.
		m_ok = retryDelegate;
		m_cancel = null;
		m_buttonToDo = null;

		objDisconnected.SetActive(false);
		objNoNetwork.SetActive(true);
		objPurchaseError.SetActive(false);
		objServerMaintenance.SetActive(false);
		objAddFriendRequest.SetActive(false);
		objAcceptFriendRequest.SetActive(false);
		objFriendBusy.SetActive(false);
		objQuitGame.SetActive(false);
		objServerMessage.SetActive(false);
		SetButton(ButtonState.OK);

		UIPopupPanelManager.PlayPopup(this);
	}

	public void OpenDisconnect(VoidDelegate okDelegate)
	{
		m_ok = okDelegate;
		m_cancel = null;
		m_buttonToDo = null;

		objDisconnected.SetActive(true);
		objNoNetwork.SetActive(false);
		objPurchaseError.SetActive(false);
		objServerMaintenance.SetActive(false);
		objAddFriendRequest.SetActive(false);
		objAcceptFriendRequest.SetActive(false);
		objFriendBusy.SetActive(false);
		objQuitGame.SetActive(false);
		objServerMessage.SetActive(false);
		SetButton(ButtonState.OK);

		UIPopupPanelManager.PlayPopup(this);
	}

	public void OpenPurchaseError(VoidDelegate continueDelegate)
	{
		// The Continue layout shows only btnContinueCenter, which also runs m_ok.
		m_ok = continueDelegate;
		m_cancel = null;
		m_buttonToDo = null;
		
		objDisconnected.SetActive(false);
		objNoNetwork.SetActive(false);
		objPurchaseError.SetActive(true);
		objServerMaintenance.SetActive(false);
		objAddFriendRequest.SetActive(false);
		objAcceptFriendRequest.SetActive(false);
		objFriendBusy.SetActive(false);
		objQuitGame.SetActive(false);
		objServerMessage.SetActive(false);
		SetButton(ButtonState.Continue);
		
		UIPopupPanelManager.PlayPopup(this);
	}

	public void OpenAddFriendRequest(string name, int pid, VoidDelegate okDelegate)
	{
		m_ok = okDelegate;
		m_cancel = null;
		m_buttonToDo = null;
		
		objDisconnected.SetActive(false);
		objNoNetwork.SetActive(false);
		objPurchaseError.SetActive(false);
		objServerMaintenance.SetActive(false);
		objAddFriendRequest.SetActive(true);
		objAcceptFriendRequest.SetActive(false);
		objFriendBusy.SetActive(false);
		objQuitGame.SetActive(false);
		objServerMessage.SetActive(false);
		// The label's text is built from the label itself, the name and the pid converted by
		// CommonDefine.PIDToUID. The result is passed as the format argument.
		labelAddFriendRequest.text = Localization.instance.Get("PopupFail_AddFriendRequest", 
		                                                      UIUtility.SetLabelTextPossible(labelAddFriendRequest, name, CommonDefine.PIDToUID(pid)));
		SetButton(ButtonState.OK);
		
		UIPopupPanelManager.PlayPopup(this);
	}
	
	public void OpenAcceptFriendRequest(string username, VoidDelegate acceptDelegate, VoidDelegate declineDelegate)
	{
		// Accept runs acceptDelegate and Decline runs declineDelegate, and both close the panel
		// afterwards.
		m_ok = acceptDelegate;
		m_cancel = declineDelegate;
		m_buttonToDo = null;
		
		objDisconnected.SetActive(false);
		objNoNetwork.SetActive(false);
		objPurchaseError.SetActive(false);
		objServerMaintenance.SetActive(false);
		objAddFriendRequest.SetActive(false);
		objAcceptFriendRequest.SetActive(true);
		objFriendBusy.SetActive(false);
		objQuitGame.SetActive(false);
		objServerMessage.SetActive(false);
		labelAcceptFriendRequestTitle.text = Localization.instance.Get("PopupFail_AcceptFriendTitle", username);
		labelAcceptFriendRequestDescription.text = Localization.instance.Get("PopupFail_AcceptFriendDescription", username);
		SetButton(ButtonState.AcceptDecline);
		
		UIPopupPanelManager.PlayPopup(this);
	}

	public void OpenFriendBusy(int errorCode, VoidDelegate okDelegate)
	{
		m_ok = okDelegate;
		m_cancel = null;
		m_buttonToDo = null;
		// The message text depends on the error code, see GetFriendBusyText.
		labelFriendBusy.text = GetFriendBusyText(errorCode);
		
		objDisconnected.SetActive(false);
		objNoNetwork.SetActive(false);
		objPurchaseError.SetActive(false);
		objServerMaintenance.SetActive(false);
		objAddFriendRequest.SetActive(false);
		objAcceptFriendRequest.SetActive(false);
		objFriendBusy.SetActive(true);
		objQuitGame.SetActive(false);
		objServerMessage.SetActive(false);
		SetButton(ButtonState.OK);
		
		UIPopupPanelManager.PlayPopup(this);
	}
	
	public void OpenQuitGame(VoidDelegate okDelegate)
	{
		m_ok = okDelegate;
		m_cancel = null;
		m_buttonToDo = null;
		
		objDisconnected.SetActive(false);
		objNoNetwork.SetActive(false);
		objPurchaseError.SetActive(false);
		objServerMaintenance.SetActive(false);
		objAddFriendRequest.SetActive(false);
		objAcceptFriendRequest.SetActive(false);
		objFriendBusy.SetActive(false);
		objQuitGame.SetActive(true);
		objServerMessage.SetActive(false);
		// Yes runs okDelegate. No goes through Cancel with a null m_cancel, so it only closes the
		// panel.
		SetButton(ButtonState.YesNo);
		
		UIPopupPanelManager.PlayPopup(this);
	}

	public void OpenServerMessage(string title, string message, VoidDelegate okDelegate)
	{
		m_ok = okDelegate;
		m_cancel = null;
		m_buttonToDo = null;
		
		objDisconnected.SetActive(false);
		objNoNetwork.SetActive(false);
		objPurchaseError.SetActive(false);
		objServerMaintenance.SetActive(false);
		objAddFriendRequest.SetActive(false);
		objAcceptFriendRequest.SetActive(false);
		objFriendBusy.SetActive(false);
		objQuitGame.SetActive(false);
		objServerMessage.SetActive(true);
		// Title and message are shown as given, without localization lookup.
		labelServerMessageTitle.text = title;
		labelServerMessageMessage.text = message;
		SetButton(ButtonState.OK);
		
		UIPopupPanelManager.PlayPopup(this);
	}

	private void SetButton(ButtonState state)
	{
		// Each case sets all twelve buttons explicitly, so a layout never keeps buttons from the
		// previous message. The default case changes nothing and leaves the previous layout.
		switch(state)
		{
		case ButtonState.OK:
			btnOkCenter.SetActive(true);
			btnContinueCenter.SetActive(false);
			btnCancel.SetActive(false);
			btnContinue.SetActive(false);
			btnRetry.SetActive(false);
			btnPlayOffline.SetActive(false);
			btnDecline.SetActive(false);
			btnAccept.SetActive(false);
			btnYes.SetActive(false);
			btnNo.SetActive(false);
			btnOkRight.SetActive(false);
			btnGoFacebookPage.SetActive(false);
			break;
		case ButtonState.Continue:
			btnOkCenter.SetActive(false);
			btnContinueCenter.SetActive(true);
			btnCancel.SetActive(false);
			btnContinue.SetActive(false);
			btnRetry.SetActive(false);
			btnPlayOffline.SetActive(false);
			btnDecline.SetActive(false);
			btnAccept.SetActive(false);
			btnYes.SetActive(false);
			btnNo.SetActive(false);
			btnOkRight.SetActive(false);
			btnGoFacebookPage.SetActive(false);
			break;
		case ButtonState.ContinueCancel:
			btnOkCenter.SetActive(false);
			btnContinueCenter.SetActive(false);
			btnCancel.SetActive(true);
			btnContinue.SetActive(true);
			btnRetry.SetActive(false);
			btnPlayOffline.SetActive(false);
			btnDecline.SetActive(false);
			btnAccept.SetActive(false);
			btnYes.SetActive(false);
			btnNo.SetActive(false);
			btnOkRight.SetActive(false);
			btnGoFacebookPage.SetActive(false);
			break;
		case ButtonState.RetryCancel:
			btnOkCenter.SetActive(false);
			btnContinueCenter.SetActive(false);
			btnCancel.SetActive(true);
			btnContinue.SetActive(false);
			btnRetry.SetActive(true);
			btnPlayOffline.SetActive(false);
			btnDecline.SetActive(false);
			btnAccept.SetActive(false);
			btnYes.SetActive(false);
			btnNo.SetActive(false);
			btnOkRight.SetActive(false);
			btnGoFacebookPage.SetActive(false);
			break;
		case ButtonState.RetryPlayOffline:
			btnOkCenter.SetActive(false);
			btnContinueCenter.SetActive(false);
			btnCancel.SetActive(false);
			btnContinue.SetActive(false);
			btnRetry.SetActive(true);
			btnPlayOffline.SetActive(true);
			btnDecline.SetActive(false);
			btnAccept.SetActive(false);
			btnYes.SetActive(false);
			btnNo.SetActive(false);
			btnOkRight.SetActive(false);
			btnGoFacebookPage.SetActive(false);
			break;
		case ButtonState.AcceptDecline:
			btnOkCenter.SetActive(false);
			btnContinueCenter.SetActive(false);
			btnCancel.SetActive(false);
			btnContinue.SetActive(false);
			btnRetry.SetActive(false);
			btnPlayOffline.SetActive(false);
			btnDecline.SetActive(true);
			btnAccept.SetActive(true);
			btnYes.SetActive(false);
			btnNo.SetActive(false);
			btnOkRight.SetActive(false);
			btnGoFacebookPage.SetActive(false);
			break;
		case ButtonState.YesNo:
			btnOkCenter.SetActive(false);
			btnContinueCenter.SetActive(false);
			btnCancel.SetActive(false);
			btnContinue.SetActive(false);
			btnRetry.SetActive(false);
			btnPlayOffline.SetActive(false);
			btnDecline.SetActive(false);
			btnAccept.SetActive(false);
			btnYes.SetActive(true);
			btnNo.SetActive(true);
			btnOkRight.SetActive(false);
			btnGoFacebookPage.SetActive(false);
			break;
		case ButtonState.OKFacebook:
			btnOkCenter.SetActive(false);
			btnContinueCenter.SetActive(false);
			btnCancel.SetActive(false);
			btnContinue.SetActive(false);
			btnRetry.SetActive(false);
			btnPlayOffline.SetActive(false);
			btnDecline.SetActive(false);
			btnAccept.SetActive(false);
			btnYes.SetActive(false);
			btnNo.SetActive(false);
			btnOkRight.SetActive(true);
			btnGoFacebookPage.SetActive(true);
			break;
		default: break;
		}
	}

	private string GetFriendBusyText(int errorCode)
	{
		// The int is cast to the enum without a check. Only ERROR_FRIEND_BLOCK_MY_ACCOUNT gets its
		// own text, and any other value, even an undefined one, gets the generic text.
		BowlingKingCommon.COMMON_ERROR_CODE error = (BowlingKingCommon.COMMON_ERROR_CODE)errorCode;

		switch(error)
		{
		case BowlingKingCommon.COMMON_ERROR_CODE.ERROR_FRIEND_BLOCK_MY_ACCOUNT:
			return Localization.instance.Get("PopupFail_LabelSorry_GameMatchPlayer");

		default:
			return Localization.instance.Get("PopupFail_LabelSorry");
		}
	}
	
	private void Ok()
	{
		// The callback runs while the panel is still open. If it throws, Out is not reached.
		if(m_ok != null)
			m_ok();
		
		Out();
	}
	
	private void Cancel()
	{
		// Same order as Ok: the callback runs first and the panel closes afterwards.
		if(m_cancel != null)
			m_cancel();
		
		Out();
	}

	private void ButtonToDo()
	{
		if(m_buttonToDo != null)
			m_buttonToDo();
	}

	private void OnClickFunction(UnityEngine.GameObject go)
	{
		// Confirm-style buttons (OK, Continue, Retry, Accept, Yes) call Ok. Cancel, Play Offline,
		// Decline and No call Cancel. Only the Facebook page button avoids closing.
		if(go == btnOkCenter)
		{
			Ok();
		}
		else if(go == btnContinueCenter)
		{
			Ok();
		}
		else if(go == btnCancel)
		{
			Cancel();
		}
		else if(go == btnContinue)
		{
			Ok();
		}
		else if(go == btnRetry)
		{
			Ok();
		}
		else if(go == btnPlayOffline)
		{
			Cancel();
		}
		else if(go == btnDecline)
		{
			Cancel();
		}
		else if(go == btnAccept)
		{
			Ok();
		}
		else if(go == btnYes)
		{
			Ok();
		}
		else if(go == btnNo)
		{
			Cancel();
		}
		else if(go == btnOkRight)
		{
			Ok();
		}
		else if(go == btnGoFacebookPage)
		{
			ButtonToDo();
		}
	}

	private void OpenFacebookPage()
	{
		// Opens a fixed page through the platform's URL handler. The popup stays open, so the
		// player can still press OK.
		UnityEngine.Application.OpenURL("http://www.facebook.com/100000000000000");
	}
}
