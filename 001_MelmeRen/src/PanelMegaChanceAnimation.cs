/*
 * Sound handlers for the mega chance animation: the start plays the chance clip, and the end stops
 * it and plays the ending clip.
 */
using UnityEngine;

public class PanelMegaChanceAnimation : MonoBehaviourObject
{
	public AudioClip audioChanceAction;
	public AudioClip audioEndAction;

	void ChanceAnimationStart()
	{
		AudioManager.Instance.PlayAudioClip(audioChanceAction, true, true);
	}

	void ChanceAnimationEnd()
	{
		AudioManager.Instance.StopAudioClip(audioChanceAction);
		AudioManager.Instance.PlayAudioClip(audioEndAction, false, true);
	}
}
