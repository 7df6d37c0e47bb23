using UnityEngine;

/// <summary>
/// Busy notice. Each Open method sets its message and then plays the popup.
/// </summary>
public class PanelPopupIng : UIPopupPanel
{
    public UILabel labelMsg;

    /// <summary>
    /// 결제중
    /// </summary>
    public void OpenPurchasing()
    {
        labelMsg.text = Localization.instance.Get("PopupIng_Purchasing");
        UIPopupPanelManager.PlayPopup(this);
    }
    /// <summary>
    /// 최신화 갱신 데이터 요청 중
    /// </summary>
    public void OpenRefreshActorData()
    {
        labelMsg.text = Localization.instance.Get("PopupIng_RefreshActorData");
        UIPopupPanelManager.PlayPopup(this);
    }
}
