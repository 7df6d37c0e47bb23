using UnityEngine;

/// <summary>
/// 슬롯머신 스핀 옵션 버튼
/// </summary>
public class PanelSlotMachineSpinOptionButton : MonoBehaviour
{
	/// <summary>
	/// 최대 금액 표시 레이블
	/// </summary>
	public UILabel labelMax;

	/// <summary>
	/// 티켓 개수 표시 레이블
	/// </summary>
	public UILabel labelTicket;

	/// <summary>
	/// 체크 상태 체크 박스
	/// </summary>
	public UICheckbox checkbox;

	
	/// <summary>
	/// 플레이
	/// </summary>
	public void Play(bool isCheck, CommonDefine.SlotMachineTicketType ticketType)
	{
		int max = SlotMachineInfoManager.Instance.GetBestPrize(ticketType);
		// For example, a prize of 2,500,000 shows as 2.5. The int return value limits the prize to
		// about 2.1 billion.
		float numOfMillions = max / 1000000.0f;
		labelMax.text = Localization.instance.Get("SlotMachineSpinOption_Button_Max", numOfMillions);
		labelTicket.text = SlotMachineInfoManager.Instance.GetTicketCount(ticketType).ToString();
		checkbox.isChecked = isCheck;
	}

	/// <summary>
	/// 체크 상태를 읽어옴
	/// </summary>
	public bool IsCheck
	{
		get
		{
			return this.checkbox.isChecked;
		}
	}
}
