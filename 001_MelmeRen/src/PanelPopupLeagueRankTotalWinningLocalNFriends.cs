/*
 * Shows one page of the multiplayer ranking list as rows in a scrollable grid. Play resets to page
 * 1 and starts UpdateRank, which asks RankManager for that page's rank range, clears the old rows
 * and waits until the list has arrived. It then builds a "previous" button row, one row per entry
 * on the page, and either a "next" button row or, on the final page, an extra row for the player
 * when they were not listed. Rows get names that make the sorted grid keep that order, and the
 * Prev/Next clicks change m_pageNumber and rerun UpdateRank.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PanelPopupLeagueRankTotalWinningLocalNFriends : MonoBehaviour
{
	/// <summary>
	/// Names double as sort keys: the sorted grid orders children by name, so "0000…" sits above
	/// the zero-padded rank rows ("0001", "0002", …) and "9999…" below them. They are also how
	/// OnClickFunction tells the two buttons apart.
	/// </summary>
	private const string PrevBtnName = "0000LFPrev";
	private const string NextBtnName = "9999LFNext";
	
	public UIDraggablePanel draggablePanel;
	public UIGrid uiGrid;
	public GameObject originalSlot;
	public GameObject btnPrev;
	public GameObject btnNext;
	public PanelPopupRankFriendProfile panelRankFriendProfile;

	private List<GameObject> m_listSlot = new List<GameObject>();
	private MelmeRen.RankingListType m_rankType;
	private int m_pageNumber;
	private bool m_isListContainsMe;

	private void OnEnable()
	{
		// These three objects are only templates for Instantiate; each clone is activated on its
		// own, so the originals stay hidden.
		originalSlot.SetActive(false);
		btnPrev.SetActive(false);
		btnNext.SetActive(false);
	}

	private void OnDisable()
	{
		// Stops a running UpdateRank so it does not keep building rows while the panel is closed.
		StopAllCoroutines();
	}

	private void OnClickFunction(GameObject go)
	{
		if (go.name == PrevBtnName)
		{
			PagePrev();
		}
		else if (go.name == NextBtnName)
		{
			PageNext();
		}
	}

	public void Play(MelmeRen.RankingListType type)
	{
		m_rankType = type;
		m_pageNumber = 1;
		m_isListContainsMe = false;
		
		StartCoroutine(UpdateRank());
	}

	IEnumerator UpdateRank()
	{
		// The first rank of the page, 1-based. With 20 slots per page, page 2 requests ranks 21 to
		// 40.
		int rankStartIndex = (m_pageNumber - 1) * RankManager.MaxSlotCountPerPage + 1;
		RankManager.Instance.RequestRankingList(MelmeRen.RankingType.Multi, m_rankType, rankStartIndex, rankStartIndex + RankManager.MaxSlotCountPerPage - 1);

		yield return null;

		ClearSlot();

		yield return new WaitForSeconds(0.1f);

		// Polls once per frame until RankManager reports that the requested list is in.
		while (!RankManager.Instance.IsRankingListUpdateComplete(MelmeRen.RankingType.Multi, m_rankType))
		{
			yield return null;
		}
		
		if (m_pageNumber != 1)
		{
			MakePrevButtonSlot();
		}
		
		List<MelmeRen.CRankingUserData> infos = RankManager.Instance.GetRankingList(MelmeRen.RankingType.Multi, m_rankType);
		if (infos.Count > 0)
		{
			List<MelmeRen.CRankingUserData> pageInfos = new List<MelmeRen.CRankingUserData>();
			// Slices by absolute offset, so the returned list is indexed as if it starts at rank
			// 1. With 20 slots per page, page 2 reads indices 20 to 39. A list shorter than the
			// offset gives an empty page.
			for (int i = RankManager.MaxSlotCountPerPage * (m_pageNumber - 1); i < RankManager.MaxSlotCountPerPage * m_pageNumber && i < infos.Count; ++i)
			{
				pageInfos.Add(infos[i]);
			}

			foreach (MelmeRen.CRankingUserData info in pageInfos)
			{
				MakeSlot(info, true);

				if (info.UserPID == AccountManager.Instance.PID)
				{
					m_isListContainsMe = true;
				}
			}	

			// A full page that is not the last allowed page gets a Next button. Any other page is
			// treated as the end of the list.
			if (m_pageNumber != RankManager.MaxPageCount && pageInfos.Count == RankManager.MaxSlotCountPerPage)
			{
				MakeNextButtonSlot();
			}
			else
			{
				MelmeRen.CRankingInfo myInfo = RankManager.Instance.MyInfo(MelmeRen.RankingType.Multi);

				// m_isListContainsMe is reset only in Play, so it keeps any match from the pages
				// seen since then.
				if (m_isListContainsMe == false && myInfo.State == MelmeRen.RankingState.Started)
				{
					MelmeRen.CRankingUserData myData = new MelmeRen.CRankingUserData();
					myData.UserPID = AccountManager.Instance.PID;
					myData.CountryCode = AccountManager.Instance.CountryCode;
					myData.Nick = AccountManager.Instance.Name;
					myData.Ranking = myInfo.Ranking;
					myData.Score = myInfo.Score;
					myData.FacebookUID = AccountManager.Instance.FacebookID;

					bool isMeInList = false;

					// pageInfos is never null here. The player's real rank is shown only when the
					// page has no other rows. Otherwise the row shows "-" and is named "9999",
					// which puts it last.
					if (pageInfos == null || pageInfos.Count == 0)
						isMeInList = true;

					MakeSlot(myData, isMeInList);
				}
			}
		}

		// Sorting, layout and scroll reset run once, after every row for the page exists.
		uiGrid.sorted = true;
		uiGrid.Reposition();
		draggablePanel.ResetPosition();
	}

	void PagePrev()
	{
		m_pageNumber--;
		StartCoroutine(UpdateRank());
	}

	void PageNext()
	{
		m_pageNumber++;
		StartCoroutine(UpdateRank());
	}

	void ClearSlot()
	{
		foreach (GameObject go in m_listSlot)
		{
			// Destroys each row at once rather than at the end of the frame, so the grid does not
			// keep the old rows as children.
			DestroyImmediate(go);
		}

		m_listSlot.Clear();
	}

	void MakePrevButtonSlot()
	{
		// Clones the hidden template. The fixed name lets OnClickFunction recognise the clone and
		// sorts it above every rank row.
		GameObject slot = Instantiate(btnPrev) as GameObject;
		slot.name = PrevBtnName;
		UIEventListener.Get(slot).onClick = OnClickFunction;
		Utility.SetParentSaveChildLocalTranform(uiGrid.transform, slot.transform);
		slot.SetActive(true);
		
		m_listSlot.Add(slot);
	}
	
	void MakeNextButtonSlot()
	{
		// Same as the Prev button, but its name sorts it below every rank row.
		GameObject slot = Instantiate(btnNext) as GameObject;
		slot.name = NextBtnName;
		UIEventListener.Get(slot).onClick = OnClickFunction;
		Utility.SetParentSaveChildLocalTranform(uiGrid.transform, slot.transform);
		slot.SetActive(true);
		
		m_listSlot.Add(slot);
	}

	void MakeSlot(MelmeRen.CRankingUserData info, bool isInList)
	{
		// Each row is cloned from the template, parented into the grid, filled by the slot's Play,
		// then shown and tracked so ClearSlot can remove it.
		GameObject go = Instantiate(originalSlot) as GameObject;
		PanelPopupLeagueRankTotalWinningLocalNFriendsRankSlot slot = go.GetComponent<PanelPopupLeagueRankTotalWinningLocalNFriendsRankSlot>();

		Utility.SetParentSaveChildLocalTranform(uiGrid.transform, go.transform);
		slot.Play(info, isInList, panelRankFriendProfile);

	    go.SetActive(true);
		
	    m_listSlot.Add(go);
	}
}
