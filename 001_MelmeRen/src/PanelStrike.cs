/*
 * Shows the strike text for a combo count, plays the matching strike and bravo clips, and opens
 * the popup.
 */
using UnityEngine;

public class PanelStrike : UIPopupPanel 
{
	public GameObject[] strikeTexts;
	public AudioClip[] strikeAudioClips;
	public AudioClip[] bravoAudioClips;

	public void Play( int strikeComboCount )
	{
		// A combo beyond the array uses the last text: 5 with three texts gives 2. A combo of 0
		// gives -1, which hides every text and plays no audio.
		int idx = Mathf.Min( strikeTexts.Length - 1, strikeComboCount - 1 );

		for( int i = 0, nCount = strikeTexts.Length; i < nCount; ++i )
		{
			strikeTexts[ i ].SetActive( i == idx );
		}

		if( strikeAudioClips != null && idx >= 0 && idx < strikeAudioClips.Length )
		{
			AudioManager.Instance.PlayAudioClip( strikeAudioClips[ idx ] );
		}

		if( bravoAudioClips != null && idx >= 0 && idx < bravoAudioClips.Length )
		{
			AudioManager.Instance.PlayAudioClip( bravoAudioClips[ idx ] );
		}

		In();
	}
}
