/*
 * Downloads the asset bundles named in an encrypted XML index and keeps them by asset id. Preload
 * reads the index, keeping only entries for the current store type, and queues each one not yet
 * loaded; Update then starts download coroutines while fewer than the limit are running. A
 * finished download either stores its bundle or, on error, requeues its entry, and the progress
 * members compare loaded bundles against index entries.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DownloadAssetManager : MonoBehaviour {
	
	class AssetInfo {
		public string	assetID;
		public string	url;
		public int		version;
		
		public AssetInfo(string _assetID, string _url, int _version) {
			assetID	= _assetID;
			url		= _url;
			version	= _version;
		}
	}
	
	
	private const string						downloadassetinfo_filename	= "_RefDownloadAssetInfo.xts";
	/// <summary>
	/// With this at 1, bundles download one after another, because Update starts a new one only
	/// while the running count is below it.
	/// </summary>
	private const int							sametime_load_count_max		= 1;
	
	private Queue<AssetInfo>					m_preloadAssetInfos			= new Queue<AssetInfo>();
	private LinkedList<WWW>						m_currentLoad				= new LinkedList<WWW>();
	private int									m_currentLoadCount			= 0;
	private Dictionary<string, AssetInfo>		m_dictAssetInfos			= new Dictionary<string, AssetInfo>();
	private Dictionary<string, AssetBundle>		m_dictAssetBundles			= new Dictionary<string, AssetBundle>();
	
	
	private static DownloadAssetManager s_instance = null;
	public static DownloadAssetManager Instance
	{
		get { return s_instance; }
	}
	
	void Awake()
	{
		s_instance = this;
	}
	
	void Update()
	{
		if(m_currentLoadCount < sametime_load_count_max && m_preloadAssetInfos.Count > 0)
		{
			AssetInfo info = m_preloadAssetInfos.Dequeue();
			// An entry that already has a bundle is dequeued and dropped, so a duplicate queue
			// entry costs no download.
			if(false == m_dictAssetBundles.ContainsKey(info.assetID))
				StartCoroutine(LoadAssetBundle(info));
		}
	}
	
	void LoadInfo()
	{
		m_dictAssetInfos.Clear();
		
		byte[] data = ResourceManager.Instance.GetCacheData(downloadassetinfo_filename);
		byte[] decData = GalnevexCommon.Galnevex_Xts.Decrypt(data);
		TinyXmlReader xmlReader = new TinyXmlReader(Utility.ToString(decData));
		while(xmlReader.Read())
		{
            if (xmlReader.tagName == "Node" && xmlReader.isOpeningTag)
            {
                string assetId = string.Empty;
                GalnevexCommon.eStoreType osType = GalnevexCommon.eStoreType.eStoreType_Android;
                string url = string.Empty;
                int version = 0;
			
                while (xmlReader.Read("Node"))
                {
                    if (xmlReader.tagName == "AssetId" && xmlReader.isOpeningTag) assetId = System.Convert.ToString(xmlReader.content);
                    if (xmlReader.tagName == "OSType" && xmlReader.isOpeningTag) osType = (GalnevexCommon.eStoreType)System.Convert.ToInt32(xmlReader.content);
                    if (xmlReader.tagName == "Url" && xmlReader.isOpeningTag) url = System.Convert.ToString(xmlReader.content);
                    if (xmlReader.tagName == "Version" && xmlReader.isOpeningTag) version = System.Convert.ToInt32(xmlReader.content);
                }

                // Only entries matching the running store type are kept; Dictionary.Add throws if
                // two kept nodes share an asset id.
                if (osType == CommonDefine.StoreType)
                    m_dictAssetInfos.Add(assetId, new AssetInfo(assetId, url, version));                
            }
		}
	}
	
	public void Preload()
	{
		LoadInfo();
		
		// The queue is cleared first so entries left from an earlier call are not queued a second
		// time.
		m_preloadAssetInfos.Clear();
		foreach(AssetInfo info in m_dictAssetInfos.Values)
		{
			if(false == m_dictAssetBundles.ContainsKey(info.assetID))
				m_preloadAssetInfos.Enqueue(info);
		}
	}
	
	public T GetAsset<T>(string assetID, string name) where T : UnityEngine.Object
	{
		AssetBundle bundle = null;
		if(m_dictAssetBundles.TryGetValue(assetID, out bundle))
		{
			return bundle.Load(name) as T;
		}
		return null;
	}
	
	IEnumerator LoadAssetBundle(AssetInfo info)
	{
		// The count goes up before yielding, so Update sees the slot as taken for the whole
		// download.
		++m_currentLoadCount;
		WWW www = WWW.LoadFromCacheOrDownload(info.url, info.version);
		m_currentLoad.AddLast(www);
		yield return www;
		
		if(www != null && string.IsNullOrEmpty(www.error))
		{
			m_dictAssetBundles.Add(info.assetID, www.assetBundle);
			m_currentLoad.Remove(www);
		}
		else if(www != null)
		{
			m_currentLoad.Remove(www);
			// A failed entry goes back on the queue, so Update retries it with no limit on
			// attempts.
			m_preloadAssetInfos.Enqueue(info);
		}
		
		--m_currentLoadCount;
	}
	
	public bool IsLoadComplete
	{
		get { return m_dictAssetInfos.Count == m_dictAssetBundles.Count; }
	}
	
	public float LoadProgress
	{
		get
		{
			// An empty index reports full progress instead of dividing by zero.
			if(m_dictAssetInfos.Count == 0)
				return 1.0f;
			
			float maxCnt  = (float)m_dictAssetInfos.Count;
			float currCnt = (float)m_dictAssetBundles.Count;
			foreach(WWW www in m_currentLoad)
			{
				currCnt += www.progress;
			}
			
			// Partial progress adds to whole bundles: 4 entries, 2 loaded and one request at 0.5
			// give 2.5 / 4 = 0.625.
			return Mathf.Clamp01(currCnt / maxCnt);
		}
	}
}
