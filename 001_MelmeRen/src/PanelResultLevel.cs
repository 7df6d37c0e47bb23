/*
 * Animates the experience gauge on the match result screen and shows which level-up rewards the
 * next level grants. Play reads the experience and level changes from the last match, shows the
 * level as it was before any level-up, and starts the GaugeAnim coroutine. GaugeAnim fills the
 * gauge from GetCurrentGauge each frame. The gauge stays still for gaugeStartTime and then fills
 * over gaugeAnimTime. Both times are measured from the m_playTime stamp that Play sets. OnDisable
 * stops the coroutine and the looping sound if the panel closes mid-animation.
 */
using UnityEngine;
using System.Collections;

public class PanelResultLevel : MonoBehaviour {
	public const float gaugeStartTime = 3f;
	public const float gaugeAnimTime = 0.65f;
	
	public UILabel labelAddExp;
	
	public UISprite spriteExpGauge;
	public UILabel labelLevel;
	public UILabel labelNextLevel;
	
	public GameObject chipReward;
	public GameObject cashReward;
	public GameObject ticketReward;
	
	public AudioClip gaugeUpAudioClip;
	public AudioClip[] gaugeUpEndAudioClips;
	public AudioClip gaugeUpAudioLoop;
	
	private float m_playTime;
	private int m_level;
	
	public void Play() {
		gameObject.SetActive(true);
		
		labelAddExp.text = Localization.instance.Get("Result_AddExp", ChangedAccountManager.Instance.ChangeExp);
		
		// Subtracting the levels gained gives the level the match started at, so the labels read,
		// for example, 4 and 5 after a jump from 4 to 6.
		m_level = AccountManager.Instance.Level - ChangedAccountManager.Instance.ChangeLevel;
		labelLevel.text = m_level.ToString();
		labelNextLevel.text = (m_level + 1).ToString();
		
		m_playTime = TimeHelper.time;
		
		// level up reward
		int chip = 0;
		int cash = 0;
		int ticket = 0;
		// Rewards are looked up for the level after the starting one, and each reward icon is
		// shown only when its amount is positive.
		AccountInfoManager.Instance.GetLevelUpReward(m_level + 1, out chip, out cash, out ticket);

		if (chipReward != null) {
			chipReward.SetActive (chip > 0);
		}
		
		if (cashReward != null) {
			cashReward.SetActive (cash > 0);
		}
		
		if (ticketReward != null) {
			ticketReward.SetActive (ticket > 0);
		}
		
		// gauge //
		StartCoroutine (GaugeAnim ());
	}
	
	void OnDisable() {
		// Without stopping the loop clip here, a panel closed before the animation ends would
		// leave the loop sound playing, because only GaugeAnim's own end stops it.
		StopAllCoroutines();
		AudioManager.Instance.StopAudioClip(gaugeUpAudioLoop);
	}
	
	IEnumerator GaugeAnim() {
		bool isGaugeStart = false;
		
		AudioManager.Instance.PlayAudioClip(gaugeUpAudioClip);
		
		// The loop runs until 3.65 seconds after Play, and the gauge is redrawn every frame, even
		// during the still phase.
		while (TimeHelper.time <= m_playTime + gaugeStartTime + gaugeAnimTime) {
			float curGauge = GetCurrentGauge();
			spriteExpGauge.fillAmount = curGauge;
			
			// The loop sound starts once, on the first frame after the 3-second delay; the flag
			// keeps it from restarting.
			if (isGaugeStart == false && TimeHelper.time - m_playTime > gaugeStartTime) {
				AudioManager.Instance.PlayAudioClip(gaugeUpAudioLoop);
				isGaugeStart = true;
			}
			
			yield return 0;
		}
		
		spriteExpGauge.fillAmount = GetCurrentGauge();
		
		AudioManager.Instance.StopAudioClip(gaugeUpAudioLoop);
		
		foreach (var clip in gaugeUpEndAudioClips) {
			AudioManager.Instance.PlayAudioClip(clip);
		}
	}
	
	/// <summary>
	/// Interpolates linearly from the fill before the match to the fill after it. Progress is
	/// negative during the delay and clamps to 0. Example: maxExp 100, exp 80, ChangeExp 30 gives
	/// src 0.5 and dst 0.8, so t 0.5 yields 0.65.
	/// </summary>
	float GetCurrentGauge() {
		var progress = TimeHelper.time - (m_playTime + gaugeStartTime);
		var t = Mathf.Clamp01(progress / gaugeAnimTime);

		int maxExp = AccountInfoManager.Instance.GetLevelMaxExp(m_level);

		// After a level-up the target is a full bar (exp equals maxExp of the starting level)
		// instead of the experience within the new level.
		int exp = (ChangedAccountManager.Instance.ChangeLevel > 0) ? maxExp : AccountManager.Instance.Exp;
		float srcGauge = (float)(exp - ChangedAccountManager.Instance.ChangeExp) / (float)maxExp;
		float dstGauge = (float)(exp) / (float)maxExp;
		
		return (dstGauge - srcGauge) * t + srcGauge;
	}
}
