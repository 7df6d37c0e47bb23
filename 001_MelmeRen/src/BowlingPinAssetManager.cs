using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The pin prefabs of every pin design, taken once from the "Pin" asset bundle: one prefab per pin
/// number 1..10 (bundle names "&lt;assetId&gt;_&lt;number&gt;").
/// </summary>
public class BowlingPinAssetManager
{
	private static BowlingPinAssetManager s_instance = null;

	private Dictionary<int, GameObject[]> m_dictPinAssets = new Dictionary<int, GameObject[]>();

	public static BowlingPinAssetManager Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = new BowlingPinAssetManager();
			}
			return s_instance;
		}
	}

	public void Init()
	{
		m_dictPinAssets.Clear();

		foreach (PinInfo pinInfo in EquipmentInfoManager.Instance.PinInfos)
		{
			GameObject[] assets = new GameObject[BowlingDefine.defaultPinCount];
			for (int i = 0; i < assets.Length; i++)
			{
				assets[i] = DownloadAssetManager.Instance.GetAsset<GameObject>(AssetBundleDefine.pin_assetid, AssetBundleDefine.PinAssetBundleName(pinInfo.assetId, i + 1));
			}
			m_dictPinAssets.Add(pinInfo.id, assets);
		}
	}

	// pinNumber 는 1..10, 없는 디자인은 null
	public GameObject GetPinAsset(int pinId, int pinNumber)
	{
		GameObject[] assets;
		return m_dictPinAssets.TryGetValue(pinId, out assets) ? assets[pinNumber - 1] : null;
	}
}
