/*
 * Reads the ball and pin tables from the resource cache, decrypts and parses them, and fills two
 * dictionaries keyed by ID. Names and descriptions are turned into text through
 * DesignDataLocalization while loading, so that table must be loaded first; before that, Get hands
 * back the raw keys. Lookups by ID return null for IDs the tables lack.
 */
using System;
using System.Collections.Generic;
using GalnevexCommon;

/// <summary>
/// Ball and pin data (_RefBallInfo, _RefPinInfo): each ball's throw power, tilt bonus and mass, each
/// pin set's asset; names and descriptions are design-data keys shown in the current language.
/// </summary>
public class EquipmentInfoManager
{
	private const string ballinfo_filename = "_RefBallInfo.xts";
	private const string pininfo_filename = "_RefPinInfo.xts";

	private static EquipmentInfoManager s_instance = null;

	private Dictionary<int, BallInfo> m_dictBallInfo = new Dictionary<int, BallInfo>();
	private Dictionary<int, PinInfo> m_dictPinInfo = new Dictionary<int, PinInfo>();

	public static EquipmentInfoManager Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = new EquipmentInfoManager();
			}
			return s_instance;
		}
	}

	// 언어가 바뀌면 다시 불러 이름과 설명을 바꾼다.
	public void Load()
	{
		LoadBallInfo();
		LoadPinInfo();
	}

	private void LoadBallInfo()
	{
		// Clearing first lets a reload replace the table; without it, Add would throw on every ID
		// from the previous load.
		m_dictBallInfo.Clear();

		TinyXmlReader xml = new TinyXmlReader(Utility.ToString(Galnevex_Xts.Decrypt(ResourceManager.Instance.GetCacheData(ballinfo_filename))));
		while (xml.Read())
		{
			if (xml.tagName == "Node" && xml.isOpeningTag)
			{
				int id = 0;
				string codeName = string.Empty, name = string.Empty, assetId = string.Empty, description = string.Empty;
				// Defaults for fields a node leaves out: a throw power range of 750 to 1000, tilt
				// 1 on each side, mass 1 and height 0. A missing ID stays 0.
				float throwPowerMin = 750f, throwPowerMax = 1000f, tiltPowerLeft = 1f, tiltPowerRight = 1f, ballMass = 1f, throwHeight = 0f;

				// Read("Node") stops at the node's closing tag. Closing tags of the fields are
				// skipped, and the switch ignores tags it does not know.
				while (xml.Read("Node"))
				{
					if (!xml.isOpeningTag)
					{
						continue;
					}

					switch (xml.tagName)
					{
					// A non-numeric ID makes Convert.ToInt32 throw, which ends the whole load.
					case "ID":				id = Convert.ToInt32(xml.content);		break;
					case "CodeName":		codeName = xml.content;		break;
					case "Name":			name = DesignDataLocalization.Instance.Get(xml.content);	break;
					case "AssetID":			assetId = xml.content;		break;
					case "ThrowPowerMin":	throwPowerMin = ToFloat(xml.content);	break;
					case "ThrowPowerMax":	throwPowerMax = ToFloat(xml.content);	break;
					case "TiltPowerLeft":	tiltPowerLeft = ToFloat(xml.content);	break;
					case "TiltPowerRight":	tiltPowerRight = ToFloat(xml.content);	break;
					case "BallMass":		ballMass = ToFloat(xml.content);	break;
					case "ThrowHeight":		throwHeight = ToFloat(xml.content);	break;
					case "Description":		description = DesignDataLocalization.Instance.Get(xml.content);	break;
					}
				}

				// 같은 ID 가 다시 나오면 예외
				m_dictBallInfo.Add(id, new BallInfo(id, codeName, name, assetId, throwPowerMin, throwPowerMax, tiltPowerLeft, tiltPowerRight, ballMass, throwHeight, description));
			}
		}
	}

	private void LoadPinInfo()
	{
		m_dictPinInfo.Clear();

		TinyXmlReader xml = new TinyXmlReader(Utility.ToString(Galnevex_Xts.Decrypt(ResourceManager.Instance.GetCacheData(pininfo_filename))));
		while (xml.Read())
		{
			if (xml.tagName == "Node" && xml.isOpeningTag)
			{
				int id = 0;
				string codeName = string.Empty, name = string.Empty, description = string.Empty, assetId = string.Empty;

				while (xml.Read("Node"))
				{
					if (!xml.isOpeningTag)
					{
						continue;
					}

					switch (xml.tagName)
					{
					case "ID":				id = Convert.ToInt32(xml.content);		break;
					case "CodeName":		codeName = xml.content;		break;
					case "Name":			name = DesignDataLocalization.Instance.Get(xml.content);	break;
					case "Description":		description = DesignDataLocalization.Instance.Get(xml.content);	break;
					case "AssetID":			assetId = xml.content;		break;
					}
				}

				// As with balls, a repeated pin ID makes Add throw.
				m_dictPinInfo.Add(id, new PinInfo(id, codeName, name, description, assetId));
			}
		}
	}

	/// <summary>
	/// Invariant culture makes "1.5" parse the same on devices whose decimal separator is a comma.
	/// </summary>
	private static float ToFloat(string text)
	{
		return Convert.ToSingle(text, System.Globalization.CultureInfo.InvariantCulture);
	}

	// 없는 ID 는 null
	public BallInfo GetBallInfo(int ballId)
	{
		BallInfo info = null;
		m_dictBallInfo.TryGetValue(ballId, out info);
		return info;
	}

	public PinInfo GetPinInfo(int pinId)
	{
		PinInfo info = null;
		m_dictPinInfo.TryGetValue(pinId, out info);
		return info;
	}

	public PinInfo[] PinInfos
	{
		// Builds a new array on each call, so callers cannot change the table. Its order follows
		// the dictionary's enumeration, not the IDs.
		get { return new List<PinInfo>(m_dictPinInfo.Values).ToArray(); }
	}
}
