using UnityEngine;

/// <summary>
/// 슬롯 핸들
/// </summary>
public class PanelSlotMachineHandle : MonoBehaviour
{
	/// <summary>
	/// 핸들 버튼
	/// </summary>
	public GameObject btnHandle;

	/// <summary>
	/// UI 카메라
	/// </summary>
	public Camera uiCamera;

	/// <summary>
	/// 무료 슬롯 오브젝트
	/// </summary>
	public GameObject ticketFreeObject;

	/// <summary>
	/// 티켓이 카운팅된 오브젝트
	/// </summary>
	public GameObject ticketCountObject;

	/// <summary>
	/// 티켓 카운트 레이블
	/// </summary>
	public UILabel labelTicketCount;

	/// <summary>
	/// 핸들 시작 위치
	/// </summary>
	public Transform handleStartPos;

	/// <summary>
	/// 핸들 끝 위치
	/// </summary>
	public Transform handleEndPos;

	/// <summary>
	/// 핸들 오디오
	/// </summary>
	public AudioClip handleAudioClip;

	/// <summary>
	/// 슬롯 시작 오디오
	/// </summary>
	public AudioClip slotStartAudioClip;

	/// <summary>
	/// 멈추기까지의 걸리는 시간
	/// </summary>
	public float stopDragTime = 0.5f;
	/// <summary>
	/// 슬롯이 시작하기 위해선 핸들이 이 정도 당겨지고 멈춰야 함
	/// </summary>
	private float slotDragPercent = 0.65f;
	
	/// <summary>
	/// 핸들 오디오가 들리는 간격.
	/// </summary>
	private float handleAudioClipCheck = 0.15f;

	/// <summary>
	/// 잡힐수 있는 상태
	/// </summary>
	private bool m_isControl;

	/// <summary>
	/// 잡혀있는 상태
	/// </summary>
	private bool m_isDrag;

	/// <summary>
	/// 스타트포지션 ~ 엔드포지션 까지의 거리
	/// </summary>
	private float m_totalDistance;

	/// <summary>
	/// 드래그가 시작된 위치
	/// </summary>
	private Vector3 m_dragStartPos;

	/// <summary>
	/// 스타트포지션 과 엔드 포지션 사이의 비율
	/// </summary>
	private float m_touchDistance01;

	/// <summary>
	/// 트렌스폼 핸들
	/// </summary>
	private Transform m_transformHandle;

	/// <summary>
	/// OnStartDrag
	/// </summary>
	private VoidDelegate m_onStartDrag;

	/// <summary>
	/// OnStopDrag
	/// </summary>
	private VoidDelegate m_onStopDrag;

	/// <summary>
	/// OnSlotStart
	/// </summary>
	private VoidDelegate m_onSlotStart;


	/// <summary>
	/// 깨기
	/// </summary>
	private void Awake()
	{
		m_transformHandle = btnHandle.transform;
		// Measured in world space along the y axis only. Drag progress divides by this, so the
		// start and end positions must differ in height.
		m_totalDistance = handleEndPos.position.y - handleStartPos.position.y;
	}

	/// <summary>
	/// 갱신
	/// </summary>
	private void Update()
	{
		UpdateTouch();
		UpdateDrag();
	}

	/// <summary>
	/// 터치 갱신
	/// </summary>
	private void UpdateTouch()
	{
		if (!m_isControl)
			return;
		
		if (m_isDrag)
		{
			// 드래그
			if (!InputHelper.IsPress)
			{
				StopDrag();
			}
		}
		else
		{
			RaycastHit hit;
			// A drag only starts when the press begins on the handle itself, not when an earlier
			// press slides onto it.
			if (InputHelper.IsPressed && UICamera.Raycast(InputHelper.TouchPos, out hit))
			{
				if (hit.transform.gameObject == btnHandle)
				{
					// 드래그 시작
					StartDrag();
				}
			}
		}
	}

	/// <summary>
	/// 드래그 갱신
	/// </summary>
	private void UpdateDrag()
	{
		if (!m_isDrag)
			return;

		float oldPercent = m_touchDistance01;
		Vector3 touchPos = GetTouchPos();
		// Progress is relative to where the finger first touched, clamped to 0..1. Because it is
		// measured along y and divided by a signed distance, pulling toward the end position
		// increases it.
		m_touchDistance01 = Mathf.Clamp01((touchPos.y - m_dragStartPos.y) / m_totalDistance);
		m_transformHandle.localPosition = GetLocalPos(m_touchDistance01);

		//sound
		if (((int)(oldPercent / handleAudioClipCheck)) < ((int)(m_touchDistance01 / handleAudioClipCheck)))
		{
			AudioManager.Instance.PlayAudioClip(handleAudioClip);
		}
	}

	/// <summary>
	/// 드래그 시작
	/// </summary>
	private void StartDrag()
	{
		m_isDrag = true;
		m_dragStartPos = GetTouchPos();
		if (m_onStartDrag != null)
			m_onStartDrag();
	}

	/// <summary>
	/// 드래그 끝
	/// </summary>
	private void StopDrag()
	{
		m_isDrag = false;
		// The handle always tweens back to its start, even when the pull was too short to spin.
		iTween.MoveTo(btnHandle, handleStartPos.position, stopDragTime);
		if (m_onStopDrag != null)
			m_onStopDrag();

		// 슬롯 시작
		if (m_touchDistance01 >= slotDragPercent)
		{
			StartSlot();
		}
	}
	
	/// <summary>
	/// 슬롯 시작
	/// </summary>
	private void StartSlot()
	{
		AudioManager.Instance.PlayAudioClip(slotStartAudioClip);
		if (m_onSlotStart != null)
			m_onSlotStart();
	}
	
	/// <summary>
	/// 터치 포지션
	/// </summary>
	private Vector3 GetTouchPos()
	{
		Vector3 touchPos = InputHelper.TouchPos;
		touchPos = uiCamera.ScreenToWorldPoint(touchPos);
		return touchPos;
	}

	/// <summary>
	/// 드래그 포지션
	/// </summary>
	private Vector3 GetLocalPos(float distance01)
	{
		return (handleEndPos.localPosition - handleStartPos.localPosition) * distance01 + handleStartPos.localPosition;
	}
	

	/// <summary>
	/// 핸들 조정 시작
	/// </summary>
	public void Control(VoidDelegate onStartDrag, VoidDelegate onStopDrag, VoidDelegate onSlotStart)
	{
		m_onStartDrag = onStartDrag;
		m_onStopDrag = onStopDrag;
		m_onSlotStart = onSlotStart;
		m_isControl = true;
	}

	/// <summary>
	/// 핸들 조정 정지
	/// </summary>
	public void StopControl()
	{
		m_onStartDrag = null;
		m_onStopDrag = null;
		m_onSlotStart = null;
		// Callbacks are cleared before StopDrag runs, so forcing the handle back here never starts
		// a slot or fires the drag-stop callback.
		StopDrag();
		m_isControl = false;
	}

	/// <summary>
	/// 티켓 타입을 변경
	/// </summary>
	public void ChangeTicketType(CommonDefine.SlotMachineTicketType ticketType)
	{
		ticketCountObject.SetActive(ticketType != CommonDefine.SlotMachineTicketType.Free);
		ticketFreeObject.SetActive(ticketType == CommonDefine.SlotMachineTicketType.Free);
		int ticketCount = SlotMachineInfoManager.Instance.GetTicketCount(ticketType);
		labelTicketCount.text = ticketCount.ToString();
	}
	

	/// <summary>
	/// 대리자 void
	/// </summary>
	public delegate void VoidDelegate();
}
