using UnityEngine;

/// <summary>
/// Keeps the hurdle set (obstacles of a trick-shot frame, from the "Hurdle" asset bundle) that is
/// on the lane; hurdle id 0 is a lane without hurdles.
/// </summary>
public class HurdleSetManager
{
	private static HurdleSetManager s_instance = null;

	private int			m_currentHurdleId = 0;
	private GameObject	m_currentHurdleSet;

	public static HurdleSetManager Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = new HurdleSetManager();
			}
			return s_instance;
		}
	}

	public void LoadHurdleSet(int hurdleId)
	{
		if (m_currentHurdleSet != null)
		{
			Object.DestroyImmediate(m_currentHurdleSet);
		}
		m_currentHurdleId = hurdleId;

		// 에셋 번들에 없는 세트는 장애물 없이 진행한다.
		GameObject asset = hurdleId == 0 ? null : DownloadAssetManager.Instance.GetAsset<GameObject>(AssetBundleDefine.hurdle_assetid, AssetBundleDefine.HurdleAssetBundleName(hurdleId.ToString()));
		m_currentHurdleSet = asset != null ? (GameObject)Object.Instantiate(asset) : null;
	}

	public int CurrentHurdleID
	{
		get { return m_currentHurdleId; }
	}

	// 퀘스천 박스 자리 (장애물이 없으면 기본 자리)
	public Vector3 QuestionBoxPosition
	{
		get { return m_currentHurdleSet != null ? m_currentHurdleSet.GetComponent<HurdleSet>().GetQuestionBoxPosition() : BowlingDefine.default_questionbox_position; }
	}
}
