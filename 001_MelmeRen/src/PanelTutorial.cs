/*
 * Tutorial popup. Opening it queues the mobile or web animation sequence, shows the matching
 * platform objects and hides the OK button for 4.5 seconds. OnUpdate requeues the whole sequence
 * whenever it finishes, so it loops until the OK button closes the panel.
 */
using UnityEngine;
using System.Collections;

public class PanelTutorial : UIPopupPanel 
{
    private const float okButtonDelayTime = 4.5f;

#region Inspector
    public Animation tutorialAnimation;
    public GameObject btnOk;
    public string[] animationNames;
    public string[] webAnimationNames;
    public int[] animationPlayCounts;
    public GameObject[] mobileObjects;
    public GameObject[] webObjects;
#endregion

#region Protected
	protected override void OnIn( bool isFirstCall )
	{
		// Assigned with =, so reopening replaces the handler instead of adding another.
		UIEventListener.Get( btnOk ).onClick = go => Out();
		PlayAnimation();
        StartCoroutine( BtnAnim() );

        foreach( GameObject objc in mobileObjects )
        {
            objc.SetActive( !Application.isWebPlayer );
        }

        foreach( GameObject objc in webObjects )
        {
            objc.SetActive( Application.isWebPlayer );
        }
	}
    #endregion

    #region Private
    /// <summary>
    /// Stops the button delay when the panel is disabled and shows the button again, so it is not
    /// left hidden.
    /// </summary>
    void OnDisable()
    {
        StopAllCoroutines();
        btnOk.SetActive( true );
    }

	protected override void OnUpdate()
	{
		if( tutorialAnimation.isPlaying == false )
		{
			PlayAnimation();
		}
	}

	void PlayAnimation()
	{
        string[] arrAnimationNames = Application.isWebPlayer ? webAnimationNames : animationNames;
		tutorialAnimation.Stop();
		int idx = 0;
		foreach( string animationName in arrAnimationNames )
		{
			// Counts pair with names by index across the chosen array. Example: names a, b with
			// counts 2, 1 queues a, a, b.
			for( int i = 0; i < animationPlayCounts[ idx ]; ++i )
			{
				tutorialAnimation.PlayQueued( animationName );
			}
			++idx;
		}
	}

    IEnumerator BtnAnim()
    {
        btnOk.SetActive(false);

        yield return new WaitForSeconds(okButtonDelayTime);

        btnOk.SetActive(true);
    }
#endregion
}
