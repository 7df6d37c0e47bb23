using UnityEngine;
using System;

/// <summary>
/// 슬롯 머신 스핀 옵션 판넬
/// </summary>
public class PanelSlotMachineSpinOption : MonoBehaviourObject
{
	/// <summary>
	/// 버튼 정보
	/// </summary>
	[Serializable]
	public class ButtonInfo
	{
		/// <summary>
		/// 티켓 종류
		/// </summary>
		public CommonDefine.SlotMachineTicketType ticketType;
		
		/// <summary>
		/// 슬롯머신 스핀 옵션 버튼
		/// </summary>
		public PanelSlotMachineSpinOptionButton panelSlotMachineSpinOptionButton;
	}

	/// <summary>
	/// 대리자 void
	/// </summary>
	public delegate void VoidDelegate();


	/// <summary>
	/// 버튼 정보
	/// </summary>
	public ButtonInfo[] buttonInfos;

	/// <summary>
	/// 버튼 오토 스핀
	/// </summary>
	public GameObject btnAutoSpin;


	/// <summary>
	/// 오토 스핀 델리게이트
	/// </summary>
	private VoidDelegate m_autoSpinDelegate;

	
	/// <summary>
	/// 깨기
	/// </summary>
	private void Awake()
	{
		UIEventListener.Get(btnAutoSpin).onClick = this.OnClickFunction;
	}

	/// <summary>
	/// 플레이
	/// </summary>
	public void Play(VoidDelegate autoSpinDelegate)
	{
		// The spin options are hidden during a free play.
		SetActive(!AccountManager.Instance.CanPlayFreeSlotMachine);
		CommonDefine.SlotMachineTicketType currentTicket = CurrentTicketType;
		if (currentTicket == CommonDefine.SlotMachineTicketType.Invalid)
			currentTicket = CommonDefine.SlotMachineTicketType.Ticket2;
		foreach (ButtonInfo buttonInfo in this.buttonInfos)
		{
			buttonInfo.panelSlotMachineSpinOptionButton.Play(
				(buttonInfo.ticketType == currentTicket), 
				buttonInfo.ticketType
			);
		}
		m_autoSpinDelegate = autoSpinDelegate;
	}

	/// <summary>
	/// 스톱
	/// </summary>
	public void Stop()
	{
		SetActive(false);
	}

	/// <summary>
	/// 클릭 함수
	/// </summary>
	private void OnClickFunction(GameObject go)
	{
		if (btnAutoSpin == go)
		{
			if (m_autoSpinDelegate != null)
				m_autoSpinDelegate();
		}
	}


	/// <summary>
	/// 현재 선택된 티켓 타입
	/// </summary>
	public CommonDefine.SlotMachineTicketType CurrentTicketType
	{
		get
		{
			foreach (ButtonInfo buttonInfo in this.buttonInfos)
			{
				if (buttonInfo.panelSlotMachineSpinOptionButton.IsCheck)
					return buttonInfo.ticketType;
			}
			// Invalid means no button is checked.
			return CommonDefine.SlotMachineTicketType.Invalid;
		}
	}
}
