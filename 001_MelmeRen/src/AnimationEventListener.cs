/*
 * Relays a DoEvent animation event to a named method on another script.
 */
using UnityEngine;

public class AnimationEventListener : MonoBehaviour 
{
	public MonoBehaviour script;
	public string invokeFunction;
	
	private void DoEvent()
	{
		if(script != null)
		{
			script.Invoke (invokeFunction, 0f);
		}
	}
}
