/*
 * A credits screen where each press plays a particle burst and a sound at the touch point,
 * converted to world space through the UI camera.
 */
using UnityEngine;

// 게임 크레딧 패널입니다.
public class PanelCredits : UIPopupPanel
{
	public ParticleSystem touchParticle;
	public AudioClip touchAudioClip;

	public Camera uiCamera;

	protected override void OnIn (bool isFirstCall)
	{
		if( isFirstCall )
		{
			touchParticle.playOnAwake = false;
		}

		// Clears leftover particles on each entry.
		touchParticle.Clear();
	}

	protected override void OnUpdate ()
	{
		if( InputHelper.IsPressed )
		{
			Vector3 worldPos = uiCamera.ScreenToWorldPoint( InputHelper.TouchPos );
			touchParticle.transform.position = worldPos;
			touchParticle.Play();
			
			AudioManager.Instance.PlayAudioClip( touchAudioClip );
		}
	}
}
