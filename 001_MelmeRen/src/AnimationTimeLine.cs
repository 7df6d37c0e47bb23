/*
 * Drives a legacy Animation from a clock the caller supplies. Callers register time windows with
 * AddAnimationEvent and then call UpdateTime with the current time. UpdateTime first checks
 * whether the active window has ended, which fires the end delegate and cross-fades back to the
 * default clip. If no window is active, it picks a registered window that contains the time, fires
 * the start delegate and cross-fades to that window's clip. Pausing freezes the active clip's
 * speed and makes UpdateTime ignore time until it is resumed.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimationTimeLine : MonoBehaviour
{
	#region Member Variable
	public Animation animationObject = null;
	public string defaultAnimationName = null;
	
	public float blendTime = 0.2f;
	#endregion

	#region Private Member Variable
	/// <summary>
	/// One registered window: its clip plays from fStartTime up to, but not including, fEndTime.
	/// </summary>
	private class AnimationEvent
	{
		public string animaionName = null;
		public float fStartTime = 0.0f;
		public float fEndTime = 0.0f;
	}
	
	public delegate void AnimationDelegate(string animationName, float startTime, float endTime);
	
	public AnimationDelegate animationStartDelegate = null;
	public AnimationDelegate animationEndDelegate = null;
	
	private List<AnimationEvent> m_vAnimationEvents = new List<AnimationEvent>();
	private AnimationEvent m_currentAnimationEvent = null;
	
	private bool m_isPause = false;
	#endregion
	
	#region Public Method

	void Awake ()
	{
		if(animationObject == null)
		{
			animationObject = animation;
		}		
	}
	
	public void SetAnimationStartDelegate(AnimationDelegate _animationStartDelegate)
	{
		animationStartDelegate = _animationStartDelegate;
	}
	
	public void SetAnimationEndDelegate(AnimationDelegate _animationEndDelegate)
	{
		animationEndDelegate = _animationEndDelegate;
	}

	public void PauseAnimationTimeLine()
	{
		m_isPause = true;
		
		PauseAnimation();
	}
	
	public void ResumeAnimationTimeLine()
	{
		m_isPause = false;
		
		ResumeAnimation();
	}

	public void UpdateTime(float currentTime)
	{
		if(m_isPause)
			return;
		
		if(m_currentAnimationEvent != null)
		{
			UpdateCurrentAnimation(currentTime);
		}
		
		// This is a second check, not an else, so the call that ends one window can start the
		// next. With windows 0–2 and 2–4, time 2.0 ends the first and starts the second in the
		// same call.
		if(m_currentAnimationEvent == null)
		{
			UpdateAnimationEvent(currentTime);
		}
	}
	
	public void AddAnimationEvent(string animationName, float startTime, float endTime)
	{
        AnimationEvent animEvent = new AnimationEvent();
        animEvent.animaionName = animationName;
        animEvent.fStartTime = startTime;
        animEvent.fEndTime = endTime;

        m_vAnimationEvents.Add(animEvent);
    }
    #endregion
	
	#region Private Member Method
	private void UpdateCurrentAnimation(float currentTime)
	{
		if(m_currentAnimationEvent.fEndTime <= currentTime)
		{
			CallAnimationDelegate (animationEndDelegate, m_currentAnimationEvent);
			
			m_currentAnimationEvent = null;
			
			// After a window ends, the default clip is cross-faded in only when a name is set.
			if(!string.IsNullOrEmpty(defaultAnimationName))
			{
				PlayAnimation(defaultAnimationName);			
			}
		}	
	}
	
	private void UpdateAnimationEvent(float currentTime)
	{
        if (m_currentAnimationEvent != null)
            return;

        foreach (AnimationEvent evt in m_vAnimationEvents)
        {
            // The first window in insertion order that contains the time wins. A window that a
            // jump in time skips over entirely is never started.
            if (evt.fStartTime <= currentTime && currentTime < evt.fEndTime)
            {
				m_currentAnimationEvent = evt;

				// 애니메이션이 실행될 때 호출
				CallAnimationDelegate (animationStartDelegate, m_currentAnimationEvent);

                PlayAnimation(m_currentAnimationEvent.animaionName);
                break;
            }
        }
    }
    
    private void PlayAnimation(string animationName)
    {
		if(animationObject != null && !string.IsNullOrEmpty(animationName))
		{
			animationObject.CrossFade(animationName, blendTime);
		}
	}
    
    private void PauseAnimation()
    {
		if(m_currentAnimationEvent != null && animationObject != null)
		{
			// The state is looked up by the clip name, so it is null for a name the Animation does
			// not hold.
			AnimationState animState = animationObject[m_currentAnimationEvent.animaionName];
			
			if(animState != null)
			{
				// Speed 0 holds the clip on its current frame. Resume sets speed back to 1, not to
				// the speed it had before.
				animState.speed = 0.0f;
			}
		}
	}
    
    private void ResumeAnimation()
    {
		if(m_currentAnimationEvent != null && animationObject != null)
		{
			AnimationState animState = animationObject[m_currentAnimationEvent.animaionName];
			
			if(animState != null)
			{
				animState.speed = 1.0f;
			}
		}
	}
	
	private void CallAnimationDelegate(AnimationDelegate animDelegate, AnimationEvent evt)
	{
		if(animDelegate != null)
		{
			animDelegate(evt.animaionName, evt.fStartTime, evt.fEndTime);
		}
	}
	#endregion
}
