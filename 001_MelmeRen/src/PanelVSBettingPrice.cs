/*
 * Shows the current game's final win chips, counting up from 0 between 1.62 and 2.42 seconds in.
 */
using UnityEngine;

public class PanelVSBettingPrice : MonoBehaviourObject 
{
	private const float chipAnimStartTime = 1.62f;
	private const float chipAnimEndTime = 2.42f;

#region Inspector
	public UILabel labelWinChip;
#endregion

#region Behaviour
	/// <summary>
	/// Stops the count-up when the panel is hidden so it does not carry over into the next Play.
	/// </summary>
	void OnDisable()
	{
		StopAllCoroutines();
	}
#endregion

#region Public
	public void Play()
	{
		SetActive( true );

		// Checked after SetActive so the coroutine starts only when the object reports itself
		// active.
		if( _activeSelf )
		{
			StartCoroutine( UIUtility.ChipLabelAnim( labelWinChip, chipAnimStartTime, chipAnimEndTime, 0L, BowlingGameSystem.Instance.CurrentGameFinalWinChip, true ) );
		}
	}
	
	public void Stop()
	{
		SetActive( false );
	}
#endregion
}
