using UnityEngine;

public class test : MonoBehaviourObject
{
    private void OnGUI()
    {
        string url = string.Empty;

        url = 
#if UNITY_ANDROID
            "com.facebook.orca://";
#else
            "fbYOUR_FACEBOOK_APP_ID://";
#endif

        if (GUI.Button(new Rect(0, 0, 100, 100), "IsInstalled"))
        {
        }
    }    
}
