/*
 * Turn banner. Play shows your-turn, last-turn or rival-turn objects, writes the frame number to
 * every frame label and opens the popup. On your own turn after frame 1 it schedules the turn
 * sound, which OnUpdate plays after a delay.
 */
using UnityEngine;

public class PanelTurn : UIPopupPanel
{
#region Inspector
	public GameObject myTurnObject;
	public GameObject rivalTurnObject;
	public GameObject lastTurnObject;
	public UILabel[] labelFrame;
	public UILabel labelRivalName;
	public AudioClip myTurnAudioClip;
	public float myTurnAudioDelay = 0.0f;
#endregion

#region Private
	/// <summary>
	/// 0 means no sound is pending.
	/// </summary>
	private float m_turnAudioPlayTime = 0.0f;
#endregion

#region Behaviour
	protected override void OnUpdate()
	{
		// Plays on the first update at or after the scheduled time, then clears the schedule so it
		// plays only once.
		if( m_turnAudioPlayTime > 0.0f && m_turnAudioPlayTime <= TimeHelper.time )
		{
			AudioManager.Instance.PlayAudioClip( myTurnAudioClip );
			m_turnAudioPlayTime = 0.0f;
		}
	}
#endregion

#region Public
	public void Play( int frame, bool isMine, bool isLastTurn, string name, string uid )
	{
		myTurnObject.SetActive( isMine && !isLastTurn );
		lastTurnObject.SetActive( isMine && isLastTurn );

		rivalTurnObject.SetActive( !isMine);
		if( !isMine )
		{
			// A rival turn cancels any turn sound still pending.
			m_turnAudioPlayTime = 0.0f;
			labelRivalName.text = UIUtility.SetLabelTextPossible( labelRivalName, name, uid );
		}
		else if( frame > 1 )
		{
			m_turnAudioPlayTime = TimeHelper.time + myTurnAudioDelay;
		}

		foreach (var label in labelFrame)
		{
			label.text = frame.ToString();
		}

		In();
	}
#endregion
}
