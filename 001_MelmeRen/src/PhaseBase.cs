using UnityEngine;

/// <summary>
/// One phase of the game. PhaseManager activates its object and calls OnInit once before the
/// first OnEnter, then OnEnter / OnLeave on each change.
/// </summary>
public class PhaseBase : MonoBehaviourObject
{
	private bool	m_isInitialized	= false;
	private int		m_phaseCount	= 0;

	/// <summary>
	/// How many times this phase has been entered, the current time included.
	/// </summary>
	public int PhaseCount
	{
		get { return m_phaseCount; }
	}

	public void EnterPhase()
	{
		SetActive(true);

		if (!m_isInitialized)
		{
			m_isInitialized = true;
			OnInit();
		}

		++m_phaseCount;
		OnEnter();
	}

	public void LeavePhase()
	{
		OnLeave();
		// Panels the phase still shows go out with it, so their popup levels close.
		foreach (UIPopupPanel panel in GetComponentsInChildren<UIPopupPanel>())
		{
			if (panel.popupLevel >= 0)
			{
				panel.OutNow();
			}
		}
		SetActive(false);
	}

	protected virtual void OnInit() {}
	protected virtual void OnEnter() {}
	protected virtual void OnLeave() {}
}
