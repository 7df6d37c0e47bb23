/*
 * Popup that adds nothing to UIPopupPanel and uses its base behaviour.
 */
using UnityEngine;

public class PanelPopupGameMatchRefusal : UIPopupPanel
{

}
