/*
 * Popup that shows the current game bonus rate, plays the mega chance animation, and once it
 * finishes reports readiness and closes itself.
 */
using UnityEngine;

public class PanelMegaChance : UIPopupPanel
{
	public Animation animMegaChance;
	public UILabel labelBonusRate;

	bool m_isPlaying;

	protected override void OnIn(bool isFirstCall)
	{
		m_isPlaying = false;
		
		// A rate of 3 shows as 3x.
		labelBonusRate.text = string.Format("{0}x", BowlingGameSystem.Instance.CurrentGameBonusRate);

		animMegaChance.Play("MegaChanceChip");
		m_isPlaying = true;
	}

	protected override void OnUpdate()
	{
		if (!m_isPlaying)
			return;

		// 메가찬스 애니 완료시 호출해준다. 
		if (!animMegaChance.isPlaying)
		{
			m_isPlaying = false;

			// 개임 준비 완료를 서버에 송신한다.
			BKNetwork.Instance.GameReadyActionComplete();

			Out();
		}
	}
}
