/*
 * Plays a list of clips in order on an Animation: the first starts at once and each later one is
 * queued behind it.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("GALNEVEX/UTIL/Animation Queue")]
public class AnimationQueue : MonoBehaviour {
	
	public Animation animationObject;
	public string[] animations;
	public bool PlayAutomatically = true;

	void Awake ()
	{
		if(animationObject == null)
		{
			// Uses this GameObject's Animation when none is assigned.
			animationObject = animation;
		}
	}
	
	private void OnEnable()
	{
		// Playback restarts from the first clip on every enable.
		if(PlayAutomatically)
		{
			Play();
		}
	}
	
	public void Play()
	{
		if(animationObject != null && animations.Length > 0)
		{
			animationObject.Play(animations[0]);

			for(int i = 1 ; i < animations.Length ; ++i)
			{
				animationObject.PlayQueued(animations[i]);
			}
		}
	}
}
