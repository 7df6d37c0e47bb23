/*
 * Runs the roulette screen as a phase with a spin loop. PlayReady shows the ready panel when no
 * spins remain. Otherwise it re-readies the panel and calls OnPlaySpin straight away. Each spin
 * checks cash against the roulette cost, plays the spin animation and then the result animation,
 * and returns to PlayReady. RouletteStartAck hands a successful reward to the panel and adds ball
 * rewards to equipment; a failed acknowledgement goes back to PlayReady.
 */
using UnityEngine;
using MelmeRen;


public class PhaseMinigameRullet : PhaseBase
{
	public enum State
	{
		None = -1,
		Ready,
		Spin,
		Result,
	}

	// UI
	public PanelRoulette panelRoulette;
	public PanelBtnBack panelBtnBack;
	public PanelMyInfo panelMyInfo;
	public GameObject btnClose;

	/// <summary>
	/// OnPlaySpin stores spinCount - 1, so a request for 3 spins runs with 2, 1 and then 0
	/// remaining.
	/// </summary>
	int m_remainSpinCount;

	protected override void OnInit()
	{
		UIEventListener.Get(btnClose).onClick = OnClickFunction;
	}

	protected override void OnEnter()
	{
		AchievementUI.Instance.CanShowBanner(true);
		AchievementUI.Instance.CanShowPopup(true);
		
		UIPopupPanelManager.Play(panelRoulette, panelMyInfo, panelBtnBack);
		panelBtnBack.AddBackBtnClickDelegate(BackBtnClick);

		m_remainSpinCount = 0;

		PlayReady();

		BKNetwork.Instance.RouletteStartAck = RouletteStartAck;
	}

	protected override void OnLeave()
	{
		panelBtnBack.DeleteBackBtnClickDelegate(BackBtnClick);
		panelRoulette.Out();
		panelBtnBack.Out();
		panelMyInfo.Out();
	}

	void PlayReady()
	{
		if (m_remainSpinCount == 0)
		{
			AchievementUI.Instance.CanShowBanner(true);
			AchievementUI.Instance.CanShowPopup(true);

			panelMyInfo.StartUpdateMoney();
			panelRoulette.PlayReady(OnPlaySpin);
		}
		else
		{
			// Cash is refreshed once here, while the periodic money updates stay stopped until the
			// chain ends.
			panelMyInfo.UpdateCashNow();
			panelRoulette.PlayReady(OnPlaySpin);
			// Continues the chain with no input, passing the remaining count back in as the new
			// spin count.
			OnPlaySpin(m_remainSpinCount);
		}
	}

	void BackBtnClick()
	{
		PhaseMainmenu.SetState(PhaseMainmenu.State.Menu);
		PhaseManager.Instance.ChangePhase(CommonDefine.Phase.Mainmenu);
	}

	void OnClickFunction(GameObject go)
	{
		if(go == btnClose)
		{
			BackBtnClick();
		}
	}

	void OnPlaySpin(int spinCount)
	{
		// Short of cash, the chain is cleared and the cash shop opened, leaving the panel in its
		// ready state.
		if (AccountManager.Instance.Cash < RouletteInfoManager.Instance.NeedCash)
		{
			m_remainSpinCount = 0;
			ShopUI.Instance.OpenCashShop();
		}
		else
		{
			m_remainSpinCount = spinCount - 1;
			AchievementUI.Instance.CanShowBanner(false);
			AchievementUI.Instance.CanShowPopup(false);

			panelMyInfo.StopUpdateMoney();
			panelRoulette.PlaySpin(OnResult);

			AnalyticsManager.Instance.PlayRoulette();
		}
	}

	void OnResult()
	{
		panelRoulette.PlayResult(OnResultEnd);
	}

	void OnResultEnd()
	{
		PlayReady();
	}

	void RouletteStartAck(RouletteResultType resultType, CReward rewardInfo)
	{
		if (resultType == RouletteResultType.Successed)
		{
			panelRoulette.RouletteAck(resultType, rewardInfo);

			// Only ball rewards are also added to equipment here; other reward types reach only
			// the panel.
			if (rewardInfo.Type == RewardType.Ball)
			{
				EquipmentManager.Instance.AddBall(rewardInfo.Key);
			}
		}
		else
		{
			PlayReady();
		}
	}
}
