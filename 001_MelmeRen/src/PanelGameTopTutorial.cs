/*
 * Shows a per-frame tutorial hint only on the player's first game on the beginner stage and
 * otherwise hides itself.
 */
using UnityEngine;

public class PanelGameTopTutorial : MonoBehaviourObject
{
	public GameObject[] frameTutorialObject;

	public void Play(int frame)
	{
		if(AccountStatisticsManager.Instance.TotalPlayCount != 0 || StageManager.Instance.CurrentStageId != ShardConfigInfo.Instance.BeginnerStageID)
		{
			Stop();
			return;
		}

		if(frame < 0
			|| frameTutorialObject.Length < frame)
		{
			Stop();
			return;
		}

		this.SetActive(true);

		for(int i = frameTutorialObject.Length, j = 0; j < i; ++j)
		{
			if(frameTutorialObject[j] != null)
			{
				// Frames count from 1: frame 3 shows index 2, and frame 0 leaves every hint
				// hidden.
				frameTutorialObject[j].SetActive(j == frame - 1);
			}
		}
	}

	public void Stop()
	{
		this.SetActive(false);
	}
}
