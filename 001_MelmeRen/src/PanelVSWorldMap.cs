/*
 * Shows and hides a world-map panel with its audio clip. Each play restores the panel's first
 * recorded local position. When outAnimation is set, Stop plays it instead of deactivating the
 * panel.
 */
using UnityEngine;

public class PanelVSWorldMap : MonoBehaviourObject
{
	public string outAnimation;
	public AudioClip audioClip;
	
	private bool m_isAwake;
	private Vector3 m_awakePosition;
	
	private void Awake()
	{
		if (m_isAwake)
			return;
		
		m_awakePosition = _localPosition;
		m_isAwake = true;
	}
	
	private void OnDisable()
	{
		AudioManager.Instance.StopAudioClip(audioClip);
	}
	
	public void Play()
	{
		SetActive(true);
		// Called directly so the position is captured even before Unity runs Awake; m_isAwake
		// keeps that first capture.
		Awake();
		
		_localPosition = m_awakePosition;
		AudioManager.Instance.PlayAudioClip(audioClip, true, true);
	}
	
	public void Stop()
	{
		AudioManager.Instance.StopAudioClip(audioClip);
		
		if (!string.IsNullOrEmpty(outAnimation) && _animation != null)
			_animation.Play(outAnimation);
		else
			SetActive(false);
	}
}
