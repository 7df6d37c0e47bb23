/*
 * Badge showing the larger remaining play count of the checked mini games, hidden at zero. It is
 * drawn on enable and redrawn whenever that count changes.
 */
using UnityEngine;
using System.Collections.Generic;
using static CommonDefine;

public class PanelMainMenuMiniGameCount : MonoBehaviourObject
{
	public GameObject countObject;
	public UILabel labelCount;

	public bool isSlotMachineCheck = true;
	public bool isRouletteCheck = true;

	int m_count;

	void OnEnable()
	{
		Play(GetMiniGameMaxCount());
	}

	void Update()
	{
		int count = GetMiniGameMaxCount();
		if(m_count != count)
		{
			Play(count);
		}
	}

	void Play(int count)
	{
		m_count = count;
		countObject.SetActive(m_count > 0);
		labelCount.text = m_count.ToString();
	}

	int GetMiniGameMaxCount()
	{
		List<int> list = new List<int>();
		if(isSlotMachineCheck)
		{
			list.Add(AccountManager.Instance.MinigamePlayPossibleCount);
		}
		if(isRouletteCheck)
		{
			list.Add(AccountManager.Instance.MinigameRoulettePossibleCount);
		}

		// With both checks off the count is 0, so the badge stays hidden.
		if(list.Count == 0)
		{
			return 0;
		}

		return Mathf.Max(list.ToArray());
	}
}
