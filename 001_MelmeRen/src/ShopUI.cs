/*
 * Runs the shop screens as a history of State values. Each public Open method goes through
 * OpenShop, which hides the screen on top, shows the requested one and moves its State to the end
 * of a linked list, so the last entry is the screen on display. The first open also shows the
 * shared top bar, background and back button, registers the back handler and tells ShopManager the
 * shop has opened. Close pops the last state and shows the one beneath it, or tears down the
 * shared panels once the list is empty, while CloseAll hides everything at once. The purchase and
 * equip callbacks only play sounds.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopUI : MonoBehaviour
{
    /// <summary>
    /// Ball and Pin map to the same ball panel and differ only by the tab selected on it.
    /// </summary>
    public enum State
    {
        Main,
        Ball,
        Pin,
        Cash,
        Chip,
        Power,
        Ticket,
        Special,		//プレミアム
    }

	public PanelShopT panelShopTop;
	public PanelShopBackBtn panelShopBackBtn;
	public UIPopupPanel panelShopBack;
	public UIPopupPanel panelShopMain;
	public PanelShopBall panelShopBall;
	public UIPopupPanel panelShopCash;
	public UIPopupPanel panelShopChip;
	public UIPopupPanel panelShopPower;
	public UIPopupPanel panelShopTicket;
	public UIPopupPanel panelShopSpecial;
    public PanelPopupIng panelPopupIng;

	public AudioClip openAudioClip;
    public AudioClip buyAudioClip;
    public AudioClip cashAudioClip;
    public AudioClip chipAudioClip;
    public AudioClip ticketAudioClip;
    public AudioClip inGameItemAudioClip;
    public AudioClip inGameItemSizeUpAudioClip;
    public AudioClip specialAudioClip;
    public AudioClip ballAudioClip;
    public AudioClip equipBallAudioClip;

	/// <summary>
	/// Set in Awake, so it holds the ShopUI that woke most recently and stays null until one has.
	/// </summary>
	private static ShopUI s_instance;
    /// <summary>
    /// Each State appears here at most once, because OpenShop removes it before appending it; an
    /// empty list means the shop is closed.
    /// </summary>
    private LinkedList<State> m_llistState = new LinkedList<State>();

    public static ShopUI Instance
    {
        get
        {
            return s_instance;
        }
    }

	void Awake()
	{
        s_instance = this;
	}

    public void OpenShop()
    {
        OpenShop(State.Main);
    }

    public void OpenBallShop()
    {
        OpenShop(State.Ball);
    }

    public void OpenPinShop()
    {
        OpenShop(State.Pin);
    }

    public void OpenCashShop()
    {
        OpenShop(State.Cash);
    }

    public void OpenChipShop()
    {
        OpenShop(State.Chip);
    }

    public void OpenPowerShop()
    {
        OpenShop(State.Power);
    }

    public void OpenTicketShop()
    {
        OpenShop(State.Ticket);
    }

    public void OpenSpecialShop()
    {
        OpenShop(State.Special);
    }

    /// <summary>
    /// Both popups use panelPopupIng, so either close method hides whichever popup it is showing.
    /// </summary>
    public void OpenPurchasingPopup()
    {
        panelPopupIng.OpenPurchasing();
    }

    public void ClosePurchasingPopup()
    {
        panelPopupIng.Out();
    }

    public void OpenRefreshActorData()
    {
        panelPopupIng.OpenRefreshActorData();
    }

    public void CloseRefreshActorData()
    {
        panelPopupIng.Out();
    }

    /// <summary>
    /// Hides every panel whatever the history holds, and clears the history so the next open takes
    /// the first-open path again.
    /// </summary>
    public void CloseAll()
    {
        panelShopBackBtn.DeleteBackBtnClickDelegate(new PanelShopBackBtn.BackBtnClickDelegate(BackBtnClick));
        panelShopBackBtn.Out();
        panelShopTop.Out();
        panelShopBack.Out();
        panelShopMain.Out();
        panelShopBall.Out();
        panelShopCash.Out();
        panelShopChip.Out();
        panelShopPower.Out();
        panelShopTicket.Out();
        panelShopSpecial.Out();
        panelPopupIng.Out();

        m_llistState.Clear();

        ShopManager.Instance.CloseShop();
    }

    /// <summary>
    /// Plays a sound for the product type and then the generic buy sound on top of it; a product
    /// type missing from the switch gets only the buy sound.
    /// </summary>
    public void PurchaseSuccess(CashShopInfo info)
    {
        switch (info.productType)
        {
        case CommonDefine.ProductType.Cash:
            AudioManager.Instance.PlayAudioClip(cashAudioClip);
            break;
        case CommonDefine.ProductType.Chip:
            AudioManager.Instance.PlayAudioClip(chipAudioClip);
            break;
        case CommonDefine.ProductType.Ticket:
            AudioManager.Instance.PlayAudioClip(ticketAudioClip);
            break;
        case CommonDefine.ProductType.InGameItem:
            {
                PackageItemInfo packageItemInfo = ShopInfoManager.Instance.GetPackageItemInfo(info.packageItemID);
                // The size-up item gets its own sound, while every other in-game item shares one
                // clip.
                if(packageItemInfo.itemId == (int)CommonDefine.InGameItem.SizeUp)
                {
                    AudioManager.Instance.PlayAudioClip(inGameItemSizeUpAudioClip);
                }
                else
                {
                    AudioManager.Instance.PlayAudioClip(inGameItemAudioClip);
                }
            }
            break;
        case CommonDefine.ProductType.Special:
            AudioManager.Instance.PlayAudioClip(specialAudioClip);
            break;
        }
        AudioManager.Instance.PlayAudioClip(buyAudioClip);
    }

    /// <summary>
    /// Layers the ball sound under the generic buy sound, in the same way as PurchaseSuccess.
    /// </summary>
    public void PurchaseBallSuccess()
    {
        AudioManager.Instance.PlayAudioClip(ballAudioClip);
        AudioManager.Instance.PlayAudioClip(buyAudioClip);
    }

    public void EquipBall()
    {
        AudioManager.Instance.PlayAudioClip(equipBallAudioClip);
    }

	/// <summary>
	/// Does nothing when no screen is open. With the history Main, Cash, Chip, it hides Chip, shows
	/// Cash again and points the top bar at Cash.
	/// </summary>
	public void Close()    // back btn, close btn
    {
        if(m_llistState.Count == 0)
        {
            return;
        }

        State state = m_llistState.Last.Value;
        m_llistState.RemoveLast();
        UIPopupPanel panel = GetPanel(state);
        panel.Out();

        // Popping the last screen leaves only the shared panels, so they are closed with it.
        if(m_llistState.Count == 0)
        {
            CloseShopUI();
            return;
        }
        else
        {
            State activeState = m_llistState.Last.Value;
            panel = GetPanel(activeState);
            UIPopupPanelManager.Play(panel);
            panelShopTop.SetShopState(activeState);
            // The tab is selected again because Ball and Pin share one panel, which may be showing
            // the other tab.
            if(activeState == State.Ball)
            {
                panelShopBall.SetTap(PanelShopBall.Tap.Ball);
            }
            else if(activeState == State.Pin)
            {
                panelShopBall.SetTap(PanelShopBall.Tap.Pin);
            }
        }
    }

    private void OpenShop(State state)
    {
        UIPopupPanel[] shopItems = null;

        // The first open shows the top bar, background and back button together with the content
        // panel and hooks up the back handler.
        if (m_llistState.Count == 0)
        {
            panelShopBackBtn.AddBackBtnClickDelegate(new PanelShopBackBtn.BackBtnClickDelegate(BackBtnClick));

            shopItems = new UIPopupPanel[]{panelShopTop, panelShopBack, panelShopBackBtn};
            ShopManager.Instance.OpenShop();

            // The open sound plays only when the shop is entered at its main screen.
            if(state == State.Main)
            {
				AudioManager.Instance.PlayAudioClip(openAudioClip);
            }
        }
        else
        {
            State activeState = m_llistState.Last.Value;
            // Opening the screen already on top returns early, so neither the panels nor the
            // achievement notice fire again.
            if(activeState == state)
            {
                return;
            }
            UIPopupPanel activePanel = GetPanel(activeState);
            activePanel.Out();
        }

        UIPopupPanel panel = GetPanel(state);
        if(shopItems == null)
        {
            UIPopupPanelManager.Play(panel);
        }
        else
        {
            UIPopupPanelManager.PlayPopup(panel, shopItems);
        }

        // Remove followed by AddLast moves an existing entry to the end. Example: the history
        // Main, Cash, Chip becomes Main, Chip, Cash when Cash opens, so Close then returns to
        // Chip.
        m_llistState.Remove(state);
        m_llistState.AddLast(state);

        panelShopTop.SetShopState(state);

        if(state == State.Ball)
        {
            panelShopBall.SetTap(PanelShopBall.Tap.Ball);
        }
        else if(state == State.Pin)
        {
            panelShopBall.SetTap(PanelShopBall.Tap.Pin);
        }

        // Fires on each open that changes the screen, including switches inside an open shop.
        AchievementManager.Instance.NotifyAchievement(CommonDefine.AchievementType.EnterShop);
    }

    private UIPopupPanel GetPanel(State state)
    {
        UIPopupPanel panel = null;
        switch(state)
        {
        case State.Main:
            panel = panelShopMain;
            break;
        case State.Ball:
        case State.Pin:
            panel = panelShopBall;
            break;
        case State.Cash:
            panel = panelShopCash;
            break;
        case State.Chip:
            panel = panelShopChip;
            break;
        case State.Power:
            panel = panelShopPower;
            break;
        case State.Ticket:
            panel = panelShopTicket;
            break;
        case State.Special:
            panel = panelShopSpecial;
            break;
        }
        return panel;
    }

    /// <summary>
    /// Hides only the shared panels; Close has already hidden the content panel before calling
    /// this.
    /// </summary>
    private void CloseShopUI()
    {
        panelShopBackBtn.DeleteBackBtnClickDelegate(new PanelShopBackBtn.BackBtnClickDelegate(BackBtnClick));
        
        panelShopBackBtn.Out();
        panelShopTop.Out();
        panelShopBack.Out();

        ShopManager.Instance.CloseShop();
    }

    private void BackBtnClick()
    {
        Close();
    }

    public bool IsOpenShop
    {
        get
        {
            return m_llistState.Count > 0;
        }
    }
}
