using System;
using System.Collections.Generic;
using GalnevexCommon;

/// <summary>
/// The trick-shot frames (_RefHurdleInfo): for each row, the hurdle set put on the lane, the pin
/// set and its pin count, and whether its plays are recorded. Rows are played in ID order.
/// </summary>
public class HurdleInfoManager
{
	private const string hurdleinfo_filename = "_RefHurdleInfo.xts";

	private static HurdleInfoManager s_instance = null;

	private SortedDictionary<int, HurdleInfo> m_dictHurdleInfo = new SortedDictionary<int, HurdleInfo>();

	public static HurdleInfoManager Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = new HurdleInfoManager();
			}
			return s_instance;
		}
	}

	public void Load()
	{
		m_dictHurdleInfo.Clear();

		TinyXmlReader xml = new TinyXmlReader(Utility.ToString(Galnevex_Xts.Decrypt(ResourceManager.Instance.GetCacheData(hurdleinfo_filename))));
		while (xml.Read())
		{
			if (xml.tagName == "Node" && xml.isOpeningTag)
			{
				int id = 0, hurdleId = 0, pinId = 0, pinCount = BowlingDefine.defaultPinCount;
				bool isSave = true;

				while (xml.Read("Node"))
				{
					if (!xml.isOpeningTag)
					{
						continue;
					}

					switch (xml.tagName)
					{
					case "ID":			id = Convert.ToInt32(xml.content);			break;
					case "HurdleID":	hurdleId = Convert.ToInt32(xml.content);	break;
					case "PinID":		pinId = Convert.ToInt32(xml.content);		break;
					case "PinCount":	pinCount = Convert.ToInt32(xml.content);	break;
					case "IsSave":		isSave = Convert.ToInt32(xml.content) == 1;	break;
					}
				}

				// 같은 ID 가 다시 나오면 예외
				m_dictHurdleInfo.Add(id, new HurdleInfo(id, hurdleId, pinId, pinCount, isSave));
			}
		}
	}

	public HurdleInfo[] HurdleInfos
	{
		get { return new List<HurdleInfo>(m_dictHurdleInfo.Values).ToArray(); }
	}
}
