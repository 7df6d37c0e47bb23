/*
 * Runs the slot-machine screen as a phase. Entering shows the panels, resets the chain counter,
 * shows the ready panel and hooks the server's play acknowledgement. A start from the panel sets
 * how many spins to run, capped by the tickets held, and StartSlot sends one play request per
 * spin. PlayReady runs again after each result animation, and also after a failed acknowledgement.
 * It either starts the next spin or, once m_remainAutoSlotCount reaches zero, shows the ready
 * panel again. That counter is the only state the loop shares.
 */
using UnityEngine;
using MelmeRen;


public class PhaseMinigame : PhaseBase
{
	public enum State
	{
		None = -1,
		Ready,
		Slot,
		XSlot,
		XSlotResult,
		Result,
	}

	// UI
	public PanelSlotMachine panelSlotMachine;
	public PanelBtnBack panelBtnBack;
	public PanelMyInfo panelMyInfo;
	public GameObject btnClose;
	public PanelPopupTotalWinning panelSlotMachineTotalWinning;
	public AudioClip[] needTicketAudioClips;

	/// <summary>
	/// Counts the spins still to run after the one in flight, because StartSlot decrements it
	/// before each request. For example, a start with 3 sets it to 3. The first spin drops it to 2,
	/// and the next two results drop it to 1 and then 0. The PlayReady after the third result then
	/// sees zero and shows the ready panel.
	/// </summary>
	int m_remainAutoSlotCount;

	protected override void OnInit()
	{
		UIEventListener.Get(btnClose).onClick = OnClickFunction;
	}
	
	protected override void OnEnter()
	{
		AccountManager.Instance.OpenSlotMachine();

        AchievementUI.Instance.CanShowBanner(true);
        AchievementUI.Instance.CanShowPopup(true);

		UIPopupPanelManager.Play(panelSlotMachine, panelMyInfo, panelBtnBack);
		panelBtnBack.AddBackBtnClickDelegate(BackBtnClick);
		
		// Reset before PlayReady, so entering always shows the ready panel rather than resuming an
		// earlier chain.
		m_remainAutoSlotCount = 0;

		PlayReady();

		// Assigned with '=', so this replaces any acknowledgement handler registered earlier on
		// the shared network instance.
		BKNetwork.Instance.PlaySlotMachineAck = PlaySlotMachineAck;
	}

	protected override void OnLeave()
	{
		panelBtnBack.DeleteBackBtnClickDelegate(BackBtnClick);
		panelSlotMachine.Out();
		panelBtnBack.Out();
		panelMyInfo.Out();
	}
	
	void PlayReady()
	{
		// Zero means no chain is running: achievements may show again and the money display
		// resumes periodic updates. Otherwise the next spin starts at once, without waiting for
		// input.
		if (m_remainAutoSlotCount == 0)
		{
            AchievementUI.Instance.CanShowBanner(true);
            AchievementUI.Instance.CanShowPopup(true);

			panelMyInfo.StartUpdateMoney();
			panelSlotMachine.PlayReady(OnHandleStartSlot);
		}
		else
		{
			StartSlot();
		}
	}
	
	void StartSlot()
	{
		// Decremented before the request, so a spin that fails still counts against the chain.
		m_remainAutoSlotCount--;
        AchievementUI.Instance.CanShowBanner(false);
        AchievementUI.Instance.CanShowPopup(false);

		// The chip display is refreshed once and then frozen while a spin is pending. PlayReady
		// restarts the updates only when the chain ends.
		panelMyInfo.UpdateChipNow();
		panelMyInfo.StopUpdateMoney();

		CommonDefine.SlotMachineTicketType ticketType;

		// Re-evaluated on every spin of a chain: a free play takes priority over the ticket option
		// chosen on the panel.
		if (AccountManager.Instance.CanPlayFreeSlotMachine)
		{
			ticketType = CommonDefine.SlotMachineTicketType.Free;
		}
		else
		{
			ticketType = panelSlotMachine.SpinOptionTicketType;
		}

		// The panel animation starts before the request. PlaySlotMachineAck later supplies the
		// icon and prize for it to land on.
		panelSlotMachine.PlaySlot();
		
		BKNetwork.Instance.PlaySlotMachineReq(ticketType);
	}
	
	void OnHandleStartSlot(int playCount)
	{
		CommonDefine.SlotMachineTicketType ticketType;
		
		if (AccountManager.Instance.CanPlayFreeSlotMachine)
		{
			ticketType = CommonDefine.SlotMachineTicketType.Free;
		}
		else
		{
			ticketType = panelSlotMachine.SpinOptionTicketType;
		}

		// Uses the same ticket-type rule as StartSlot, so the cap matches what the first spin
		// spends.
		int needTicketCount = SlotMachineInfoManager.Instance.GetTicketCount(ticketType);
		
		// Integer division truncates the count. With 7 tickets at 2 per spin, a request for 5
		// becomes min(3, 5) = 3. With 1 ticket it becomes 0 and opens the shop. A cost of 0 leaves
		// the request uncapped.
		if (needTicketCount > 0)
		{
			playCount = Mathf.Min(AccountManager.Instance.Ticket / needTicketCount, playCount);
		}

		if (playCount > 0)
		{
			m_remainAutoSlotCount = playCount;
			StartSlot();
		}
		else
		{
			ShopUI.Instance.OpenTicketShop();
			// Every clip in needTicketAudioClips is started in array order in the same frame.
			foreach (AudioClip audioClip in needTicketAudioClips)
			{
				AudioManager.Instance.PlayAudioClip(audioClip);
			}
		}
	}
	
	void BackBtnClick()
	{
		PhaseMainmenu.SetState(PhaseMainmenu.State.Menu);
		PhaseManager.Instance.ChangePhase(CommonDefine.Phase.Mainmenu);
	}
	
	void OnResultEnd()
	{
		//슬롯머신 실행 횟수 증가
		AccountManager.Instance.PlaySlotMachine();
		PlayReady();
	}
	
	void PlaySlotMachineAck(bool isSuccess, int errorCode, CommonDefine.SlotMachineTicketType ticketType, int iconId, int basePrize, int bonus)
	{
		// Failure plays no result; PlayReady moves on with whatever the chain has left.
		if (!isSuccess)
		{
			PlayReady();
			return;
		}
		
		int ticketCount = SlotMachineInfoManager.Instance.GetTicketCount(ticketType);
		// OnResultEnd is the callback that drives the chain once the fixed result finishes
		// animating.
		panelSlotMachine.PlayFixed(iconId, ticketCount, bonus, basePrize, OnResultEnd);
		
		// Stored for later reads. The total winning is basePrize times bonus, so a prize of 100
		// with bonus 3 records 300, computed in int.
		CommonDefine.SlotMachineResultType resultType = SlotMachineInfoManager.Instance.GetResultType(ticketCount, bonus);
		
		SlotMachineInfoManager.Instance.SetLastSlotMachineResultType(resultType);
		SlotMachineInfoManager.Instance.SetLastTotalWinning(basePrize * bonus);
		
		AnalyticsManager.Instance.PlaySlotMachine(ticketType);

		switch(resultType)
		{
		// Only BigWin and MegaWin report an achievement; other result types do nothing here.
		case CommonDefine.SlotMachineResultType.BigWin:			AchievementManager.Instance.SM_BigWin();		break;
		case CommonDefine.SlotMachineResultType.MegaWin:		AchievementManager.Instance.SM_MegaWin();		break;
		}		
	}
	
	void OnClickFunction(GameObject go)
	{
		// Goes to the main-menu state in the same way as BackBtnClick.
		if(go == btnClose)
		{
			PhaseMainmenu.SetState(PhaseMainmenu.State.Menu);
			PhaseManager.Instance.ChangePhase(CommonDefine.Phase.Mainmenu);
		}
	}
}
