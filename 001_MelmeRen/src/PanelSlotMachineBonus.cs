using UnityEngine;
using System.Collections;

/// <summary>
/// 슬롯 보너스 판넬
/// </summary>
public class PanelSlotMachineBonus : MonoBehaviour
{
	/// <summary>
	/// 보너스 레이블
	/// </summary>
	public UILabel labelBonus;

	/// <summary>
	/// 슬롯보너스 오디오
	/// </summary>
	public AudioClip xslotAudioClip;

	/// <summary>
	/// 결과 오디오
	/// </summary>
	public AudioClip resultAudioClip;

	/// <summary>
	/// 보너스 숫자가 변환되는 대기 시간
	/// </summary>
	public float changeTime = 0.083f;


	/// <summary>
	/// 플레이 준비
	/// </summary>
	public void PlayReady()
	{
		// Stops any bonus cycling still running from a previous round, so the label keeps showing
		// the maximum bonus.
		StopAllCoroutines();
		SetText(SlotMachineInfoManager.Instance.MaxBonus);
	}

	/// <summary>
	/// XSlot을 플레이
	/// </summary>
	public void PlayXSlot(int ticketCount)
	{
		StartCoroutine(BonusAnim(ticketCount));
		AudioManager.Instance.PlayAudioClip(xslotAudioClip);
	}

	/// <summary>
	/// 결과를 플레이
	/// </summary>
	public void PlayResult(int bonus)
	{
		StopAllCoroutines();
		SetText(bonus);
		AudioManager.Instance.PlayAudioClip(resultAudioClip);
	}


	/// <summary>
	/// set text
	/// </summary>
	private void SetText(int bonus)
	{
		labelBonus.text = Localization.instance.Get("SlotMachineBonus_bonus", bonus);
	}

	/// <summary>
	/// 보너스를 changeTime간격으로 바꿈
	/// </summary>
	private IEnumerator BonusAnim(int ticketCount)
	{
		// Assumes a non-empty list; an empty list would make the modulo below divide by zero.
		int[] bonus = SlotMachineInfoManager.Instance.GetBonusList(ticketCount);
		int index = 0;
		float nextTime = TimeHelper.time;
		// This loops forever and is only ended by StopAllCoroutines in PlayResult or PlayReady.
		while (true)
		{
			if (nextTime <= TimeHelper.time)
			{
				nextTime = TimeHelper.time + changeTime;
				// The loop wraps around the list. The first shown value is index 1, not 0.
				index = (index + 1) % bonus.Length;
				SetText(bonus[index]);
			}
			yield return 0;
		}
	}
}
