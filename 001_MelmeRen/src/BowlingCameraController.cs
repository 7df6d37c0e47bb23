using UnityEngine;

/// <summary>
/// 볼링공이 특정 영역에 들어올 때 볼링공을 따라갈 수 있게 준비시키는 스크립트.
/// </summary>
public class BowlingCameraController : MonoBehaviour
{
    #region member
    public BowlingCamera bowlingCamera;         // 카메라 참조
    #endregion

    #region callback
    /// <summary>
    /// 볼링공이 들어올 때 취할 행동 정의.
    /// </summary>
    /// <param name="other">들어온 볼링공</param>
    private void OnTriggerEnter( Collider other )
    {
        // Only objects tagged "ball" start or stop following.
        if ( other.CompareTag( "ball" ) == true )
            bowlingCamera.StartFollowBall();
    }

    /// <summary>
    /// 볼링공이 나갈 때 취할 행동 정의.
    /// </summary>
    /// <param name="other">나간 볼링공</param>
    private void OnTriggerExit( Collider other )
    {
        if ( other.CompareTag( "ball" ) == true )
            bowlingCamera.StopFollowBall();
    }
    #endregion
}
