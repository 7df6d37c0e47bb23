using UnityEngine;

/// <summary>
/// 슬롯머신 슬롯 라인 하나 (one reel): cycles the icons while looping and lands on the given icon
/// when its stop time comes.
/// </summary>
public class PanelSlotMachineSlotLine : MonoBehaviour
{
	/// <summary>
	/// 아이콘 스프라이트
	/// </summary>
	public UISprite spriteIcon;

	/// <summary>
	/// 아이콘이 바뀌는 간격
	/// </summary>
	public float changeTime = 0.05f;

	private bool m_isLoop;
	private bool m_isStoping;
	private float m_stopTime;
	private int m_stopIcon;
	private int m_icon;
	private float m_nextChangeTime;

	/// <summary>
	/// 갱신
	/// </summary>
	private void Update()
	{
		if (m_isStoping && TimeHelper.time >= m_stopTime)
		{
			StopNow();
			return;
		}

		if (m_isLoop && m_nextChangeTime <= TimeHelper.time)
		{
			m_nextChangeTime = TimeHelper.time + changeTime;
			SetIcon((m_icon + 1) % SlotMachineInfoManager.spriteName.Length);
		}
	}

	/// <summary>
	/// 루프 재생
	/// </summary>
	public void PlayLoop()
	{
		m_isLoop = true;
		m_isStoping = false;
		m_nextChangeTime = TimeHelper.time;
	}

	/// <summary>
	/// time 초 뒤에 icon (SlotMachineInfoManager.spriteName 의 인덱스) 으로 멈춤
	/// </summary>
	public void Stop(int icon, float time)
	{
		m_stopIcon = icon;
		m_stopTime = TimeHelper.time + time;
		m_isStoping = true;
	}

	/// <summary>
	/// 즉시 멈춤; a pending stop lands on its icon at once.
	/// </summary>
	public void StopNow()
	{
		if (m_isStoping)
		{
			SetIcon(m_stopIcon);
		}
		m_isLoop = false;
		m_isStoping = false;
	}

	private void SetIcon(int icon)
	{
		m_icon = icon;
		spriteIcon.spriteName = SlotMachineInfoManager.spriteName[icon];
	}
}
