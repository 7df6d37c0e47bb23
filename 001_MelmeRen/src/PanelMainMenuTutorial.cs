/*
 * Shows the main menu tutorial hint only to a new user while CurrentPhaseCount is 1, and otherwise
 * hides it.
 */
using UnityEngine;

public class PanelMainMenuTutorial : MonoBehaviourObject
{
	public void Play()
	{
		if(!AccountManager.Instance.IsNewUser || PhaseManager.Instance.CurrentPhaseCount != 1)
		{
			Stop();
			return;
		}

		this.SetActive(true);
	}

	public void Stop()
	{
		this.SetActive(false);
	}
}
