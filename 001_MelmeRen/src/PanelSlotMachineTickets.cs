/*
 * Shows the account's ticket count in a label, rewriting the text only when the count changes, and
 * opens the ticket shop when the buy button is clicked.
 */
using UnityEngine;

public class PanelSlotMachineTickets : MonoBehaviour 
{
    public UILabel labelTicket;
    public GameObject btnBuyTicket;

    /// <summary>
    /// Starts at -1, so the first Update always writes the label, even when the count is 0.
    /// </summary>
    int m_lastTicketCount = -1;

    void Awake()
    {
        UIEventListener.Get(btnBuyTicket).onClick = OnClickFunction;
    }

    void Update()
    {
        if (m_lastTicketCount != AccountManager.Instance.Ticket)
        {
            m_lastTicketCount = AccountManager.Instance.Ticket;
            labelTicket.text = m_lastTicketCount.ToString();
        }
    }

    void OnClickFunction(GameObject go)
    {
        if (go == btnBuyTicket)
        {
            ShopUI.Instance.OpenTicketShop();
        }
    }
}
