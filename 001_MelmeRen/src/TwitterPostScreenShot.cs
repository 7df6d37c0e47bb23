using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// Lives on one named GameObject. Each attempt ends in DestroySelf, which also unhooks the Twitter
/// handlers.
/// </summary>
public class TwitterPostScreenShot : MonoBehaviour
{
    private const string GameObjectName = "TwitterPostScreenShot";

    private const string PlayerPrefs_PrevPostTime = "PrevPostTime";

    private const float WaitDelay_sec = 0.5f;
    private const string ScreenShotFilename = "screenshot.png";
    private const float FileCreateWaitTime_sec = 5f;

    // microblog에 post 하는 text 일부.
    // Response를 받는 곳에서 이 text가 있는지로 확인한다. 
    // 따라서 Localization.instance.Get("TwitterPost_Description")의 앞 10자가 다른 문자로 치환되지 않아야 한다.
    // 아래와 같이 해당 문자가 공통 부분임을 인식시키기 위해 static 생성함
    public static string m_postTextParts = Localization.instance.Get("TwitterPost_Description", 0, 0).Substring(0, 10);

    private Texture2D m_texScreenshot;

    private string m_screenShotPath;

    private bool m_canPost;
    private bool m_isCapture;
    private bool m_isProcessingCapture;

    /// <summary>
    /// Reuses an existing object and component, so repeated calls share one instance and one set of
    /// handlers.
    /// </summary>
    public static void Capture(bool twitterLoggedIn)
    {
        var obj = GameObject.Find(GameObjectName);
        if (obj == null)
        {
            obj = new GameObject(GameObjectName);
        }

        var twitterPostSS = obj.GetComponent<TwitterPostScreenShot>();
        if (twitterPostSS == null)
        {
            twitterPostSS = obj.AddComponent<TwitterPostScreenShot>();
        }

        twitterPostSS.StartCapture(twitterLoggedIn);
    }

    #region MONO_BEHAVIOUR
    private void Awake()
    {
        // Register an event handler to receive info when Twitter is logged in
        TwitterManager.loginSucceededEvent += OnTwitterLoginSucceeded;
        // and when requests succeed
        TwitterManager.requestDidFinishEvent += OnTwitterRequestSucceeded;
        // and when requests fail
        TwitterManager.requestDidFailEvent += OnTwitterRequestFailed;

        // The wait loop polls this path for the file CaptureScreenshot writes under the bare
        // filename.
        m_screenShotPath = Application.persistentDataPath + "/" + ScreenShotFilename;
    }

    private void DestroySelf()
    {
        // Handlers come off before destruction so the static events keep no reference to a
        // destroyed component.
        TwitterManager.loginSucceededEvent -= OnTwitterLoginSucceeded;
        TwitterManager.requestDidFinishEvent -= OnTwitterRequestSucceeded;
        TwitterManager.requestDidFailEvent -= OnTwitterRequestFailed;

        DestroyImmediate(gameObject);
    }
    #endregion

    // 하루에 한 번의 Post만 허가하기 위해 PlayerPrefs에 마지막 Post 시간을 저장
    private void CheckCanPost()
    {
        m_canPost = false;

        string strTime = PlayerPrefs.GetString(PlayerPrefs_PrevPostTime, string.Empty);
        var now = DateTime.Now;

        if (string.IsNullOrEmpty(strTime))
        {
            m_canPost = true;
        }
        else
        {
            var prevPostTime = DateTime.Parse(strTime);

            // Days counts whole 24-hour spans, so a post at 23:00 allows the next one at 23:00 the
            // following day, not at midnight.
            if ((now - prevPostTime).Days >= 1)
            {
                m_canPost = true;
            }            
        }

        if (!m_canPost)
        {
        }
    }

    // Twitter에 로그인이 된 상태인지 확인해서 진행 
    private void StartCapture(bool isLoggedIn)
    {
        // When posting is still blocked, the object removes itself without capturing.
        CheckCanPost();

        if (m_canPost)
        {
            // 화면 캡쳐 후 Twitter에서 사용할 수 있는 이미지로 변경        
            StartCoroutine(CaptureScreenShot(isLoggedIn));
        }
        else
        {
            DestroySelf();
        }
    }

    private IEnumerator CaptureScreenShot(bool isLoggedIn)
    {
        m_isProcessingCapture = true;
        m_isCapture = false;

        // texture load 했으면 다음 번을 위해 소멸 
        m_texScreenshot = null;

        // screenshot file이 있을 때 바로 로딩하지 못하는 경우가 있어서 지우고 다시 만들도록 변경 
        if (System.IO.File.Exists(m_screenShotPath))
        {
            System.IO.File.Delete(m_screenShotPath);
        }

        // 잘 찍히기 위해 약간의 딜레이를 준다
        yield return new WaitForSeconds(WaitDelay_sec);

        // 다음 프레임을 떄까지 잠시 쉼 => 현재 프레임이 끝낸 다음 다른 작업을 해줘야 캡쳐된다. 
        yield return new WaitForEndOfFrame();

        // screenshot 찍음 
        Application.CaptureScreenshot(ScreenShotFilename);

        bool isSaveFile = true;
        float saveTime = TimeHelper.time;
        // Polls each frame for up to 5 s. If the file never appears, m_isCapture stays false and
        // nothing is posted.
        while (!System.IO.File.Exists(m_screenShotPath))
        {
            if (TimeHelper.time - saveTime > FileCreateWaitTime_sec)
            {
                isSaveFile = false;

                break;
            }

            yield return null;
        }

        if (isSaveFile)
        {
            m_isCapture = true;

            // When not logged in yet, posting waits for OnTwitterLoginSucceeded.
            if (isLoggedIn)
            {
                Post();
            }
        }

        m_isProcessingCapture = false;
    }

    void Post()
    {
        // The first 10 characters of the formatted description must equal m_postTextParts, or the
        // success check never matches.
        string msg = Localization.instance.Get("TwitterPost_Description",
           StageManager.Instance.CurrentStageInfo.name,
           BowlingGameSystem.Instance.LastMyScore) + Localization.instance.Get("TwitterPost_Suffix");

        TwitterBinding.postStatusUpdate(msg, m_screenShotPath);
    }

    /// <summary>
    /// A login that arrives mid-capture posts only after the capture finishes and succeeds.
    /// </summary>
    private IEnumerator WaitProcessCapture()
    {
        while (m_isProcessingCapture)
        {
            yield return null;
        }

        if (m_isCapture)
        {
            Post();
        }
    }

    // Twitter 로그인 데이터를 받은 후 호출되는 delegate 함수
    void OnTwitterLoginSucceeded(string username)
    {
        // Twitter 로그인 보상 요청
        if( AccountRewardManager.Instance.IsRewardPossible( CommonDefine.RewardType.TwitterLogin ) )
        {
            BKNetwork.Instance.NotifyTwitterLogin();
        }

        // Capture done: post now. Still running: wait for it. Otherwise there is nothing to post,
        // so the object removes itself.
        if (m_isCapture)
        {
            Post();
        }

        else if( m_isProcessingCapture )
        {
            StartCoroutine(WaitProcessCapture());
        }
        else
        {
            DestroySelf();
        }
    }

    // Post가 성공하면 전달되는 delegate 함수
    void OnTwitterRequestSucceeded(object results)
    {
        var dataTable = (System.Collections.Generic.Dictionary<string, object>)results;

        object data = null;

        if (dataTable.TryGetValue("text", out data))
        {
            string text = Convert.ToString(data);

            // Only responses containing the shared prefix count as this post. Other results leave
            // the time unsaved and the object alive.
            if (text.Contains(m_postTextParts))
            {
                // 하루에 한번 Post가 끝나면 한번 
                PlayerPrefs.SetString(PlayerPrefs_PrevPostTime, DateTime.Now.ToString());

                // Twitter Post 공유 보상 요청
                if( AccountRewardManager.Instance.IsRewardPossible( CommonDefine.RewardType.TwitterLogin ) )
                {
                    BKNetwork.Instance.NotifyTwitterLogin();
                }

                DestroySelf();
            }
        }
    }
        
    void OnTwitterRequestFailed(string error)
    {
        // Any failure ends the attempt without storing the time, so the next Capture may try
        // again.
        DestroySelf();
    }    
}
