using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 슬롯머신 슬롯 라인
/// </summary>
public class PanelSlotMachineSlotLines : MonoBehaviour
{
	/// <summary>
	/// 슬롯 라인
	/// </summary>
	public PanelSlotMachineSlotLine[] panelSlotMachineSlotLines;

	/// <summary>
	/// 루프 오디오
	/// </summary>
	public AudioClip loopAudioClip;

	/// <summary>
	/// 정지 오디오
	/// </summary>
	public AudioClip stopAudioClip;
	
	/// <summary>
	/// 기본 멈추는 시간
	/// </summary>
	private const float defalutStopTime = 1.5f;

	/// <summary>
	/// 각 슬롯머신의 멈추는 지연 간격
	/// </summary>
	private const float stopDelay = 0.3f;


	/// <summary>
	/// 슬롯이 멈추는 중인 값. 멈추기 전에서 멈추는 가운데 외에는 멈추기 전 까지
	/// </summary>
	public bool m_isStoping;

	/// <summary>
	/// 슬롯이 멈추는 시간
	/// </summary>
	public float m_stopingEndTime;

	/// <summary>
	/// 슬롯이 끝날 때 호출될 델리게이트
	/// </summary>
	public SlotEndDelegate m_endDelegate;


	/// <summary>
	/// 갱신
	/// </summary>
	private void Update()
	{
		// Keyboard A and S start and stop the reels directly in debug builds.
		if (Debug.isDebugBuild && Input.GetKeyDown(KeyCode.A))
		{
			PlayLoop();
		}
		if (Debug.isDebugBuild && Input.GetKeyDown(KeyCode.S))
		{
			Stop(0, null);
		}

		if (m_isStoping)
		{
			if (TimeHelper.time >= m_stopingEndTime)
			{
				m_isStoping = false;
				if (m_endDelegate != null)
					m_endDelegate();
				m_endDelegate = null;
			}
		}
	}

	/// <summary>
	/// 루프 재생
	/// </summary>
	public void PlayLoop()
	{
		foreach (PanelSlotMachineSlotLine panelSlotMachineSlotLine in panelSlotMachineSlotLines)
		{
			panelSlotMachineSlotLine.PlayLoop();
		}
		AudioManager.Instance.PlayAudioClip(loopAudioClip, true, true);
	}

	/// <summary>
	/// 지정된 아이디로 멈춤
	/// </summary>
	public void Stop(int id, SlotEndDelegate endDelegate)
	{
		AudioManager.Instance.StopAudioClip(loopAudioClip);
		AudioManager.Instance.PlayAudioClip(stopAudioClip);
		int icon0;
		int icon1;
		int icon2;
		SlotMachineInfoManager.Instance.GetIconInfo(id, out icon0, out icon1, out icon2);
		// 당첨 라인 만들어주기
		System.Collections.Generic.List<int> iconList = new System.Collections.Generic.List<int>(new int[] { icon0, icon1, icon2 });
		float stopTime = 0.0f;
		foreach (PanelSlotMachineSlotLine panelSlotMachineSlotLine in panelSlotMachineSlotLines)
		{
			int randomIndex = UnityEngine.Random.Range(0, iconList.Count);
			int iconNumber = iconList[randomIndex] - 1;
			iconList.RemoveAt(randomIndex);

			if (iconNumber < 0)
			{
				// An "any" icon lands on a random one of the first five sprites.
				iconNumber = UnityEngine.Random.Range(0, 5);
			}
			panelSlotMachineSlotLine.Stop(iconNumber, defalutStopTime + stopTime);
			stopTime += stopDelay;
		}
		m_isStoping = true;
		// This equals the last reel's stop time: 1.5 + 0.3·(n−1). With three reels that is 2.1
		// seconds, so the end callback fires once every reel has stopped.
		m_stopingEndTime = TimeHelper.time + defalutStopTime + stopTime - stopDelay;
		m_endDelegate = endDelegate;
	}
	
	/// <summary>
	/// 즉시 멈춤
	/// </summary>
	public void StopNow()
	{
		foreach (PanelSlotMachineSlotLine panelSlotMachineSlotLine in panelSlotMachineSlotLines)
		{
			panelSlotMachineSlotLine.StopNow();
		}
		AudioManager.Instance.StopAudioClip(loopAudioClip);
	}

	/// <summary>
	/// 슬롯 끝날 때 실행되는 함수
	/// </summary>
	public delegate void SlotEndDelegate();
}
