using UnityEngine;

/// <summary>
/// [Temp]볼링공 궤적 효과.
/// </summary>
public class BowlingBallTrail : MonoBehaviourObject 
{
	#region member	
	public GameObject[]	trails;			// 궤적을 나타낼 이펙트
	public float[] speeds;				// 이펙트 스위칭 기준
	
	private int	m_currentTrail = -1;	// 현재 이펙트 번호
	#endregion

	/// <summary>
	/// 이펙트 끄기.
	/// </summary>
	private void Awake()
	{
		foreach( var trail in trails ) {
			if( trail != null ) {
				trail.SetActive( false );
			}
		}
	}

	/// <summary>
	/// 속도에 따른 이펙트 스위칭.
	/// </summary>
	private void Update()
	{
		float speed = -_rigidbody.velocity.z;

		// Scans from the highest threshold down, so speeds is expected in ascending order and
		// trails must be at least as long as speeds.
		for( int i = speeds.Length - 1; i >= 0; i-- ) {
			// If the current trail's threshold is already met, the loop stops and keeps that trail.
			if( m_currentTrail == i && speeds[i] <= speed ) {
				break;
			}

			if( speeds[i] <= speed ) {
				ChangeTrail( i );
				break;
			}
		}	// end for
	}

	/// <summary>
	/// 이펙트 스위칭.
	/// </summary>
	/// <param name="idx">이펙트 번호</param>
	private void ChangeTrail( int idx )
	{
		if( m_currentTrail >= 0 &&
			trails[m_currentTrail] != null ) {
			trails[m_currentTrail].SetActive( false );
		}

		if( trails[idx] != null ) {
			trails[idx].SetActive( true );
		}

		m_currentTrail = idx;
	}
}
