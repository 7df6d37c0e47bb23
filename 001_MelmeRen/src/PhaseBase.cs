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
		SetActive(false);
	}

	protected virtual void OnInit() {}
	protected virtual void OnEnter() {}
	protected virtual void OnLeave() {}
}
