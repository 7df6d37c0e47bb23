using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 슬롯머신 판넬
/// </summary>
public class PanelSlotMachine : UIPopupPanel
{
	/// <summary>
	/// 움직이기 이전, 슬롯머신 핸들 오브젝트
	/// </summary>
	public GameObject handleGuide;

	/// <summary>
	/// 페이테이블 버튼 오브젝트
	/// </summary>
	public GameObject btnPayTable;

	/// <summary>
	/// 표시되는 슬롯 최대 금액
	/// </summary>
	public UILabel labelMaxChips;

	/// <summary>
	/// 이펙트 오브젝트 배열
	/// </summary>
	public EffectObject[] effectObjects;

	/// <summary>
	/// 보너스 판넬
	/// </summary>
	public PanelSlotMachineBonus panelSlotMachineBonus;

	/// <summary>
	/// 총 획득
	/// </summary>
	public PanelSlotMachineTotalWinning panelSlotMachineTotalWinning;

	/// <summary>
	/// 슬롯머신 핸들
	/// </summary>
	public PanelSlotMachineHandle panelSlotMachineHandle;

	/// <summary>
	/// 슬롯머신 라인
	/// </summary>
	public PanelSlotMachineSlotLines panelSlotMachineSlotLines;

	/// <summary>
	/// 슬롯머신 구매 옵션
	/// </summary>
	public PanelSlotMachineSpinOption panelSlotMachineSpinOption;

	/// <summary>
	/// 프리슬롯 찬스
	/// </summary>
	public GameObject freeChanceObject;

	/// <summary>
	/// 페이표 판넬
	/// </summary>
	public UIPopupPanel panelSlotMachinePayTable;


	/// <summary>
	/// 현재 상태 (Ready, Slot, XSlot, Result)
	/// </summary>
	private PhaseMinigame.State m_state;

	/// <summary>
	/// 최근에 불려진 티켓 타입
	/// </summary>
	private CommonDefine.SlotMachineTicketType m_lastTicketType = CommonDefine.SlotMachineTicketType.Invalid;

	/// <summary>
	/// 맥스치프인지 요 변수에 상태가 있음
	/// </summary>
	private bool m_isMaxTicket = false;


	/// <summary>
	/// 슬롯 시작 델리게이트
	/// </summary>
	private StartSlotDelegate m_startSlotDelegate;

	/// <summary>
	/// 결과 델리게이트
	/// </summary>
	private VoidDelegate m_resultDelegate;

	/// <summary>
	/// 티켓 개수
	/// </summary>
	private int m_ticketCount;

	/// <summary>
	/// 보너스
	/// </summary>
	private int m_bonus;

	/// <summary>
	/// 디폴트 칩
	/// </summary>
	private int m_defaultChip;

	/// <summary>
	/// 실제 칩
	/// </summary>
	private int m_finalChip;


	/// <summary>
	/// 깨기
	/// </summary>
	private void Awake()
	{
		// The total-winning panel is stopped once at startup so it never shows before the first
		// result is played.
		panelSlotMachineTotalWinning.Stop();
		UIEventListener.Get(this.btnPayTable).onClick = this.OnClickFunction;
	}

	/// <summary>
	/// 활성화 되었을때
	/// </summary>
	private void OnEnable()
	{
		// Resetting to Invalid forces UpdateTicketCount to treat the current ticket as changed, so
		// labels, effects and the handle refresh every time the popup opens.
		m_lastTicketType = CommonDefine.SlotMachineTicketType.Invalid;
		UpdateTicketCount();
	}

	/// <summary>
	/// 갱신
	/// </summary>
	override protected void OnUpdate()
	{
		// Polled every update because the ticket can change from outside this panel (free-slot
		// eligibility or a spin option checkbox); work is only done when the type actually
		// differs.
		UpdateTicketCount();
	}

	/// <summary>
	/// 티켓 갱신
	/// </summary>
	private void UpdateTicketCount()
	{
		CommonDefine.SlotMachineTicketType ticketType = this.GetTicketType();
		if (m_lastTicketType != ticketType)
		{
			m_lastTicketType = ticketType;
			m_isMaxTicket = (ticketType == CommonDefine.SlotMachineTicketType.Ticket8);
			// Replays the current state so effects switch between normal and max-chip animations
			// when the ticket tier changes.
			Play(m_state);
			panelSlotMachineHandle.ChangeTicketType(m_lastTicketType);
			// 맥스치
			long bestPrize = SlotMachineInfoManager.Instance.GetBestPrize(ticketType);
			// Divides in two steps for display: a prize of 12,340,000 becomes 1234 here, then
			// 12.34 in the label. Integer division drops anything below 10,000.
			bestPrize /= 10000;
			labelMaxChips.text = Localization.instance.Get("SlotMachine_Max", bestPrize / 100.0f);
		}
	}

	/// <summary>
	/// 플레이 준비
	/// </summary>
	public void PlayReady(StartSlotDelegate startSlotDelegate)
	{
		// Spin options are shown again and given the auto-spin callback before the handle is
		// re-armed for the next round.
		this.panelSlotMachineSpinOption.Play(OnAutoSpin);
		PopupUI.Instance.CloseTouchDefence();
		this.freeChanceObject.SetActive(AccountManager.Instance.CanPlayFreeSlotMachine);
		m_startSlotDelegate = startSlotDelegate;
		this.panelSlotMachineBonus.PlayReady();
		// Re-arms the handle; every later phase calls StopControl, so this is the only place a
		// pull can start a spin.
		this.panelSlotMachineHandle.Control(OnHandleDragStart, OnHandleDragStop, OnHandleStartSlot);
		this.panelSlotMachineSlotLines.StopNow();
		this.Play(PhaseMinigame.State.Ready);
	}

	/// <summary>
	/// 슬롯 시작
	/// </summary>
	public void PlaySlot()
	{
		this.panelSlotMachineBonus.PlayReady();
		this.panelSlotMachineHandle.StopControl();
		// Switches effects to the spinning state before the reels start looping; the touch guard
		// then blocks other input until the result is shown.
		this.Play(PhaseMinigame.State.Slot);
		this.panelSlotMachineSlotLines.PlayLoop();
		PopupUI.Instance.OpenTouchDefence();
	}

	/// <summary>
	/// 픽스드 모드로 슬롯 시작
	/// </summary>
	public void PlayFixed(int slotId, int ticketCount, int bonus, int defaultChip, VoidDelegate resultDelegate)
	{
		m_ticketCount = ticketCount;
		m_bonus = bonus;
		// The final amount is computed up front and kept with the other round values, because the
		// result phase runs two coroutine steps later and reads only these fields. For example,
		// 500 chips with a bonus of 3 gives 1500.
		m_finalChip = defaultChip * bonus;
		m_defaultChip = defaultChip;
		m_resultDelegate = resultDelegate;
		// Stopping the looping reels on the given id begins the fixed sequence: reels stop, then
		// OnSlotEnd, XSlot, XSlotResult, and finally Result.
		PlaySlotFixed(slotId);
	}

	/// <summary>
	/// 픽스드 모드로 슬롯 시작
	/// </summary>
	private void PlaySlotFixed(int id)
	{
		this.panelSlotMachineSlotLines.Stop(id, this.OnSlotEnd);
	}

	/// <summary>
	/// X슬롯 시작
	/// </summary>
	private void PlayXSlot(int ticketCount, int bonus)
	{
		this.panelSlotMachineBonus.PlayXSlot(ticketCount);
		this.panelSlotMachineHandle.StopControl();
		this.Play(PhaseMinigame.State.XSlot);
		StartCoroutine(XSlotAnim());
	}

	/// <summary>
	/// X슬롯 결과 시작
	/// </summary>
	private void PlayXSlotResult(int bonus)
	{
		this.panelSlotMachineBonus.PlayResult(bonus);
		this.panelSlotMachineHandle.StopControl();
		this.Play(PhaseMinigame.State.XSlotResult);
		StartCoroutine(XSlotResultAnim());
	}
	
	/// <summary>
	/// 결과 시작
	/// </summary>
	private void PlayResult(int defaultChip, int finalChip, int ticketCount, int bonus)
	{
		PanelSlotMachineTotalWinning.EndResultDelegate endResultDelegate = OnResultEnd;
		this.panelSlotMachineTotalWinning.Play(defaultChip, finalChip, ticketCount, bonus, endResultDelegate);
		this.panelSlotMachineHandle.StopControl();
		this.Play(PhaseMinigame.State.Result);
	}

	/// <summary>
	/// 등록된 모든 이펙트를 플레이
	/// </summary>
	public void Play(PhaseMinigame.State state)
	{
		m_state = state;
		foreach (EffectObject effectObject in effectObjects)
		{
			Play(state, effectObject);
		}
	}

	/// <summary>
	/// 지정된 상태에 맞는 애니메이션 플레이
	/// </summary>
	private void Play(PhaseMinigame.State state, EffectObject effectObject)
	{
		// The state's integer value indexes the per-state arrays of every EffectObject, so each
		// array must have at least as many entries as there are states.
		int stateInt = (int)state;
		if (effectObject.stateActive[stateInt])
		{
			effectObject.gameObject.SetActive(true);
			if (effectObject.animationObject != null)
			{
				string animationName = string.Empty;
				// When the max ticket is active, a max-chip animation overrides the normal one; if
				// its entry is empty, the normal animation is used instead. If both are empty, the
				// object is only activated and whatever it was playing keeps running.
				if ((m_isMaxTicket) && (!string.IsNullOrEmpty(effectObject.stateMaxChipAnimations[stateInt])))
				{
					animationName = effectObject.stateMaxChipAnimations[stateInt];
				}
				else if (!string.IsNullOrEmpty(effectObject.stateAnimations[stateInt]))
				{
					animationName = effectObject.stateAnimations[stateInt];
				}
				if (!string.IsNullOrEmpty(animationName))
				{
					// Stopping first makes the clip restart from its beginning even when the same
					// animation is already playing.
					effectObject.animationObject.Stop();
					effectObject.animationObject.Play(animationName);
				}
			}
		}
		else
		{
			effectObject.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// 현재 슬롯 핸들이 들고 있는 티켓 타입을 알아냄
	/// </summary>
	private CommonDefine.SlotMachineTicketType GetTicketType()
	{
		// A free play available overrides whatever tier is checked in the spin options.
		if (AccountManager.Instance.CanPlayFreeSlotMachine)
		{
			return CommonDefine.SlotMachineTicketType.Free;
		}
		return SpinOptionTicketType;
	}

	/// <summary>
	/// 핸들 드래그 시작
	/// </summary>
	private void OnHandleDragStart()
	{
		this.handleGuide.SetActive(false);
	}

	/// <summary>
	/// 핸들 드래그 종료
	/// </summary>
	private void OnHandleDragStop()
	{
		this.handleGuide.SetActive(true);
	}

	/// <summary>
	/// 핸들 드래그 종료 후, 슬롯 실행
	/// </summary>
	private void OnHandleStartSlot()
	{
		if (m_startSlotDelegate != null)
			m_startSlotDelegate(1);
	}

	/// <summary>
	/// 오토 스핀
	/// </summary>
	private void OnAutoSpin()
	{
		if (m_startSlotDelegate != null)
			m_startSlotDelegate(BowlingDefine.autoslot_playcount);
	}

	/// <summary>
	/// 슬롯이 끝났을 때
	/// </summary>
	private void OnSlotEnd()
	{
		PlayXSlot(m_ticketCount, m_bonus);
	}

	/// <summary>
	/// 결과 보여주기가 끝났을 때
	/// </summary>
	private void OnResultEnd()
	{
		if (m_resultDelegate != null)
			m_resultDelegate();
		m_resultDelegate = null;
	}

	/// <summary>
	/// 클릭 함수
	/// </summary>
	private void OnClickFunction(GameObject go)
	{
		if (this.btnPayTable == go)
		{
			UIPopupPanelManager.PlayPopup(panelSlotMachinePayTable);
		}
	}

	/// <summary>
	/// X Slot Anim. 화면상으로는 1.5초 정도 후에 X2 애니매이션이 시작
	/// </summary>
	private IEnumerator XSlotAnim()
	{
		// This delay sets how long the bonus number keeps cycling before it lands on the real
		// bonus.
		yield return new WaitForSeconds(1.5f);
		PlayXSlotResult(m_bonus);
	}

	/// <summary>
	/// X Slot 결과 Anim. 화면상으로는 XSlot의 애니매이션이 끝나면 1초 정도 후에 시작
	/// </summary>
	private IEnumerator XSlotResultAnim()
	{
		// Holds the final bonus on screen for a moment before the total-winning panel appears.
		yield return new WaitForSeconds(1.0f);
		PlayResult(m_defaultChip, m_finalChip, m_ticketCount, m_bonus);
	}


	/// <summary>
	/// 현재 슬롯 핸들이 들고 있는 티켓 타입을 알아냄
	/// </summary>
	public CommonDefine.SlotMachineTicketType SpinOptionTicketType
	{
		get
		{
			return this.panelSlotMachineSpinOption.CurrentTicketType;
		}
	}


	/// <summary>
	/// 이펙트 오브젝트
	/// 각 상태 별로 애니메이션 지정
	/// 슬롯머신의 경우에는 움직이는 라인이 배경에 따라 변경
	/// 이펙트 오브젝트는 에디터에서 설정
	/// </summary>
	[Serializable]
	public class EffectObject
	{
		/// <summary>
		/// 게임오브젝트
		/// </summary>
		public GameObject gameObject;

		/// <summary>
		/// 애니메이션 오브젝트
		/// </summary>
		public Animation animationObject;

		/// <summary>
		/// 상태에 따른 애니메이션 이름
		/// </summary>
		public string[] stateAnimations;

		/// <summary>
		/// 상태에 따른 맥스치프 일때의 애니메이션 이름
		/// </summary>
		public string[] stateMaxChipAnimations;

		/// <summary>
		/// 상태에 따른 이펙트의 활성화 상태
		/// </summary>
		public bool[] stateActive;

	}

	/// <summary>
	/// 슬롯 시작 시 호출될 델리게이트
	/// 예를들어 서버에게 슬롯이 시작됐다고 패킷 보낼때 사용가능
	/// </summary>
	public delegate void StartSlotDelegate(int playCount);

	/// <summary>
	/// 결과 종료 시 호출될 델리게이트
	/// </summary>
	public delegate void VoidDelegate();
}
