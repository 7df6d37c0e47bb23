using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The ball for the bowler and its mirror for the others: the bowler's client swings and throws
/// it with the BowlingBallController and, unless nobody else watches, sends its position every
/// networkUpdateRateRealTime; the other clients move their ball along a Catmull-Rom curve through
/// the positions received. Only the bowler's ball knocks pins; the others take the server's pins.
/// Either way the rolling ball is shown to the question box.
/// </summary>
public class BowlingNetworkObjects : MonoBehaviourObject
{
	public BowlingBallController bowlingBallController;

	private BowlingBall		m_bowlingBall;
	private bool			m_isControl;
	private bool			m_isSend;
	private float			m_nextSendTime;
	private bool			m_isView;
	private List<Vector3>	m_viewPositions = new List<Vector3>();
	private float			m_lastReceiveTime;

	void Update()
	{
		if (m_isSend && m_nextSendTime <= TimeHelper.time)
		{
			Vector3 position = m_bowlingBall._position;
			BKNetwork.Instance.SendBallPosition(position.x, position.y, position.z);

			m_nextSendTime = TimeHelper.time + BowlingDefine.networkUpdateRateRealTime;
		}

		if (m_isControl || m_isView)
		{
			QuestionBoxManager.Instance.UpdateBall(m_bowlingBall._position);
		}

		if (m_isView && m_viewPositions.Count > 0)
		{
			// 받은 위치 넷 중 가운데 두 점 사이를 다음 위치가 올 시간 동안 지난다.
			int last = m_viewPositions.Count - 1;
			if (last < 3)
			{
				m_bowlingBall._position = m_viewPositions[last];
			}
			else
			{
				float t = Mathf.Clamp01((TimeHelper.time - m_lastReceiveTime) / BowlingDefine.networkUpdateRateRealTime);
				m_bowlingBall._position = CatmullRomSpline.PointOnCurve(m_viewPositions[last - 3], m_viewPositions[last - 2], m_viewPositions[last - 1], m_viewPositions[last], t);
			}
		}
	}

	// 공은 컨트롤러가 잡고 흔든다.
	private BowlingBall TakeBall()
	{
		if (m_bowlingBall == null)
		{
			BowlingBall[] balls = bowlingBallController.GetComponentsInChildren<BowlingBall>(true);
			m_bowlingBall = balls.Length > 0 ? balls[0] : (BowlingBall)FindObjectOfType(typeof(BowlingBall));
			m_bowlingBall._transform.parent = bowlingBallController._transform;
		}
		return m_bowlingBall;
	}

	// 내 차례: isOffline 이면 (혼자이거나 상대가 모두 자동) 공 위치를 보내지 않는다.
	public void Control(bool isOffline)
	{
		StopView();
		TakeBall().GetComponent<Collider>().enabled = true;

		BowlingPlayer player = BowlingPlayerManager.Instance.CurrentPlayer;
		if (EquipmentInfoManager.Instance.GetBallInfo(player.BallId) != null)
		{
			bowlingBallController.SetMyBallId(player.BallId);
		}
		bowlingBallController.Control(QuestionBoxManager.Instance.IsTiltReverse);

		m_isControl = true;
		m_isSend = !isOffline;
		m_nextSendTime = 0.0f;
	}

	// 상대 차례: 받은 위치로 공을 옮긴다.
	public void View()
	{
		StopControl();
		TakeBall().GetComponent<Collider>().enabled = false;

		m_isView = true;
		BKNetwork.Instance.NotifyBallPosition = OnNotifyBallPosition;
	}

	public void StopControl()
	{
		m_isControl = false;
		m_isSend = false;
		bowlingBallController.Stop();
		StopView();
	}

	private void StopView()
	{
		m_isView = false;
		m_viewPositions.Clear();
		BKNetwork.Instance.NotifyBallPosition = null;
	}

	private void OnNotifyBallPosition(int pid, float x, float y, float z)
	{
		if (pid != BowlingPlayerManager.Instance.CurrentPlayer.PID)
		{
			return;
		}

		m_viewPositions.Add(new Vector3(x, y, z));
		if (m_viewPositions.Count > 4)
		{
			m_viewPositions.RemoveAt(0);
		}
		m_lastReceiveTime = TimeHelper.time;
	}
}
