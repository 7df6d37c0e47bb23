/*
 * Popup panel type with no behaviour beyond UIPopupPanel.
 */
using UnityEngine;

public class PanelSetting : UIPopupPanel{
	
}
