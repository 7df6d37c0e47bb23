/*
 * Play forwards to the overridable OnPlay hook, which does nothing here.
 */
using UnityEngine;

public class HurdleBase : MonoBehaviourObject {
	public CommonDefine.HurdleType hurdleType = CommonDefine.HurdleType.Invalid;

	public void Play()
	{
		OnPlay();
	}

	protected virtual void OnPlay()
	{
		
	}
}
