/*
 * Drives a physics ball through one throw and reports its state as flags. Awake records the local
 * pose and mass and holds the body kinematic; StartBall releases it with a force, the first
 * trigger contact starts the child visuals rolling, and FixedUpdate ends the throw once forward
 * speed along negative z drops below the minimum. Collision and trigger tags set the jump, gutter
 * and pin flags or mark the throw processed. Reset restores pose, size, mass and every flag so the
 * ball can be thrown again.
 */
using UnityEngine;

public class BowlingBall : MonoBehaviourObject
{
    public Transform ballAssetRoot = null;
    Vector3 lastPos;

    /// <summary>
    /// Captured once in Awake, and ChangeSize and ChangeMass always scale from these, so changes
    /// never compound: calling SizeUp(2) twice still gives twice the recorded scale, not four
    /// times.
    /// </summary>
    private Vector3 m_resetPosition;
    private Quaternion m_resetRotation;
    private Vector3 m_resetScale;
    private float m_resetMass;
    /// <summary>
    /// Last factor passed to ChangeMass, kept so SetDefaultMass can apply a new base mass without
    /// losing the current multiplier.
    /// </summary>
    private float m_currentMassScale;

    /// <summary>
    /// m_isStart and m_isProcessed bound one throw: IsInProcess is true only between StartBall and
    /// the first Processed call, and Reset clears every flag.
    /// </summary>
    private bool m_isStart;
    private bool m_isRoll;
    private bool m_isProcessed;
    private bool m_isGutter;
    private bool m_isJump;
    private bool m_isCollisionPin;

    void Awake()
    {
        m_resetPosition = _transform.localPosition;
        m_resetRotation = _transform.localRotation;
        m_resetScale = _transform.localScale;
        m_resetMass = _rigidbody.mass;

        // Kinematic keeps gravity and collisions from moving the ball until StartBall turns
        // physics on.
        _rigidbody.isKinematic = true;

        m_currentMassScale = 1f;
    }

    private void FixedUpdate()
    {
        lastPos = _transform.position;

        // Speed is only checked during a throw; after Processed the check stops until Reset and
        // StartBall run again.
        if(IsInProcess)
        {
            UpdateSpeed();
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.collider != null)
        {
            // A jump-type hurdle only sets the jump flag and other hurdle types do nothing here;
            // landing on a collider tagged bottom clears the flag again.
            if(collision.collider.CompareTag("hurdle"))
            {
                var hurdle = Utility.FindInParents<HurdleBase>(collision.gameObject);
                if (hurdle != null)
                {
                    if(hurdle.hurdleType == CommonDefine.HurdleType.Jump || hurdle.hurdleType == CommonDefine.HurdleType.Jump2)
                    {
                        Jump();
                    }
                }
            }
            else if (collision.collider.CompareTag("bottom"))
            {
                if(m_isJump)
                {
                    JumpEnd();
                }
            }
            else
            {
                // Any collider with neither tag ends the throw at once.
                Processed();
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // Whichever trigger the ball enters first starts the roll, before any tag is checked.
        if (!m_isRoll)
        {
            Roll();
        }

        if (other.CompareTag("gutter"))
        {
            m_isGutter = true;
        }

        if(other.CompareTag("pin"))
        {
            m_isCollisionPin = true;
        }

        if (other.CompareTag("addforcezone"))
        {
            var zone = other.GetComponent<AddForceZone>();
            // Zones either push along their own direction or, through AddForce, boost the ball
            // along its current heading.
            if (zone.isUseForce)
            {
                AddForceFromForceDirection(zone.addforce, zone.forceDirection);
            }
            else
            {
                AddForce(zone.addforce);
            }
        }
    }

    void UpdateSpeed()
    {
        if (IsRoll)
        {
            // An exact zero z velocity is skipped; otherwise forward speed is -z, so with a
            // minimum of 0.5, z = -0.3 gives 0.3 and ends the throw, and z = 0.2 (moving back)
            // gives -0.2, which ends it too.
            if(_rigidbody.velocity.z != 0)
            { 
                if (-_rigidbody.velocity.z < BowlingDefine.ballMinimumSpeed)
                { 
                    Processed();
                }
            }
        }
    }

    void Roll()
    {
        m_isRoll = true;

        // Children are looked up at call time and, by Unity's default, inactive ones are skipped,
        // so an asset still deactivated after AddBallAsset does not start rolling.
        var rollers = GetComponentsInChildren<BowlingBallAsset>();
        foreach(var roller in rollers)
        {
            roller.Roll();
        }
    }

    void Processed()
    {
        // Repeated calls are harmless; the flag only goes from false to true here.
        if(m_isProcessed)
        {
            return;
        }

        m_isProcessed = true;
    }

    void Jump()
    {
        m_isJump = true;
    }

    void JumpEnd()
    {
        m_isJump = false;
    }

    void ChangeSize(float size)
    {
        // Size also scales mass by the same factor: size 1.5 gives 1.5 times the recorded scale
        // and mass.
        _transform.localScale = m_resetScale * size;

        ChangeMass(size);
    }

    void ChangeMass(float massScale)
    {
        _rigidbody.mass = m_resetMass * massScale;
        m_currentMassScale = massScale;
    }


    void AddForce(float force)
    {
        if (!_rigidbody.isKinematic)
        {
            // Adds speed along the current heading; the normalized zero vector is zero, so a ball
            // at rest gains nothing. Kinematic bodies are skipped.
            _rigidbody.velocity += _rigidbody.velocity.normalized * force;
        }
    }

    void AddForceFromForceDirection(float force, Vector3 forceDirection)
    {
        if (!_rigidbody.isKinematic)
        {
            _rigidbody.velocity += forceDirection.normalized * force;
        }
    }

    #region ### Asset ###
    public GameObject AddBallAsset(string assetBundleId)
    {
        // The instance is parented under ballAssetRoot and left inactive; the caller must activate
        // it before it is shown or rolled.
        var asset = (GameObject)Instantiate(DownloadAssetManager.Instance.GetAsset<GameObject>("Ball", AssetBundleDefine.BallAssetBundleName(assetBundleId)));
        Utility.SetParentSaveChildLocalTranform(ballAssetRoot, asset.transform);
        asset.SetActive(false);

        return asset;
    }

    public void RemoveBallAsset(GameObject go)
    {
        DestroyImmediate(go);
    }
    #endregion

    public void Reset()
    {
        _transform.localPosition = m_resetPosition;
        _transform.localRotation = m_resetRotation;
        // Scale and mass come back through the default scale factor applied to the recorded
        // values.
        ChangeSize(BowlingDefine.defaultBallScale);

        // Physics stops again; leftover velocity is cleared later in StartBall.
        _rigidbody.isKinematic = true;

        m_isStart = false;
        m_isRoll = false;
        m_isProcessed = false;
        m_isGutter = false;

        m_isCollisionPin = false;

        m_isJump = false;

        var rollers = GetComponentsInChildren<BowlingBallAsset>();
        foreach (var roller in rollers)
        {
            roller.Stop();
        }
    }

    public void StartBall(Vector3 force, Vector3 torque)
    {
        _rigidbody.isKinematic = false;

        // Clearing leftover motion first makes each throw depend only on the given force.
        _rigidbody.velocity = Vector3.zero;
        _rigidbody.angularVelocity = Vector3.zero;

        _rigidbody.AddForce(force);
        m_isStart = true;
    }

    public void AddTiltForce(float force)
    {
        // Pushes along x only; a positive force moves the ball toward negative x.
        _rigidbody.AddForce(new Vector3(-force, 0f, 0f));
    }

    public void SetDefaultMass(float mass)
    {
        // Keeps the current multiplier: base 5 with scale 2 gives mass 10, and later mass changes
        // scale from 5.
        _rigidbody.mass = mass * m_currentMassScale;
        m_resetMass = mass;
    }

    public void SizeUp(float size)
    {
        ChangeSize(size);
    }

    public void MassUp(float massScale)
    {
        ChangeMass(massScale);
    }

    // property;
    public bool IsStart
    {
        get
        {
            return m_isStart;
        }
    }

    public bool IsRoll
    {
        get
        {
            return m_isRoll;
        }
    }

    public bool IsInProcess
    {
        get
        {
            return m_isStart && !m_isProcessed;
        }
    }

    public bool IsProcessed
    {
        get
        {
            return m_isProcessed;
        }
    }

    public bool IsGutter
    {
        get
        {
            return m_isGutter;
        }
    }

    public bool IsCollisionPin
    {
        get
        {
            return m_isCollisionPin;
        }
    }

    public float Speed
    {
        get
        {
            // Positive while the ball travels toward negative z, the forward direction UpdateSpeed
            // tests.
            return -_rigidbody.velocity.z;
        }
    }

    public float CurrentMassScale
    {
        get { return m_currentMassScale; }
    }

    public bool IsJump
    {
        get
        {
            return m_isJump;
        }
    }
}
