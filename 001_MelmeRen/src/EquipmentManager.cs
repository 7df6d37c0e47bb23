using System.Collections.Generic;

/// <summary>
/// The balls and pins the account owns and the ones in use: filled from the login, then kept up to
/// date by the shop, the roulette, rewards and the in-game change.
/// </summary>
public class EquipmentManager
{
	private List<int>	m_listBall		= new List<int>();
	private List<int>	m_listPin		= new List<int>();
	private int			m_currentBallId	= 0;
	private int			m_currentPinId	= 0;

	private static EquipmentManager s_instance = null;
	public static EquipmentManager Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = new EquipmentManager();
			}

			return s_instance;
		}
	}

	/// <summary>
	/// Owning is a set: a ball already owned is not added twice.
	/// </summary>
	public void AddBall(int ballId)
	{
		if (!m_listBall.Contains(ballId))
		{
			m_listBall.Add(ballId);
		}
	}

	public void AddPin(int pinId)
	{
		if (!m_listPin.Contains(pinId))
		{
			m_listPin.Add(pinId);
		}
	}

	public void ChangeBall(int ballId)
	{
		m_currentBallId = ballId;
	}

	public void ChangePin(int pinId)
	{
		m_currentPinId = pinId;
	}

	public bool IsMyBall(int ballId)
	{
		return m_listBall.Contains(ballId);
	}

	public bool IsMyPin(int pinId)
	{
		return m_listPin.Contains(pinId);
	}

	/// <summary>
	/// On logout: nothing is owned or in use until the next login fills it again.
	/// </summary>
	public void ClearEquipment()
	{
		m_listBall.Clear();
		m_listPin.Clear();
		m_currentBallId = 0;
		m_currentPinId = 0;
	}

	public int BallCount		{ get { return m_listBall.Count; } }
	public int PinCount			{ get { return m_listPin.Count; } }
	public int CurrentBallId	{ get { return m_currentBallId; } }
	public int CurrentPinId		{ get { return m_currentPinId; } }
}
