/*
 * Shows up to four randomly picked friends as picture slots in a grid. Play rebuilds the slots
 * from the friend list, and Update rebuilds again when no slot exists yet but friends are present,
 * which covers a list that fills after Play.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelMainMenuFriendsPicture : MonoBehaviourObject
{
	const int slotCountMax = 4;
	public UIGrid uiGrid;
	public GameObject originalSlot;
	public GameObject[] objHaveFriends;
	List<GameObject> m_listSlot = new List<GameObject>();

	void Update()
	{
		if(m_listSlot.Count == 0 && FriendManager.Instance.FriendInfos.Count > 0)
		{
			UpdateFriendList();
		}
	}

	public void Play()
	{
		this.SetActive(true);
		originalSlot.SetActive(false);

		UpdateFriendList();
	}

	public void Stop()
	{
		this.SetActive(false);
	}

	void UpdateFriendList()
	{
		// Old slots are destroyed first, so each rebuild starts empty.
		foreach(var slot in m_listSlot)
		{
			DestroyImmediate(slot);
		}

		m_listSlot.Clear();

		List<FriendInfo> friendInfo = new List<FriendInfo>(FriendManager.Instance.FriendInfos);
		int slotCount = Mathf.Min(friendInfo.Count, slotCountMax);

		// With no friends the slots stay empty and every objHaveFriends object is hidden.
		if(slotCount == 0)
		{
			foreach(var friendObject in objHaveFriends)
			{
				friendObject.SetActive(false);
			}

			return;
		}
		else
		{
			foreach(var friendObject in objHaveFriends)
			{
				friendObject.SetActive(true);
			}
		}

		for(int i=0; i<slotCount; ++i)
		{
			// Picking at random and removing from a copy avoids repeats without touching the
			// manager's list; with 7 friends, four of the seven are shown.
			FriendInfo info = friendInfo[UnityEngine.Random.Range(0, friendInfo.Count)];
			friendInfo.Remove(info);

			MakeSlot(info);
		}

		uiGrid.Reposition();
	}

	void MakeSlot(FriendInfo info)
	{
		GameObject slotObject = (GameObject)Instantiate(originalSlot);
		slotObject.SetActive(true);
		
		PanelMainMenuFriendsPictureSlot script = slotObject.GetComponent<PanelMainMenuFriendsPictureSlot>();
		script.Play(info);

		Utility.SetParentSaveChildLocalTranform(uiGrid.transform, slotObject.transform);
		
		m_listSlot.Add(slotObject);
	}
}
