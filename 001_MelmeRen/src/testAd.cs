/*
 * Ad test screen. Awake wires five NGUI buttons to one click handler. Start activates AdManager,
 * creates an AdMob banner and initialises Tapjoy. Thirty seconds later, GCM is set up with
 * login_id. Each click is dispatched by comparing the clicked object with each button field.
 */
using UnityEngine;

public class testAd : MonoBehaviour
{
    public GameObject btnOfferwall;
    public GameObject btnFullAD;
    public GameObject btnShowBanner;
    public GameObject btnCreateInterstitial;
    public GameObject btnShowterstitial;
    public string login_id = string.Empty;

    private bool visibleAD = true;

	// Use this for initialization
	void Awake ()
    {
        UIEventListener.Get(btnOfferwall).onClick += OnClickFunction;
        UIEventListener.Get(btnFullAD).onClick += OnClickFunction;
        UIEventListener.Get(btnShowBanner).onClick += OnClickFunction;
        UIEventListener.Get(btnCreateInterstitial).onClick += OnClickFunction;
        UIEventListener.Get(btnShowterstitial).onClick += OnClickFunction;
	}
	// Use this for initialization
	void Start ()
    {
        FacebookInitComplete();
        // Invoke looks the method up by name, so renaming CallDelayedLogin would stop the delayed
        // GCM setup.
        Invoke("CallDelayedLogin", 30.0f);
    }

    void CallDelayedLogin()
    {
        GCMManager.Setup( login_id );
    }
	
	public void FacebookInitComplete()
    {
        AdManager.IsActivated = true;

        AdManager.Instance.ADMOB.CreateBannerEx(Admob.AdSize.Banner, false /* true : smart banner */, 1, 1);

        // iPhone builds initialise Tapjoy with one credential pair, and every other platform,
        // including the editor, gets the second pair.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            AdManager.Instance.TAPJOY.InitializeTapjoy("YOUR_TAPJOY_APP_ID", "YOUR_TAPJOY_SECRET_KEY", null);
        }
        else
        {
            AdManager.Instance.TAPJOY.InitializeTapjoy("YOUR_OTHER_TAPJOY_APP_ID", "YOUR_OTHER_TAPJOY_SECRET_KEY", null);
        }
    }

    void OnClickFunction( GameObject go )
    {
        if( go == btnOfferwall)
        {
            AdManager.Instance.TAPJOY.PlayOfferwall();
        }
        else if( go == btnFullAD)
        {
            AdManager.Instance.TAPJOY.PlayFullScreenAD();
        }
        else if( go == btnShowBanner)
        {
            // visibleAD starts true, so the first click hides the banner and the next click shows
            // it again.
            visibleAD = !visibleAD;
            if( visibleAD )
                AdManager.Instance.ADMOB.ShowBanner();
            else
                AdManager.Instance.ADMOB.HideBanner();
        }
        else if( go == btnCreateInterstitial)
        {
            AdManager.Instance.ADMOB.CreateInstitial();
        }
        else if( go == btnShowterstitial)
        {
            AdManager.Instance.ADMOB.ShowInstitial();
        }

    }

}
