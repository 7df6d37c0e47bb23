/*
 * Shows up to three friends on a stage card, drawn at random with no repeats from FriendManager's
 * user list for the stage. Play destroys the previous slot clones, clones the hidden template once
 * per drawn friend, parents each clone under the grid and repositions it; Stop only hides the
 * panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelStageSelectStageSlotFriend : MonoBehaviourObject
{
	public const int friendSlotMaxCount = 3;

#region Inspector
	public UIGrid uiGrid;
	public GameObject originalSlot;
#endregion

#region Private
	private int m_stageID;
	private List<GameObject> m_listSlot = new List<GameObject>();
#endregion

#region Public
	public void Play( int stageID )
	{
		SetActive( true );

		ClearSlot();
		m_stageID = stageID;
		originalSlot.SetActive( false );
		// Copied into a new list so that removing drawn entries leaves the manager's collection
		// unchanged.
		List<string> listFriend = new List<string>( FriendManager.Instance.GetStageUser( stageID ) );
		for( int i = 0; i < friendSlotMaxCount; ++i )
		{
			if( listFriend.Count == 0 )
			{
				break;
			}

			int idx = Random.Range( 0, listFriend.Count );
			FriendInfo info = FriendManager.Instance.GetFriendInfo( listFriend[ idx ] );
			// An ID with no friend info still uses up a draw, so fewer than three slots can appear
			// even when more friends are listed.
			if( info != null )
			{
				MakeSlot( info );
			}

			listFriend.RemoveAt( idx );
		}
		uiGrid.Reposition();
	}

	public void Stop()
	{
		SetActive( false );
	}
#endregion

#region Private
	private void ClearSlot()
	{
		foreach( GameObject go in m_listSlot )
		{
			// Destroyed immediately so that Reposition later in Play lays out only the new slots.
			DestroyImmediate( go );
		}

		m_listSlot.Clear();
	}

	private void MakeSlot( FriendInfo info )
	{
		GameObject go = Instantiate( originalSlot ) as GameObject;
		go.SetActive( true );
		PanelStageSelectStageSlotFriendSlot slot = go.GetComponent<PanelStageSelectStageSlotFriendSlot>();
		slot.Play( info, m_stageID );

		Utility.SetParentSaveChildLocalTranform( uiGrid.transform, go.transform );

		m_listSlot.Add( go );
	}
#endregion
}
