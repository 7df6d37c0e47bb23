/*
 * A popup panel with no behavior beyond UIPopupPanel.
 */
using UnityEngine;
using BowlingClient.ChangeLocal;
	
public class PanelNetworkUnstable : UIPopupPanel
{
}
