/*
 * Plays a timed total-winnings result. Play picks one of three tiers from the ticket count and
 * bonus, then shows that tier's objects, particles, sound and labels and records an end time.
 * Update calls Stop once that time has passed. Stop cancels pending coroutines, hides the object
 * and invokes the caller's end callback once. Delayed sounds and both chip label animations run as
 * coroutines, so a Stop before the end time cuts off any that have not yet run.
 */
using UnityEngine;
using System.Collections;

public class PanelSlotMachineTotalWinning : MonoBehaviourObject 
{
    public GameObject normalResult;
    public GameObject bigwinResult;
    public GameObject megawinResult;
    public ParticleSystem[] normalParticles;
    public ParticleSystem[] bigwinParticles;
    public ParticleSystem[] megawinParticles;
    public UILabel labelChipNormal;
    public UILabel labelChipBigwin;
    public UILabel labelChipMegawin;
    public UILabel labelBonusNormal;
    public UILabel labelBonusBigwin;
    public UILabel labelBonusMegawin;
    public float normalTime;
    public float bigwinTime;
    public float megawinTime;
    public AudioClip totalWinningAudioClip;
    public AudioClip chipUpAudioClip;
    public AudioClip[] winAudioClip;
    public float[] winAudioClipDelay;
    public AudioClip normalAudioClip;
    public AudioClip bigWinAudioClip;
    public AudioClip megaWinAudioClip;

    public delegate void EndResultDelegate();

    /// <summary>
    /// Timing pairs for the two UIUtility.ChipLabelAnim calls in Play. The first runs from 0 to the
    /// base chip amount, the second from the base to the final amount. The chip-up sound is started
    /// at each of the two start times.
    /// </summary>
    public const float chipLabelAnimDelayNoBonusStart = 0.0f;
    public const float chipLabelAnimDelayNoBonusEnd = 1.0f;
    public const float chipLabelAnimDelayBonusStart = 1.5f;
    public const float chipLabelAnimDelayBonusEnd = 2.0f;

	bool m_isPlay = false;
	/// <summary>
	/// An absolute time on TimeHelper.time's clock, not a duration.
	/// </summary>
	float m_endTime = 0.0f;
    EndResultDelegate m_endResultDelegate = null;

    void Update()
    {
        if (IsPlaying && m_endTime <= TimeHelper.time)
        {
            Stop();
        }
    }

    public void Play(int defaultChip, int finalChip, int ticketCount, int bonus, EndResultDelegate endResultDelegate )
    {
        m_isPlay = true;
        m_endResultDelegate = endResultDelegate;
        SetActive(true);

        CommonDefine.SlotMachineResultType type = SlotMachineInfoManager.Instance.GetResultType(ticketCount, bonus);
        normalResult.SetActive(type == CommonDefine.SlotMachineResultType.Normal);
        bigwinResult.SetActive(type == CommonDefine.SlotMachineResultType.BigWin);
        megawinResult.SetActive(type == CommonDefine.SlotMachineResultType.MegaWin);

        ParticleSystem[] particles = null;
        float endTime = 0.0f;
        UILabel chipLabel = null;
        UILabel bonusLabel = null;
        AudioClip audioClip = null;

        // Each tier supplies its own particles, duration, chip and bonus labels, and tier sound.
        switch(type)
        {
            case CommonDefine.SlotMachineResultType.Normal:
                particles = normalParticles;
                endTime = normalTime;
                chipLabel = labelChipNormal;
                bonusLabel = labelBonusNormal;
                audioClip = normalAudioClip;
                break;

            case CommonDefine.SlotMachineResultType.BigWin:
                particles = bigwinParticles;
                endTime = bigwinTime;
                chipLabel = labelChipBigwin;
                bonusLabel = labelBonusBigwin;
                audioClip = bigWinAudioClip;
                break;

            case CommonDefine.SlotMachineResultType.MegaWin:
                particles = megawinParticles;
                endTime = megawinTime;
                chipLabel = labelChipMegawin;
                bonusLabel = labelBonusMegawin;
                audioClip = megaWinAudioClip;
                break;
        }

        AudioManager.Instance.PlayAudioClip(audioClip);

        // Example: normalTime 2.5 at time 40 gives m_endTime 42.5, and the first Update at or
        // after 42.5 calls Stop.
        m_endTime = TimeHelper.time + endTime;
        foreach(ParticleSystem obj in particles)
        {
            // Clear before Play restarts each particle system from nothing if it is still running
            // from an earlier result.
            obj.Clear();
            obj.Play();
        }

        AudioManager.Instance.PlayAudioClip(totalWinningAudioClip);
        // The result type's integer value indexes winAudioClip and winAudioClipDelay, so both
        // arrays need an entry for every tier in enum order.
        StartCoroutine(PlayAudioClip(winAudioClip[(int)type], winAudioClipDelay[(int)type]));
        StartCoroutine(PlayAudioClip(chipUpAudioClip,  chipLabelAnimDelayNoBonusStart));
        StartCoroutine(PlayAudioClip(chipUpAudioClip,  chipLabelAnimDelayBonusStart));
        StartCoroutine(UIUtility.ChipLabelAnim(chipLabel, chipLabelAnimDelayNoBonusStart, chipLabelAnimDelayNoBonusEnd, 0, defaultChip, true));
        StartCoroutine(UIUtility.ChipLabelAnim(chipLabel, chipLabelAnimDelayBonusStart, chipLabelAnimDelayBonusEnd, defaultChip, finalChip, false));
        bonusLabel.text = Localization.instance.Get("SlotMachineTotalWinning_Bonus", bonus);
    }

    public void Stop()
    {
        // Cancels any delayed sound or label animation that has not run yet.
        StopAllCoroutines();
        m_isPlay = false;
        SetActive(false);
        
        // The delegate is cleared after the call, so a second Stop does not invoke it again.
        if(m_endResultDelegate != null)
        {
            m_endResultDelegate();
        }

        m_endResultDelegate = null;
    }

    /// <summary>
    /// Waits the given seconds, then plays the clip through AudioManager.
    /// </summary>
    IEnumerator PlayAudioClip(AudioClip audioClip, float delay)
    {
        yield return new WaitForSeconds(delay);
        AudioManager.Instance.PlayAudioClip(audioClip);
    }

	public bool IsPlaying {
		get { return m_isPlay; }
	}
}
