/*
 * Base for the in-game top bar. The public PlayGame, PlayRound, RollBall and StopGame do the
 * shared item-button and change-ball work and then call the subclass hooks. A subclass must fill
 * m_canUseItem in OnPlayGame, because PlayRound later reads it to show or hide each item button on
 * the local player's turn.
 */
using UnityEngine;

public abstract class PanelGameTopBase : UIPopupPanel
{
	protected enum GameItemType
	{
		SizeUp = 0,
		Nogutter,
		Rewind,
		MaxNum
	}
	
	public	GameObject		itemButtonGroup;
	public	GameObject		btnChangeBall;
	public	PanelGameTopItemBtn[]		panelGameTopItemBtn;
	public	PanelPopupChangeBall		panelPopupChangeBall;

	public	PanelGameTopBonus	panelGameTopBonus;

	/// <summary>
	/// Indexed by GameItemType, so entry i must describe panelGameTopItemBtn[i].
	/// </summary>
	protected bool[] m_canUseItem = new bool[(int)GameItemType.MaxNum];
	
	// Awake
	private void Awake()
	{
		UIEventListener.Get(btnChangeBall).onClick = OnClickFunction;
		
		OnAwake();
	}
	
	public void PlayGame()
	{
		OnPlayGame();

		if (panelGameTopBonus != null) {
			panelGameTopBonus.StopNow();
		}
	}
	
	public void StopGame()
	{
		foreach(PanelGameTopItemBtn panelGameTopItem in panelGameTopItemBtn) {
			panelGameTopItem.Stop();
		}
		
		OnStopGame();
	}

	public void PlayRound()
	{
		btnChangeBall.SetActive(true);
		itemButtonGroup.SetActive(BowlingPlayerManager.Instance.CurrentPlayer.IsMine);
		
		if (BowlingPlayerManager.Instance.CurrentPlayer.IsMine) {
			// Stops at the shorter of the button array and the three item types; with two buttons,
			// only size-up and no-gutter are checked.
			for (int i = 0; i < panelGameTopItemBtn.Length && i < (int)GameItemType.MaxNum; ++i) {
				if (m_canUseItem[i]) {
					panelGameTopItemBtn[i].SetActive(true);
					panelGameTopItemBtn[i].Play();
				} else {
					panelGameTopItemBtn[i].SetActive(false);
				}
			}
		}
		
		OnPlayRound();
	}
	
	public void RollBall()
	{
		foreach(PanelGameTopItemBtn panelGameTopItem in panelGameTopItemBtn) {
			panelGameTopItem.RollBall();
		}
		
		// The change-ball button stays up during a rival's roll and is hidden only when the local
		// player rolls.
		if (BowlingPlayerManager.Instance.CurrentPlayer.IsMine) {
			btnChangeBall.SetActive(false);
		}
		
		OnRollBall();
	}

	public void ProcessedBall()
	{
		itemButtonGroup.SetActive(false);
	}

	// PlayItem
	public void PlayItem(int itemId)
	{
		foreach(PanelGameTopItemBtn panelGameTopItem in panelGameTopItemBtn) {
			// The int id is cast to the item enum and every button is told about it; each button
			// ignores items that are not its own.
			panelGameTopItem.PlayItem((CommonDefine.InGameItem)itemId);
		}
	}
	
	// PlayQuestionBoxItem
	public void PlayQuestionBoxItem(QuestionBoxInfo info)
	{
		if (panelGameTopBonus != null) {
			panelGameTopBonus.Play(info);
		}
	}

	public void StopQuestionBoxItem()
	{
		if (panelGameTopBonus != null) {
			panelGameTopBonus.Stop();
		}
	}
	
	// OnClickFunction
	private void OnClickFunction(GameObject go)
	{
		if (go == btnChangeBall) {
			UIPopupPanelManager.PlayPopup(panelPopupChangeBall);
		}
	}

	// abstract
	protected abstract void OnPlayGame();
	protected abstract void OnStopGame();
	protected virtual void OnAwake() { }
	protected virtual void OnPlayRound() { }
	protected virtual void OnRollBall() { }
}
