/*
 * Holds tooltip strings per language and returns them by key, or for a random key, in
 * Localization's current language. Load must run first: LoadToolTipInfo reads the cached
 * _RefToolTip.xts bytes from ResourceManager, decrypts them, parses each Node element's Key and
 * ten language children, and builds one key-to-text dictionary per language name. Get falls back
 * to the key itself when the current language or the key is missing. GetRand picks a key from the
 * English key list and returns an empty string while nothing is loaded.
 */
using UnityEngine;
using System.Collections.Generic;
using GalnevexCommon;

public class ToolTipManager
{

    #region Singleton methods
    private static ToolTipManager s_instance = null;

    public static ToolTipManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new ToolTipManager();
            }
            return s_instance;
        }
    }
    #endregion

    #region Constants
    const string tooltipinfo_filename = "_RefToolTip.xts";
    #endregion


    /// <summary>
    /// The outer key is a language name compared against Localization's currentLanguage, for
    /// example "Korean"; the inner dictionary maps a tooltip key to its text.
    /// </summary>
    Dictionary<string, Dictionary<string, string>> m_dictToolTip = new Dictionary<string, Dictionary<string, string>>(); 
    /// <summary>
    /// Pool for GetRand, replaced after each load by the English dictionary's keys, which are the
    /// same keys every language holds because all ten Adds use one key per Node.
    /// </summary>
    List<string> m_listToolTipKey = new List<string>();

    public void Load()
    {
        LoadToolTipInfo();
    }

    public string GetRand()
    {
        if( m_listToolTipKey.Count == 0 )
        {
            return string.Empty;
        }

        // Random.Range with int arguments excludes the upper bound, so with 5 keys nRand is 0 to
        // 4.
        int nRand = UnityEngine.Random.Range(0, m_listToolTipKey.Count);

        return Get(m_listToolTipKey[nRand]);
    }

    public string Get( string key )
    {
        string strLanguageName = Localization.instance.currentLanguage;
        // An unlisted language, or any language before Load has run, returns the key unchanged
        // instead of text.
        if( !m_dictToolTip.ContainsKey( strLanguageName))
        {
            return key;
        }

        
        string strRet;
        // A known language that lacks this key also returns the key itself.
        if (m_dictToolTip[strLanguageName].TryGetValue(key, out strRet))
        {
            return strRet;
        }
        else
        {
            return key;
        }
    }

	void LoadToolTipInfo()
	{
		// Clearing both collections first lets Load run again; without it the language Adds at the
		// end would throw on names already present.
		m_dictToolTip.Clear();
		m_listToolTipKey.Clear();
		
		byte[] cache_data      = ResourceManager.Instance.GetCacheData(tooltipinfo_filename);
        byte[] decypt_data = Galnevex_Xts.Decrypt(cache_data);
		// The decrypted bytes are turned into a string and parsed as XML.
		TinyXmlReader reader   = new TinyXmlReader( Utility.ToString( decypt_data));

        Dictionary<string, string> EngToolTip = new Dictionary<string, string>();
        Dictionary<string, string> KorToolTip = new Dictionary<string, string>();
        Dictionary<string, string> FreToolTip = new Dictionary<string, string>();
        Dictionary<string, string> GerToolTip = new Dictionary<string, string>();
        Dictionary<string, string> RusToolTip = new Dictionary<string, string>();
        Dictionary<string, string> SpaToolTip = new Dictionary<string, string>();
        Dictionary<string, string> ItaToolTip = new Dictionary<string, string>();
        Dictionary<string, string> PorToolTip = new Dictionary<string, string>();
        Dictionary<string, string> TurToolTip = new Dictionary<string, string>();
        Dictionary<string, string> JpnToolTip = new Dictionary<string, string>();

		while (reader.Read( ))
		{
			// Only an opening Node tag starts a record; other tags at this level are skipped.
			if (reader.tagName == "Node" && reader.isOpeningTag)
			{
                // Values default to empty, so a Node with no child for some language stores an
                // empty string for it, and a Node with no Key is stored under the empty key.
                string strKeyName = string.Empty;
                string strEngName = string.Empty;
                string strKorName = string.Empty;
                string strFreName = string.Empty;
                string strGerName = string.Empty;
                string strRusName = string.Empty;
                string strSpaName = string.Empty;
                string strItaName = string.Empty;
                string strPorName = string.Empty;
                string strTurName = string.Empty;
                string strJpnName = string.Empty;

				// Each child tag matching a name overwrites that value, so a repeated child keeps
				// its last content.
				while (reader.Read("Node"))
				{
					if(reader.tagName == "Key"	&& reader.isOpeningTag)
					{
                        strKeyName = System.Convert.ToString(reader.content);
					}
					if( reader.tagName == "English"	&& reader.isOpeningTag)
					{
                        strEngName = System.Convert.ToString( reader.content);
					}
					if( reader.tagName == "Korean"	&& reader.isOpeningTag)
					{
                        strKorName = System.Convert.ToString( reader.content);
					}
                    if (reader.tagName == "French" && reader.isOpeningTag)
                    {
                        strFreName = System.Convert.ToString(reader.content);
                    }
                    if( reader.tagName == "German"	&& reader.isOpeningTag)
					{
                        strGerName = System.Convert.ToString( reader.content);
					}
					if( reader.tagName == "Russian"	&& reader.isOpeningTag)
					{
                        strRusName = System.Convert.ToString(reader.content);
					}
                    if (reader.tagName == "Spanish" && reader.isOpeningTag)
                    {
                        strSpaName = System.Convert.ToString(reader.content);
                    }
                    if (reader.tagName == "Italian" && reader.isOpeningTag)
                    {
                        strItaName = System.Convert.ToString(reader.content);
                    }
                    if (reader.tagName == "Portuguese" && reader.isOpeningTag)
                    {
                        strPorName = System.Convert.ToString(reader.content);
                    }
                    if (reader.tagName == "Turkish" && reader.isOpeningTag)
                    {
                        strTurName = System.Convert.ToString(reader.content);
                    }
                    if (reader.tagName == "Japanese" && reader.isOpeningTag)
                    {
                        strJpnName = System.Convert.ToString(reader.content);
                    }
				}

                // Dictionary.Add throws on a duplicate key, so two Nodes with the same Key, or two
                // without any Key, stop the load here.
                EngToolTip.Add(strKeyName, strEngName);
                KorToolTip.Add(strKeyName, strKorName);
                FreToolTip.Add(strKeyName, strFreName);
                GerToolTip.Add(strKeyName, strGerName);
                RusToolTip.Add(strKeyName, strRusName);
                SpaToolTip.Add(strKeyName, strSpaName);
                ItaToolTip.Add(strKeyName, strItaName);
                PorToolTip.Add(strKeyName, strPorName);
                TurToolTip.Add(strKeyName, strTurName);
                JpnToolTip.Add(strKeyName, strJpnName);
                
			}
		}

        // These names must match Localization's currentLanguage strings exactly, or Get falls back
        // to returning the key.
        m_dictToolTip.Add("English", EngToolTip);
        m_dictToolTip.Add("Korean", KorToolTip);
        m_dictToolTip.Add("French", FreToolTip);
        m_dictToolTip.Add("German", GerToolTip);
        m_dictToolTip.Add("Russian", RusToolTip);
        m_dictToolTip.Add("Spanish", SpaToolTip);
        m_dictToolTip.Add("Italian", ItaToolTip);
        m_dictToolTip.Add("Portuguese", PorToolTip);
        m_dictToolTip.Add("Turkish", TurToolTip);
        m_dictToolTip.Add("Japanese", JpnToolTip);

        // A new list is assigned, so the list cleared at the start is replaced; its order follows
        // the English dictionary's key enumeration.
        m_listToolTipKey = new List<string>(m_dictToolTip["English"].Keys);
	}
}
