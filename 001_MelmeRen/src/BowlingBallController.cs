using UnityEngine;
using System.Collections;

/// <summary>
/// 볼링 공 움직임을 제어.
/// </summary>
public class BowlingBallController : MonoBehaviourObject 
{
	/// <summary>
	/// 조작 상태.
	/// </summary>
	private enum State
	{
		None,
		Ready,
		Catch,
		Throw,
	}

	#region member    
	public Camera	gameCamera;		// 게임 카메라
	public Camera[]	uiCameras;		// UI 카메라 리스트
	public LayerMask uiLayerMask = 0;
	public AudioClip	controlTimeWarningAudioClip;

	private State m_state = State.None;		// 현재 상태 (None, Ready, Catch, Throw)

	private BowlingBall m_bowlingBall = null;

	public 	float	maxBackAngle = -80.0f;	// 최고 회전 각도
	public	float	maxFrontAngle = 15.0f;	// 최소 회전 각도
	public	float	minX = 0.5f;
	public	float	maxX = -0.5f;
	public	float	rotateSpeed = 1000.0f;		// 회전 속도
	public	float	forceRatio = 0.1f;		    // 힘 배율
	public	float	tileUpdateDelay = 0.04f;
	public	float	tiltPower = 10.0f;
	public 	float	mouseTiltPower = 0.3f;
	public	float	mouseDeadZone = 0.1f;
	public  float   controlTimeWarning = 5.0f;

	private Vector3 m_touchStartPos;		// 터치 시작 위치
	private float 	m_touchStartObjectPosX;
	private float 	m_touchStartRotation;	// 시작시 각도

	private float	m_throwPowerMin = 750.0f;
	private float	m_throwPowerMax = 1000.0f;

	private float	m_tiltPowerBonusLeft = 1.0f;
	private float	m_tiltPowerBonusRight = 1.0f;

	private float	m_startTilt = 0.0f;
	private float	m_nextTiltUpdateTime = 0.0f;
	private float   m_currentTiltPowerTotal = 0.0f;

    private float   m_currentRotateX = 0.0f;
	private float   m_lastRotateX = 0.0f;
	private float	m_throwUp = 0.0f;
	private bool	m_isTiltReverse = false;            // 기울기 반전 유무

    private Vector3 m_resetPosition;
    private Quaternion m_resetRotation;
	#endregion

	/// <summary>
	/// 초기화한다.
	/// </summary>
	private void Awake()
	{
		m_bowlingBall = null;
        m_resetPosition = _position;
        m_resetRotation = _rotation;
	}

	/// <summary>
	/// 입력을 받아 볼링공의 운동 제어.
	/// </summary>
	private void Update()
	{
		if( m_state == State.Ready )
		{
			if( InputHelper.IsPressed )
			{
				StartCatch();
			}
		}
		else if( m_state == State.Catch )
		{
			if( InputHelper.IsPress )
			{
				UpdateCatch();
			}
			else
			{
				StopCatch();
			}
		}
		else if( m_state == State.Throw )
		{
			UpdateTilt();
		}
	}

	/// <summary>
	/// 볼링공 조작을 시작한다.
	/// </summary>
	private void StartCatch()
	{
		if( m_bowlingBall == null ) {
			return;
		}

		if( m_bowlingBall.IsInProcess || m_bowlingBall.IsProcessed ) {
			return;
		}

		if( IsUITouch( InputHelper.TouchPos ) ) {
			return;
		}

		m_touchStartPos = InputHelper.TouchPos01;
        m_touchStartRotation = _transform.eulerAngles.x;    
		m_touchStartObjectPosX = _position.x;
		
		// eulerAngles.x comes back in 0..360, so an angle such as 350 is shifted to -10 to sit in
		// the maxBackAngle..maxFrontAngle range before the drag offset is added.
		if( m_touchStartRotation > maxFrontAngle + 0.01f ) {
			m_touchStartRotation -= 360.0f;
		}
		else if( m_touchStartRotation < maxBackAngle - 0.01f ) {
			m_touchStartRotation += 360.0f;
		}

		m_state = State.Catch;
	}

	/// <summary>
	/// 볼링공 조작을 끝낸다.
	/// </summary>
	private void StopCatch()
	{
		m_state = State.Ready;
	}

	/// <summary>
	/// 볼링공 조작 중인 입력을 꾸준히 받는다.
	/// </summary>
	private void UpdateCatch()
	{
		if( m_state != State.Catch ) {
			return;
		}

		// 터치 위치에 따라 회전각 계산
        Vector3 vTouchPos = InputHelper.TouchPos01;
        // Vertical drag in normalized screen units times rotateSpeed gives degrees; with
        // rotateSpeed 1000, a 0.05 drag moves the swing 50 degrees, then it is clamped to -80..15
        // by default.
        float fRotation = Mathf.Clamp( m_touchStartRotation + ( vTouchPos.y - m_touchStartPos.y ) * rotateSpeed, maxBackAngle, maxFrontAngle );
        Quaternion rot = Quaternion.Euler( new Vector3( fRotation, 0, 0 ) );

		// automatic aiming 에 사용하기 위해 회전값을 기록한다.
        if( m_currentRotateX > fRotation || m_lastRotateX > fRotation ) {
			m_currentRotateX = fRotation;
		}
        m_lastRotateX = fRotation;

        // 회전 적용
        _transform.rotation = rot;

        // maxX is below minX by default, so the clamp arguments are in the order (low, high); a
        // horizontal drag of 1.0 moves the ball across the full width.
        float fNewObjectPosX = Mathf.Clamp( m_touchStartObjectPosX + ( maxX - minX ) * ( vTouchPos.x - m_touchStartPos.x ), maxX, minX );
        Vector3 vOldPosition = _position;
        vOldPosition.x = fNewObjectPosX;
        _position = vOldPosition;

		// 맥스 회전시 볼링공을 굴린다.
		if( fRotation >= maxFrontAngle ) {
			if( DragHelper.CurrentDragVector.y > 0.0f ) {
				Throw();
			}
		} 
	}

	/// <summary>
	/// tilt 데이터를 볼링공에 적용 
	/// </summary>
	private void UpdateTilt()
	{
		if( m_bowlingBall == null ) {
			return;
		}

		if( m_bowlingBall.IsInProcess == false ) {
			return;
		}

		// Tilt force is applied at most once every tileUpdateDelay seconds rather than every
		// frame, so the total push does not depend on frame rate.
		if( m_nextTiltUpdateTime > 0 && m_nextTiltUpdateTime > TimeHelper.time ) {
			return;
		}

		var tiltInput = InputHelper.tilt;

		float addPower = 0.0f;
		// Tilt is measured against the device tilt captured at release, so holding the phone at an
		// angle does not curve the ball on its own.
		addPower = ( tiltInput.x - m_startTilt ) * 2.0f;
		addPower = Mathf.Clamp( addPower, -1.0f, 1.0f );
		// Squaring while keeping the sign gives fine control near neutral; a clamped input of 0.5
		// gives 0.25, so 2.5 force with tiltPower 10.
		addPower = (addPower > 0 ? addPower * addPower : -(addPower*addPower));

		float addForce = tiltPower * addPower;
		// The per-ball left or right bonus is chosen by the sign of the force before any reversal.
		addForce *= (addForce < 0 ? m_tiltPowerBonusLeft : m_tiltPowerBonusRight );

		if( m_isTiltReverse ){
			addForce *= -1.0f;
		}
		
		m_bowlingBall.AddTiltForce( addForce );
		m_currentTiltPowerTotal += Mathf.Abs(addForce);

		m_nextTiltUpdateTime = TimeHelper.time + tileUpdateDelay;
	}

	/// <summary>
	/// 볼링공을 굴린다.
	/// </summary>
	private void Throw()
	{
		if( m_state != State.Catch ) {
			return;
		}
			
		// A throw with no recorded drag time is ignored, and the state stays Catch.
		if( DragHelper.CurrentDragTime <= 0 ) {
			return;
		}
		m_bowlingBall.StartBall( GetForce(), new Vector3( -1000, 0, 0 ) );

		// This becomes the neutral tilt reference for UpdateTilt during the roll.
		m_startTilt = InputHelper.tilt.x;
		m_nextTiltUpdateTime = TimeHelper.time + tileUpdateDelay;
		m_currentTiltPowerTotal = 0.0f;

		m_state = State.Throw;
		// Stops the control-time warning so it cannot play after the ball is released.
		StopAllCoroutines();
	}

	/// <summary>
	/// 볼링공에 가할 힘 계산.
	/// </summary>
	/// <returns>볼링공에 가할 힘</returns>
	private Vector3 GetForce()
	{
		Vector3 vDrag = DragHelper.CurrentDragVector;
        // Maps the furthest-back angle to 0..1: at maxFrontAngle 15 it is 0, at maxBackAngle -80
        // it is 1, and halfway (-32.5) it is 0.5, which gives 875 with the default 750..1000
        // power.
        float fRatio = ( m_currentRotateX - maxFrontAngle ) / ( maxBackAngle - maxFrontAngle );
		float fThrowPower = ( m_throwPowerMax - m_throwPowerMin ) * fRatio + m_throwPowerMin;

		// Screen X is scaled down by forceRatio and screen Y drives the forward (-Z) push; after
		// normalizing, only the direction comes from the drag.
		Vector3 vForce = new Vector3( -vDrag.x * forceRatio, 0, -vDrag.y );
		vForce.Normalize();
        // The upward part is set after normalizing, so the lift grows with the backswing and is
        // not affected by drag length.
        vForce.y = m_throwUp * fRatio;
        vForce *= fThrowPower;		// 드래그 속도에 비례해서 적용
		// Force scales with mass, so heavier balls reach a similar speed.
		vForce *= m_bowlingBall.CurrentMassScale;

		return vForce;
	}

	/// <summary>
	/// UI 터치인지 판정한다.
	/// </summary>
	/// <param name="touchPos">터치 위치</param>
	/// <returns>UI 터치 여부</returns>
	private bool IsUITouch( Vector3 touchPos )
	{
		foreach( Camera uiCamera in uiCameras ) {
			// Raycasts use InputHelper.TouchPos for every camera; the touchPos argument is not
			// read.
			var ray = uiCamera.ScreenPointToRay( InputHelper.TouchPos );

            if( Physics.Raycast( ray, float.MaxValue, uiLayerMask ) ) { 
				return true;
			}
		}

		return false;
	}
    #region Ball Information
    public void SetMyBallId(int ballID)
    {
        BallInfo ballInfo = EquipmentInfoManager.Instance.GetBallInfo( ballID );
        m_throwPowerMin = ballInfo.throwPowerMin;
        m_throwPowerMax = ballInfo.throwPowerMax;

        m_tiltPowerBonusLeft = ballInfo.tiltPowerLeft;
        m_tiltPowerBonusRight = ballInfo.tiltPowerRight;
		m_throwUp = ballInfo.throwHeight;

		GetComponentInChildren<BowlingBall>().SetDefaultMass( ballInfo.ballMass );
    }
    #endregion
	/// <summary>
	/// 볼링 공 조작 시작.
	/// </summary>
	public void Control(bool isTiltReverse)
	{
        // Every turn starts from the pose recorded in Awake.
        _position = m_resetPosition;
        _rotation = m_resetRotation;

        m_isTiltReverse = isTiltReverse;
		m_state = State.Ready;
		m_bowlingBall = GetComponentInChildren<BowlingBall>();

		// The control-time warning is only scheduled outside single-player mode.
		if( GameManager.Instance.CurrentGameMode != CommonDefine.GameMode.Single ) {
			StartCoroutine( ControlTimeWarningAudio() );
		}
	}

	/// <summary>
	/// 볼링 공 조작 종료.
	/// </summary>
	public void Stop()
	{
        _position = m_resetPosition;
        _rotation = m_resetRotation;

		m_state = State.None;

		if( m_bowlingBall != null ) {
			m_bowlingBall.Reset();
			m_bowlingBall = null;
		}

		m_isTiltReverse = false;
		StopAllCoroutines();
	}

	/// <summary>
	/// 기울기 방향을 반대로 바꾼다.
	/// </summary>
	public void TiltReverse()
	{
		m_isTiltReverse = true;
	}

	/// <summary>
	/// 캐스팅 제한 시간 소리 재생
	/// </summary>
	/// <returns>지연 시간</returns>
	private IEnumerator ControlTimeWarningAudio()
	{
		yield return new WaitForSeconds( controlTimeWarning );
		AudioManager.Instance.PlayAudioClip( controlTimeWarningAudioClip );
	}
}
