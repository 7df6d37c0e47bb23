/*
 * Spins a ball visual each LateUpdate while rolling, about an axis across its last movement, at a
 * fixed rate: speed 1 times 360 times a 0.02 delta turns 7.2 degrees, whatever the real speed.
 */
using UnityEngine;

public class BowlingBallAsset : MonoBehaviourObject
{
    private bool m_isRoll;
    private Vector3 m_lastPosition;

    public float defaultRotateSpeed = 360;
    private float m_rotateSpeed = 1f;

    void LateUpdate()
    {
        if (m_isRoll)
        {
            UpdateRoll();
        }

        // Tracked even when stopped, so the first rolling frame has a valid delta.
        m_lastPosition = _position;
    }

    void UpdateRoll()
    {
        var direction = _position - m_lastPosition;

        var rollAngle = m_rotateSpeed * defaultRotateSpeed * TimeHelper.updateDeltaTime;

        var rollerDir = Vector3.Cross(Vector3.up, direction);

        _transform.Rotate(rollerDir, rollAngle, Space.World);
    }

    public void SetRollSpeed(float speed)
    {
        m_rotateSpeed = speed;
    }

    public void Roll()
    {
        m_isRoll = true;
    }

    public void Stop()
    {
        m_isRoll = false;
    }
}
