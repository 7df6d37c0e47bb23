/*
 * Opens the tutorial popup in its mobile form, choosing the mobile in-animation and object before
 * In() plays the panel.
 */
using UnityEngine;

public class PanelPlayingTutorial : UIPopupPanel
{
	public string mobileInAnimation;
	public string webInAnimation;

	public GameObject mobileObject;
	public GameObject webObject;

    public void Play()
    {
		inAnimationName = mobileInAnimation;

		mobileObject.SetActive(true);
		webObject.SetActive(false);

        In();
    }
}
