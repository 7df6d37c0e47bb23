/*
 * A chat picker. Play shows it and builds one clickable slot per chat key "Game_Chat_i"; in the
 * game-result phase only the listed message numbers get slots. Choosing a slot sends its key over
 * the network and closes the picker. Closing always runs the caller's close delegate before
 * hiding.
 */
using UnityEngine;
using System.Collections.Generic;

// 채팅을 선택할 수 있는 패널입니다.
public class PanelChatSelect : MonoBehaviourObject
{
	public delegate void CloseDelegate();
	
	public GameObject originalSlot;
	public UIGrid uiGrid;
	
	public GameObject btnCloseChat;
	
	public bool isPhaseGameResult = false;
	
	private bool m_isInit = false;

	private CloseDelegate m_closeDelegate;

	string m_lastLangage = string.Empty;

	List<GameObject> m_listSlot = new List<GameObject>();
	
	public void Play( CloseDelegate closeDelegate )
	{
		m_closeDelegate = closeDelegate;
		
		SetActive( true );
		
		Init();
	}

	public void Stop()
	{
		if( m_closeDelegate != null )
		{
			m_closeDelegate();
		}

		SetActive( false );
	}
	
	private void Init()
	{
		// Slots are rebuilt only on first use or after the language changes; otherwise reopening
		// reuses the existing ones.
		if( m_isInit && m_lastLangage == Localization.instance.currentLanguage )
		{
			return;
		}
		
		foreach( GameObject go in m_listSlot )
		{
			DestroyImmediate( go );
		}
		
		m_listSlot.Clear();
		
		// The template stays hidden, and only its clones are shown.
		originalSlot.SetActive( false );
		
		for( int i=0; i<BowlingDefine.networkChatCount; ++i )
		{
			// In the result phase, i must appear in gameresult_chat_msg_numbers, or that message
			// gets no slot.
			if( isPhaseGameResult )
			{
				bool isPass = false;
				foreach( int num in BowlingDefine.gameresult_chat_msg_numbers )
				{
					if( num == i )
					{
						isPass = true;
						break;
					}
				}
				
				if( !isPass )
				{
					continue;
				}
			}
			
			GameObject slotObject = (GameObject) GameObject.Instantiate( originalSlot );
			slotObject.SetActive( true );
			
			PanelChatSelectSlot slotCs = slotObject.GetComponent< PanelChatSelectSlot >();

			string chatText = ChatIdxToString( i );
			slotCs.Play( chatText );

			slotObject.name = chatText;
			
			Utility.SetParentSaveChildLocalTranform( uiGrid.transform, slotObject.transform );
			
			UIEventListener.Get( slotObject ).onClick = OnClickFunction;
			// Zero-padded names keep the sorted grid in numeric order. For example, 7 becomes
			// "007" and sorts before "012", whereas "7" would sort after "12".
			slotObject.name = string.Format( "{0:000}", i );
			m_listSlot.Add( slotObject );
		}

		uiGrid.sorted = true;
		uiGrid.Reposition();

		m_isInit = true;
		m_lastLangage = Localization.instance.currentLanguage;

		UIEventListener.Get( btnCloseChat ).onClick = OnClickFunction;
	}

	private string ChatIdxToString( int idx )
	{
		return "Game_Chat_" + idx;
	}

	private void SendChat( string chat )
	{
		BKNetwork.Instance.SendChat( chat );

		// 채팅을 보내면 채팅창은 가려집니다.
		Stop();
	}
	
	private void OnClickFunction( GameObject go )
	{
		if( go == btnCloseChat )
		{
			Stop();
		}
		else
		{
			// The clicked object is matched by reference against the slots that were built.
			for( int i=0, size=m_listSlot.Count; i<size; ++i )
			{
				if( go == m_listSlot[i] )
				{
					PanelChatSelectSlot slotCs = m_listSlot[i].GetComponent< PanelChatSelectSlot >();
					SendChat( slotCs.ChatText );
					break;
				}
			}
		}
	}
}
