/*
 * Plays ball sounds from tagged trigger contacts and stops the rolling sound once forward speed
 * falls below the minimum. Entering the floor starts roll, drop and ambience clips; entering the
 * pin area picks pin clips by how many pin zones lie ahead and how fast the ball moves; exits play
 * the no-pin and hurdle clips. Update records each frame's displacement, which PlayPinAudio uses
 * as both ray direction and speed source.
 */
using UnityEngine;
using System;

public class BowlingBallAudio : MonoBehaviourObject
{
    public const float pinSphearDistance = 10f;
    public const float pinSphearRadius = 0.3f;

    /// <summary>
    /// One pin sound rule; pin count and speed ranges are inclusive at both ends.
    /// </summary>
    [Serializable]
    public class PinAudioClip
    {
        public AudioClip audioClip;
        public int minPinCount;
        public int maxPinCount;
        public float minSpeed;
        public float maxSpeed = 1000;
        public bool isGoodAudio;
    }

    public AudioClip ballAudioClip;
    public AudioClip dropAudioClip;
    public AudioClip ballAmbienceAudioClip;
    public PinAudioClip[] pinAudioClips;
    public AudioClip[] pinGoodAudioClips;
    public AudioClip gutterAudioClip;
    public AudioClip noPinAudioClip;
    public AudioClip hurdleJumpAudioClip;
    public AudioClip hurdleTriangleAudioClip;
    public AudioClip hurdleCylinderAudioClip;
    public AudioClip hurdleHammerAudioClip;
    public AudioClip hurdleMetalDoorAudioClip;
    public AudioClip hurdleJump2AudioClip;

    public BowlingBall bowlingBall;

    /// <summary>
    /// Chance from 0 to 1 that a matching good rule adds a random extra clip; 1 always plays it
    /// because the float Random.Range upper bound is inclusive.
    /// </summary>
    public float goodAudioPercent = 1;

    private Vector3 m_lastPosition;
    private Vector3 m_lastDirection;

    void Update()
    {
        if(AudioManager.Instance.IsPlaying(ballAudioClip))
        {
            // Same speed test as the ball: z exactly zero is ignored, otherwise -z below the
            // minimum stops the roll sound.
            if (_rigidbody.velocity.z != 0)
            {
                if (-_rigidbody.velocity.z < BowlingDefine.ballMinimumSpeed)
                {
                    AudioManager.Instance.StopAudioClip(ballAudioClip);
                }
            }
        }

        // Displacement since the previous Update, read later by PlayPinAudio from the trigger
        // callbacks.
        m_lastDirection = _position - m_lastPosition;
        m_lastPosition = _position;
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.CompareTag("bottom"))
        {
            AudioManager.Instance.PlayAudioClip(ballAudioClip);
            AudioManager.Instance.PlayAudioClip(dropAudioClip);
            AudioManager.Instance.PlayAudioClip(ballAmbienceAudioClip);
        }

        if(other.CompareTag("pinarea"))
        {
            PlayPinAudio();
        }

        if(other.CompareTag("gutter"))
        {
            AudioManager.Instance.PlayAudioClip(gutterAudioClip);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("bottom"))
        {
            AudioManager.Instance.StopAudioClip(ballAudioClip);
        }

        if(other.CompareTag("pinarea"))
        {
            // Leaving the pin area without having touched a pin plays the miss sound.
            if(!bowlingBall.IsCollisionPin)
            { 
                AudioManager.Instance.PlayAudioClip(noPinAudioClip);
            }
        }

        if(other.CompareTag("hurdle"))
        {
            var hurdle = Utility.FindInParents<HurdleBase>(other.gameObject);
            if (hurdle != null)
            {
                AudioClip clip = null;
                // Picks the clip for the hurdle just left; the sound plays on exit, not on
                // contact.
                switch(hurdle.hurdleType)
                {
                    case CommonDefine.HurdleType.Jump:
                        clip = hurdleJumpAudioClip;
                        break;
                    case CommonDefine.HurdleType.Triangle:
                        clip = hurdleTriangleAudioClip;
                        break;
                    case CommonDefine.HurdleType.Cylinder:
                        clip = hurdleCylinderAudioClip;
                        break;
                    case CommonDefine.HurdleType.Hammer:
                        clip = hurdleHammerAudioClip;
                        break;
                    case CommonDefine.HurdleType.MetalDoor:
                        clip = hurdleMetalDoorAudioClip;
                        break;
                    case CommonDefine.HurdleType.Jump2:
                        clip = hurdleJump2AudioClip;
                        break;

                }

                AudioManager.Instance.PlayAudioClip(clip);
            }
        }
    }

    void PlayPinAudio()
    {
        // While any pin clip is playing no new pin sound starts, so repeated entries do not stack.
        foreach(var pinAudioClip in pinAudioClips)
        {
            if(AudioManager.Instance.IsPlaying(pinAudioClip.audioClip))
            {
                return;
            }
        }

        // Casts an unbounded ray from last frame's position along its movement and counts every
        // pin audio zone it passes through.
        var hits = Physics.RaycastAll(m_lastPosition, m_lastDirection);
        int pinCount = 0;
        foreach(var hit in hits)
        { 
            if(hit.collider.CompareTag("pinaudioarea"))
            {
                pinCount++;
            }
        }

        // Speed is frame displacement over frame time: 0.2 units in a 0.02 frame gives 10.
        var speed = Vector3.Distance(m_lastDirection, Vector3.zero) / TimeHelper.updateDeltaTime;

        if(pinCount == 0)
        {
            return;
        }

        // Every matching rule plays, so overlapping ranges sound together; with 3 pins at speed
        // 10, a rule of 1 to 5 pins and 5 to 20 speed matches.
        foreach(var pinAudioClip in pinAudioClips)
        {
            if(pinAudioClip.minPinCount <= pinCount && pinCount <= pinAudioClip.maxPinCount && pinAudioClip.minSpeed <= speed && speed <= pinAudioClip.maxSpeed)
            {
                AudioManager.Instance.PlayAudioClip(pinAudioClip.audioClip);

                if(pinAudioClip.isGoodAudio && UnityEngine.Random.Range(0f, 1f) <= goodAudioPercent)
                {
                    // The integer Random.Range excludes its upper bound, so the index stays inside
                    // the array.
                    AudioManager.Instance.PlayAudioClip(pinGoodAudioClips[UnityEngine.Random.Range(0, pinGoodAudioClips.Length)]);
                }
            }
        }
    }
}
