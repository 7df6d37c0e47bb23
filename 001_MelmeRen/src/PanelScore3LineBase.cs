/*
 * Abstract popup base requiring Init to bind players and Stop to end display.
 */
using UnityEngine;

public abstract class PanelScore3LineBase : UIPopupPanel {
	
	public abstract void Init ();
	public abstract void Stop (bool isNow);
}
