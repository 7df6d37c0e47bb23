using UnityEngine;

/// <summary>
/// Activate shows the object and Deactivate hides it. IsActivate reports activeSelf.
/// </summary>
public class ButtonActivate : MonoBehaviourObject 
{
	public void Activate()
	{
		SetActive(true);
	}
	
	public void Deactivate()
	{
		SetActive(false);
	}

	public bool IsActivate
	{
		get
		{
			return _gameObject.activeSelf;
		}
	}
}
