// Stand-in for the Fiksu marketing/attribution SDK (Fiksu): no network; each event it would upload is logged.
using UnityEngine;

public static class Fiksu
{
    public static void UploadRegistrationEvent(string username)
    {
        Debug.Log("Fiksu: registration " + username);
    }

    public static void UploadPurchaseEvent(string username, double price, string currency)
    {
        Debug.Log("Fiksu: purchase " + username + " " + price + " " + currency);
    }

    public static void UploadCustomEvent()
    {
        Debug.Log("Fiksu: custom event");
    }
}
