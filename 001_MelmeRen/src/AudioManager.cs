using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays the game's sound effects on a pool of AudioSources (one per clip playing at once). Made on
/// first use and kept across scenes. Nothing plays while muted (the sound option off).
/// </summary>
public class AudioManager : MonoBehaviour
{
	private List<AudioSource>	m_listAudioSource	= new List<AudioSource>();
	private List<AudioSource>	m_listMutedSource	= new List<AudioSource>();
	private bool				m_isMute			= false;

	private static AudioManager s_instance = null;
	public static AudioManager Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = FindObjectOfType(typeof(AudioManager)) as AudioManager;
				if (s_instance == null)
				{
					GameObject go = new GameObject("AudioManager");
					DontDestroyOnLoad(go);
					s_instance = go.AddComponent<AudioManager>();
				}
			}

			return s_instance;
		}
	}

	public void PlayAudioClip(AudioClip clip)
	{
		PlayAudioClip(clip, false, false, 1.0f);
	}

	public void PlayAudioClip(AudioClip clip, float volume)
	{
		PlayAudioClip(clip, false, false, volume);
	}

	/// <summary>
	/// isSingle stops the clip where it already plays, so it is heard once.
	/// </summary>
	public void PlayAudioClip(AudioClip clip, bool isLoop, bool isSingle)
	{
		PlayAudioClip(clip, isLoop, isSingle, 1.0f);
	}

	private void PlayAudioClip(AudioClip clip, bool isLoop, bool isSingle, float volume)
	{
		if (clip == null || m_isMute)
		{
			return;
		}

		if (isSingle)
		{
			StopAudioClip(clip);
		}

		AudioSource source = m_listAudioSource.Find(s => !s.isPlaying);
		if (source == null)
		{
			source = gameObject.AddComponent<AudioSource>();
			m_listAudioSource.Add(source);
		}

		source.clip		= clip;
		source.loop		= isLoop;
		source.volume	= volume;
		source.Play();
	}

	public void StopAudioClip(AudioClip clip)
	{
		foreach (AudioSource source in m_listAudioSource)
		{
			if (source.clip == clip)
			{
				source.Stop();
			}
		}
	}

	/// <summary>
	/// Muting stops what plays now (the looping clips, e.g. the music); unmuting plays those again.
	/// </summary>
	public void Mute(bool isMute)
	{
		m_isMute = isMute;

		if (isMute)
		{
			m_listMutedSource = m_listAudioSource.FindAll(s => s.isPlaying);
			m_listMutedSource.ForEach(s => s.Stop());
		}
		else
		{
			m_listMutedSource.ForEach(s => s.Play());
			m_listMutedSource.Clear();
		}
	}

	public bool IsPlaying(AudioClip clip)
	{
		AudioSource source;
		return FindAudioSource(clip, out source);
	}

	/// <summary>
	/// The source playing the clip now, or null.
	/// </summary>
	public bool FindAudioSource(AudioClip clip, out AudioSource source)
	{
		source = m_listAudioSource.Find(s => s.clip == clip && s.isPlaying);
		return source != null;
	}
}
