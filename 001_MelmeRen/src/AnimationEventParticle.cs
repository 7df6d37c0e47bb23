/*
 * Exposes five methods, one per group of particle systems, so animation events or other callers
 * can start every system in a group by name; each method returns without effect when its array is
 * null.
 */
using UnityEngine;

[AddComponentMenu("GALNEVEX/UTIL/Animation Event Particle")]
public class AnimationEventParticle : MonoBehaviour {
	public ParticleSystem[] particle1;
	public ParticleSystem[] particle2;
	public ParticleSystem[] particle3;
	public ParticleSystem[] particle4;
	public ParticleSystem[] particle5;
	
	/// <summary>
	/// An empty array plays nothing; the other four methods work the same on their own arrays.
	/// </summary>
	public void Play1()
	{
		if(particle1 == null)
			return;
		
		foreach(ParticleSystem p in particle1)
		{
			p.Play();
		}
	}
	
	public void Play2()
	{
		if(particle2 == null)
			return;
		
		foreach(ParticleSystem p in particle2)
		{
			p.Play();
		}
	}
	
	public void Play3()
	{
		if(particle3 == null)
			return;
		
		foreach(ParticleSystem p in particle3)
		{
			p.Play();
		}
	}
	
	public void Play4()
	{
		if(particle4 == null)
			return;
		
		foreach(ParticleSystem p in particle4)
		{
			p.Play();
		}
	}
	
	public void Play5()
	{
		if(particle5 == null)
			return;
		
		foreach(ParticleSystem p in particle5)
		{
			p.Play();
		}
	}
}
