/*
 * Swaps the active stage object for a newly requested one, one request at a time. SetStageAssetId
 * only queues an id, and the newest call replaces any older one; Update starts the queued load
 * when none is pending, and on the next Update LoadComplete destroys the old stage, shows the new
 * one and tells it loading finished. A non-empty load id marks a pending load, and a stage already
 * in the scene at startup is adopted as current.
 */
using UnityEngine;

public class StageLoader : MonoBehaviour
{
    private GameObject m_currentAsset;
    private GameObject m_loadAsset;

    private string m_currentAssetId = string.Empty;
    private string m_loadAssetId = string.Empty;

    private string m_nextAssetId = string.Empty;

    private bool m_isAwake;

    private static StageLoader s_instance;
    public static StageLoader Instance
    {
        get
        {
            if (s_instance == null)
            {
                // Reuses a loader in the scene; otherwise creates one on a persistent object.
                s_instance = FindObjectOfType(typeof(StageLoader)) as StageLoader;

                if (s_instance == null)
                {
                    var go = new GameObject("_StageLoader");
                    DontDestroyOnLoad(go);
                    s_instance = go.AddComponent<StageLoader>();
                    // Unity runs Awake during AddComponent, so the m_isAwake guard keeps this
                    // explicit call from adopting the stage twice.
                    s_instance.Awake();
                }
            }

            return s_instance;
        }
    }

    void Awake()
    {
        if (m_isAwake)
            return;
        var currentAsset = (BowlingStageObject)FindObjectOfType(typeof(BowlingStageObject));

        if (currentAsset != null)
        {
            m_currentAsset = currentAsset.gameObject;
            m_currentAssetId = currentAsset.assetId;
            currentAsset.OnLoadComplete();
            // The adopted stage gets the same completion call as a loaded one, plus the current
            // phase.
            currentAsset.OnPhaseChange(PhaseManager.Instance.CurrentPhase);
        }
        m_isAwake = true;
    }

    void Update()
    {
        UpdateLoad();
        UpdateNextLoad();
    }

    void UpdateLoad()
    {
        if(IsLoading && m_loadAsset != null)
        {
            LoadComplete(); 
            // Starts any id queued while the finished load was pending, in the same frame.
            UpdateNextLoad();
        }
    }

    void UpdateNextLoad()
    {
        if(!IsLoading && !string.IsNullOrEmpty(m_nextAssetId))
        {
            var assetId = m_nextAssetId;
            m_nextAssetId = string.Empty;
            Load(assetId);
        }
    }

    void Load(string assetId)
    {
        // Requesting the stage already shown clears loading and does nothing.
        if (m_currentAssetId == assetId)
        { 
            m_loadAssetId = string.Empty;
            return;
        }
        m_loadAssetId = assetId;

        var asset = DownloadAssetManager.Instance.GetAsset<GameObject>(assetId, "stage");
        // If the asset is not available, the load id is cleared and the request is queued again,
        // so it is retried on a later Update unless a newer request replaces it.
        if (asset != null)
        {
            m_loadAsset = (GameObject)Instantiate(asset);
            m_loadAsset.SetActive(false);
        }
        else
        {
            m_loadAssetId = string.Empty;
            m_nextAssetId = assetId;
        }
    }

    void LoadComplete()
    {
        if(m_currentAsset != null)
        {
            // DestroyImmediate removes the old stage before the new one is activated.
            DestroyImmediate(m_currentAsset);
        }
        m_loadAsset.SetActive(true);

        m_currentAssetId = m_loadAssetId;
        m_currentAsset = m_loadAsset;
        m_loadAssetId = string.Empty;
        m_loadAsset = null;

        var bowlingObject = m_currentAsset.GetComponent<BowlingStageObject>();
        bowlingObject.OnLoadComplete();
    }

    // method;
    public void SetStageAssetId(string assetId)
    {
        m_nextAssetId = assetId;
    }

    // property;
    public string CurrentAssetId
    {
        get
        {
            return m_currentAssetId;
        }
    }

    public GameObject CurrentAsset
    {
        get
        {
            return m_currentAsset;
        }
    }

    public BowlingStageObject CurrentStageObject
    {
        get
        {
            if(m_currentAsset == null)
            {
                return null;
            }
            // Looks the component up on each read; null when no stage is loaded yet.
            return m_currentAsset.GetComponent<BowlingStageObject>();
        }
    }

    public bool IsLoading
    {
        get
        {
            return !string.IsNullOrEmpty(m_loadAssetId);
        }
    }
}
