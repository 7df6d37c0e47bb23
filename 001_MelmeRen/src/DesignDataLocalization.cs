using System.Collections.Generic;

using UnityEngine;

using GalnevexCommon;

/// <summary>
/// Names the design tables give as keys (grades, stages, tiers, missions), in each language. A
/// node holds Key and one element per language named after it (English, Korean...); Get answers
/// in the current language, else in English, else the key itself.
/// </summary>
public class DesignDataLocalization
{
	private const string designdatalocalization_filename	= "_RefDesignDataLocalization.xts";
	private const string defaultLanguage					= "English";

	/// <summary>
	/// Language name, then key, then text.
	/// </summary>
	private Dictionary<string, Dictionary<string, string>> m_dictText = new Dictionary<string, Dictionary<string, string>>();

	private static DesignDataLocalization s_instance = null;
	public static DesignDataLocalization Instance
	{
		get
		{
			if(s_instance == null)
			{
				s_instance = new DesignDataLocalization();
			}

			return s_instance;
		}
	}

	public void Load()
	{
		m_dictText.Clear();

		byte[] cache_data	= ResourceManager.Instance.GetCacheData(designdatalocalization_filename);
		byte[] decypt_data	= Galnevex_Xts.Decrypt(cache_data);
		TinyXmlReader reader	= new TinyXmlReader(Utility.ToString(decypt_data));

		while(reader.Read())
		{
			if(reader.tagName == "Node" && reader.isOpeningTag)
			{
				string key = string.Empty;
				Dictionary<string, string> dictNodeText = new Dictionary<string, string>();

				while(reader.Read("Node"))
				{
					if(!reader.isOpeningTag)
					{
						continue;
					}

					if(reader.tagName == "Key")
					{
						key = reader.content;
					}
					else
					{
						dictNodeText[reader.tagName] = reader.content.Replace("\\n", "\n");
					}
				}

				foreach(KeyValuePair<string, string> pair in dictNodeText)
				{
					if(!m_dictText.ContainsKey(pair.Key))
					{
						m_dictText.Add(pair.Key, new Dictionary<string, string>());
					}

					// A repeated key throws, as in the other tables.
					m_dictText[pair.Key].Add(key, pair.Value);
				}
			}
		}
	}

	public string Get(string key)
	{
		string text;

		if(TryGet(Localization.instance.currentLanguage, key, out text) || TryGet(defaultLanguage, key, out text))
		{
			return text;
		}

		return key;
	}

	private bool TryGet(string language, string key, out string text)
	{
		Dictionary<string, string> dictLanguage;
		text = null;

		return m_dictText.TryGetValue(language, out dictLanguage) && dictLanguage.TryGetValue(key, out text);
	}
}
