using UnityEngine;

/// <summary>
/// 볼링공에 따라 움직이는 카메라.
/// </summary>
public class BowlingCamera : MonoBehaviourObject 
{
	/// <summary>
	/// 카메라 상태.
	/// </summary>
	private enum State
	{
		Lobby,
		Ready,
		Follow,
		End,
	}

	/// <summary>
	/// 각 단계 Animation Clip.
	/// </summary>
	private class GameAnimation
	{
		public AnimationClip readyAnim;
		public AnimationClip followAnim;
		public AnimationClip followEndAnim;
	}

	private const string lobbyAnim = "lobby";
	private const string readyAnim = "ready";
	private const string followAnim = "follow";
	private const string followEndAnim = "followend";

	#region memeber
	public BowlingBall	bowlingBall;	// 볼링공
	public Transform	cameraTransform;

	private State 	m_state = State.Lobby;		// 현재 상태

	private Vector3		m_awakePosition;	// 재설정 시 사용할 카메라 위치
	private Quaternion	m_awakeRotation;	// 재설정 시 사용할 카메라 각도
	private Vector3		m_awakeScale;		// 재설정 시 사용할 스케일

	private Vector3		m_cameraVector;	// 볼링공과 카메라 사이의 벡터

	private AnimationClip[] m_lobbyAnims = null;
	private GameAnimation m_defaultAnimation = new GameAnimation();
	private GameAnimation m_viewAnimation = new GameAnimation();

	private GameAnimation m_currentGameAnimation = null;
	private bool m_isMine = false;

	public float blendTime = 0.2f;
	public float followLimitLowY = 1.65f;
	#endregion

	/// <summary>
	/// 재설정에 사용할 카메라 값을 기억한다.
	/// </summary>
	private void Awake()
	{
		m_awakePosition = _position;
		m_awakeRotation = _transform.rotation;
		m_awakeScale = _transform.localScale;
	}
	
	/// <summary>
	/// 상태에 따른 카메라 위치 제어.
	/// </summary>
	private void Update()
	{
		if( m_state == State.Follow ) {
			UpdateFollow();
		}
	}

	/// <summary>
	/// 볼링공과 거리 유지.
	/// </summary>
	private void UpdateFollow()
	{
		if( m_isMine == true ) {
			Vector3 cameraPosition = BowlingBallPosition + m_cameraVector;
			// Stops the following camera from going below followLimitLowY.
			cameraPosition.y = Mathf.Max( cameraPosition.y, followLimitLowY );
			_position = cameraPosition;
		}
		else {
			// The other player's view does not move; it only turns to face the ball.
			cameraTransform.rotation = Quaternion.LookRotation( BowlingBallPosition - cameraTransform.position );
		}
	}

	/// <summary>
	/// 카메라 재설정.
	/// </summary>
	private void Reset()
	{
		_position = m_awakePosition;
		_transform.rotation = m_awakeRotation;
		_transform.localScale = m_awakeScale;

		_animation.Stop();
	}

	/// <summary>
	/// Animation Clip 설정 해제.
	/// </summary>
	private void ClearAnimation()
	{
		if( m_lobbyAnims != null ) {
			for( int i = 0, max = m_lobbyAnims.Length; i < max; ++i ) {
				RemoveAnimationClip( m_lobbyAnims[i], lobbyAnimationName( i ) );
			}
		}

		SetGameAnimationClip( null );

		m_lobbyAnims = null;

		m_defaultAnimation.readyAnim = null;
		m_defaultAnimation.followAnim = null;
		m_defaultAnimation.followEndAnim = null;

		m_viewAnimation.readyAnim = null;
		m_viewAnimation.followAnim = null;
		m_viewAnimation.followEndAnim = null;
	}

	/// <summary>
	/// 상태에 따른 카메라 Animation 재생.
	/// </summary>
	/// <param name="state">animation을 재생할 카메라 상태</param>
	private void PlayAnimation( State state )
	{
		AnimationClip animClip = null;
		string animName = string.Empty;

		switch( state ) {
			case State.Lobby:
				if( m_lobbyAnims != null && m_lobbyAnims.Length > 0 ) {
					int idx = UnityEngine.Random.Range( 0, m_lobbyAnims.Length );
					animClip = m_lobbyAnims[idx];
					animName = lobbyAnimationName( idx );
				}
				break;
			case State.Ready:
				animClip = m_currentGameAnimation.readyAnim;
				animName = readyAnim;
				break;
			case State.Follow:
				animClip = m_currentGameAnimation.followAnim;
				animName = followAnim;
				break;
			case State.End:
				animClip = m_currentGameAnimation.followEndAnim;
				animName = followEndAnim;
				break;
		}

		// Plays by alias, so the clip must have been added to the Animation under that name by
		// Init or SetGameAnimationClip.
		if( animClip != null && string.IsNullOrEmpty( animName ) == false ) {
			_animation.Play( animName );
		}
	}

	/// <summary>
	/// AnimationClip 추가
	/// </summary>
	/// <param name="clip">추가할 AnimationClip</param>
	/// <param name="name">추가할 AnimationClip Alias</param>
	private void AddAnimationClip( AnimationClip clip, string name )
	{
		if( clip != null ) {
			_animation.AddClip( clip, name );
		}
	}

	/// <summary>
	/// AnimationClip 제거
	/// </summary>
	/// <param name="clip">제거할 AnimationClip</param>
	/// <param name="name">제거할 AnimationClip Alias</param>
	private void RemoveAnimationClip( AnimationClip clip, string name )
	{
		// Only aliases whose clip was non-null were added, so the same null check decides what is
		// removed.
		if( clip != null ) {
			_animation.RemoveClip( name );
		}
	}

	/// <summary>
	/// 게임 Animation Clip 설정 밎 교체
	/// </summary>
	/// <param name="gameAnimation">설정할 게임 Animation Clip</param>
	private void SetGameAnimationClip( GameAnimation gameAnimation )
	{
		// Clips share fixed aliases between own and other-player sets, so the old set is removed
		// before the new one is added.
		if( m_currentGameAnimation != null ) {
			RemoveAnimationClip( m_currentGameAnimation.readyAnim, readyAnim );
			RemoveAnimationClip( m_currentGameAnimation.followAnim, followAnim );
			RemoveAnimationClip( m_currentGameAnimation.followEndAnim, followEndAnim );
		}
		
		if( gameAnimation != null ) {
			AddAnimationClip( gameAnimation.readyAnim, readyAnim );
			AddAnimationClip( gameAnimation.followAnim, followAnim );
			AddAnimationClip( gameAnimation.followEndAnim, followEndAnim );
		}
			
		m_currentGameAnimation = gameAnimation;
	}

	/// <summary>
	/// Lobby Animatio Clip 별칭 반환
	/// </summary>
	/// <param name="idx">LobbyAnimation 인덱스</param>
	/// <returns>LobbyAnimation 별칭</returns>
	private string lobbyAnimationName( int idx )
	{
		return lobbyAnim + idx;
	}

	/// <summary>
	/// 카메라 상태 변경.
	/// </summary>
	/// <param name="state">변경할 카메라 상태</param>
	private void ChangeState( State state )
	{
		PlayAnimation( state );
		m_state = state;
	}

	#region public
	/// <summary>
	/// 카메라 초기화.
	/// </summary>
	/// <param name="lobbyAnims">Lobby에서 재생할 AnimationClip</param>
	/// <param name="readyAnim">Ready용 AnimationClip</param>
	/// <param name="followAnim">Follow용 AnimationClip</param>
	/// <param name="followEndAnim">FollowEnd용 AnimationClip</param>
	/// <param name="viewReadyAnim">다른 사람의 Ready용 AnimationClip</param>
	/// <param name="viewFollowAnim">다른 사람의 Follow용 AnimationClip</param>
	/// <param name="viewFollowEndAnim">다른 사람의 FollowEnd용 AnimationClip</param>
	public void Init( AnimationClip[] lobbyAnims, AnimationClip readyAnim, AnimationClip followAnim, AnimationClip followEndAnim, AnimationClip viewReadyAnim, AnimationClip viewFollowAnim, AnimationClip viewFollowEndAnim )
	{
		// Removes the aliases of the previous Init before new clips are registered.
		ClearAnimation();

		m_lobbyAnims = lobbyAnims;

		if( lobbyAnims != null ) {
			for( int i = 0, max = lobbyAnims.Length; i < max; ++i ) {
				AddAnimationClip( lobbyAnims[i], lobbyAnimationName( i ) );
			}
		}

		m_defaultAnimation.readyAnim = readyAnim;
		m_defaultAnimation.followAnim = followAnim;
		m_defaultAnimation.followEndAnim = followEndAnim;

		m_viewAnimation.readyAnim = viewReadyAnim;
		m_viewAnimation.followAnim = viewFollowAnim;
		m_viewAnimation.followEndAnim = viewFollowEndAnim;

		Reset();
		ChangeState( State.Lobby );
	}
		
	/// <summary>
	/// 볼링공 추격 시작
	/// </summary>
	public void StartFollowBall()
	{
		if( bowlingBall != null ) {
			// Records the offset at the moment of entry; UpdateFollow keeps this offset during the
			// roll.
			m_cameraVector = _position - BowlingBallPosition;
		}

		// Following only starts after StartRound has put the camera in Ready.
		if( m_state == State.Ready ) {
			ChangeState( State.Follow );
		}
	}

	/// <summary>
	/// 볼링공 추격 정지
	/// </summary>
	public void StopFollowBall()
	{
		if( m_state == State.Follow ) {
			ChangeState( State.End );
		}
	}

	/// <summary>
	/// 게임 준비
	/// </summary>
	/// <param name="isMine">내 플레이어가 시작하는 지 여부</param>
	public void StartRound( bool isMine )
	{
		m_isMine = isMine;

		Reset();
		SetGameAnimationClip( isMine ? m_defaultAnimation : m_viewAnimation );
		ChangeState( State.Ready );
	}

	/// <summary>
	/// 게임 종료.
	/// </summary>
	public void EndGame()
	{
		ChangeState( State.Lobby );
	}
	#endregion

	/// <summary>
	/// 볼링공 위치 조회
	/// </summary>
	private Vector3 BowlingBallPosition
	{
		get
		{
			var pos = bowlingBall._position;
			// X is zeroed so the camera tracks progress down the lane, not side-to-side curve.
			pos.x = 0f;

			return pos;
		}
	}
}
