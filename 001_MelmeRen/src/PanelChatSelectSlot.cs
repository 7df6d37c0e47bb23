/*
 * Holds one chat key: the label shows its localized text, and ChatText returns the key itself.
 */
using UnityEngine;

// 채팅이 선택되는 슬롯입니다.
public class PanelChatSelectSlot : MonoBehaviour
{
	public UILabel labelChat;
	
	private string m_chat;
	
	public void Play( string chat )
	{
		m_chat = chat;
		labelChat.text = Localization.instance.Get(chat);
	}
	
	public string ChatText
	{
		get	{ return m_chat;	}
	}
}
