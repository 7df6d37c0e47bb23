using UnityEngine;

// 채팅 패널
public class PanelChat : MonoBehaviourObject
{
	public UILabel labelChat;

	public AudioClip audioClip;

	/// <summary>
	/// The chat starts with a stop time of 0, so Update hides it until Play sets a future time.
	/// </summary>
	private float m_stopTime = 0f;

	// Update is called once per frame
	void Update()
	{
		// 정해진 시간이 지나면 채팅을 가립니다.
		if( TimeHelper.time > m_stopTime )
		{
			Stop();
		}
	}
	
	public void Play( string chat, float durationTime )
	{
		SetActive( true );
		
		labelChat.text = Localization.instance.Get( chat );

		m_stopTime = TimeHelper.time + durationTime;

		AudioManager.Instance.PlayAudioClip( audioClip );
	}
	
	public void Stop()
	{
		SetActive( false );
	}
}
