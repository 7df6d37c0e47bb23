/*
 * Mini game menu with slot machine and roulette buttons, each with a badge of remaining plays.
 * OnIn draws both badges, OnUpdate redraws a badge only when its count differs from the one stored
 * in m_counts, and clicks switch to the matching mini game phase.
 */
using UnityEngine;
using static CommonDefine;

public class PanelMiniGamesMenu : UIPopupPanel
{
	public GameObject btnSlotmachine;
	public GameObject btnRoulette;

	public GameObject[] goBadges;
	public UILabel[] labelBadges;

	int[] m_counts;

	void Awake()
	{
		// One cached count per mode, indexed by the mode's enum value, so both modes must map to 0
		// or 1; goBadges and labelBadges use the same index.
		m_counts = new int[2];

		UIEventListener.Get(btnSlotmachine).onClick = OnClickFunction;
		UIEventListener.Get(btnRoulette).onClick = OnClickFunction;
	}

	protected override void OnIn(bool isFirstCall)
	{
		PlayBadge(CommonDefine.MiniGameMode.SlotMachine, AccountManager.Instance.MinigamePlayPossibleCount);
		PlayBadge(CommonDefine.MiniGameMode.Roulette, AccountManager.Instance.MinigameRoulettePossibleCount);
	}

	protected override void OnUpdate()
	{
		UpdateBadge(CommonDefine.MiniGameMode.SlotMachine, AccountManager.Instance.MinigamePlayPossibleCount);
		UpdateBadge(CommonDefine.MiniGameMode.Roulette, AccountManager.Instance.MinigameRoulettePossibleCount);
	}

	void UpdateBadge(CommonDefine.MiniGameMode mode, int count)
	{
		int modeInt = (int)mode;
		if(m_counts[modeInt] == count)
		{
			return;
		}

		PlayBadge(mode, count);
	}

	void PlayBadge(CommonDefine.MiniGameMode mode, int count)
	{
		int modeInt = (int)mode;
		m_counts[modeInt] = count;

		goBadges[modeInt].SetActive(count > 0);
		labelBadges[modeInt].text = count.ToString();
	}

	void OnClickFunction(GameObject go)
	{
		if(go == btnSlotmachine)
		{
			PhaseManager.Instance.ChangePhase(Phase.Minigame);
		}
		else if(go == btnRoulette)
		{
			PhaseManager.Instance.ChangePhase(Phase.MinigameRullet);
		}
	}
}
