/*
 * Abstract stage card. Play stores the stage and the selection callback before it calls the
 * subclass's OnPlay, so OnPlay can read them, and ChangeMode forwards to OnChangeMode.
 */
using UnityEngine;

public abstract class PanelStageSelectStageSlotBase : MonoBehaviourObject
{
	public delegate void OnSelectStage( StageInfo stageInfo );

#region Protected
	protected StageInfo m_stageInfo;
	/// <summary>
	/// Called with the stage when the subclass accepts a selection; it may be null.
	/// </summary>
	protected OnSelectStage m_onSelectStage;
#endregion

#region Protected
	protected abstract void OnPlay();
	protected abstract void OnChangeMode();
#endregion

#region Public
	public void Play( StageInfo stageInfo, OnSelectStage onSelectStage )
	{
		m_stageInfo = stageInfo;
		m_onSelectStage = onSelectStage;

		OnPlay();
	}

	public void ChangeMode()
	{
		OnChangeMode();
	}

	public StageInfo GetStageInfo()
	{
		return m_stageInfo;
	}
#endregion
}
