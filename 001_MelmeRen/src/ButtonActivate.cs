using UnityEngine;

/// <summary>
/// Activate hides the object and Deactivate shows it. IsActivate reports activeSelf.
/// </summary>
public class ButtonActivate : MonoBehaviourObject 
{
	public void Activate()
	{
		SetActive(false);
	}
	
	public void Deactivate()
	{
		SetActive(true);
	}

	public bool IsActivate
	{
		get
		{
			return _gameObject.activeSelf;
		}
	}
}
