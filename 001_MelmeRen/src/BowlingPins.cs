using UnityEngine;

/// <summary>
/// The ten pins of the lane, numbered 1..10 from the head pin: PinState (true = standing) says
/// which stand for the next ball. A pin counts as fallen once the physics has tipped it or moved it
/// off its spot.
/// </summary>
public class BowlingPins : MonoBehaviourObject
{
	// 핀 세트: 세울 핀 번호 (0 은 열 개 모두, 1 은 앞의 세 줄 여섯 개)
	private static readonly int[][] pinSets = new int[][] {
		new int[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 },
		new int[] { 1, 2, 3, 4, 5, 6 },
	};

	public float	headPinDistance = 20.0f;	// 공이 놓이는 곳에서 1번 핀까지 (-z 방향)
	public float	pinSpacing = 1.4f;			// 이웃한 핀 사이 거리
	public float	pinScale = 0.55f;			// 핀 충돌 구의 지름
	public float	pinMass = 0.25f;
	public float	fallDistance = 0.25f;		// 이만큼 밀리면 쓰러진 것
	public float	fallAngle = 30.0f;			// 이만큼 기울면 쓰러진 것

	private GameObject[]	m_pins = new GameObject[BowlingDefine.defaultPinCount];
	private int				m_pinDesignId;
	private int				m_pinSetId;
	private bool[]			m_pinStates = new bool[BowlingDefine.defaultPinCount];
	private int				m_fallCount;

	// number 번 핀의 자리 (1번 핀이 맨 앞, 4줄 삼각형)
	private Vector3 PinSpot(int number)
	{
		int row = 0;
		while ((row + 1) * (row + 2) / 2 < number)
		{
			row++;
		}
		int column = number - row * (row + 1) / 2 - 1;
		float halfSpacing = pinSpacing * 0.5f;
		float rowSpacing = pinSpacing * 0.866f;

		return new Vector3((row - 2 * column) * halfSpacing, pinScale * 0.5f, -headPinDistance - row * rowSpacing);
	}

	// 차례인 플레이어의 핀 디자인으로 핀을 만든다.
	private void MakePins()
	{
		int pinDesignId = BowlingPlayerManager.Instance.CurrentPlayer.PinId;
		if (m_pins[0] != null && pinDesignId == m_pinDesignId)
		{
			return;
		}
		m_pinDesignId = pinDesignId;

		for (int i = 0; i < m_pins.Length; i++)
		{
			if (m_pins[i] != null)
			{
				DestroyImmediate(m_pins[i]);
			}

			GameObject pin = (GameObject)Instantiate(BowlingPinAssetManager.Instance.GetPinAsset(pinDesignId, i + 1));
			Utility.SetParentSaveChildLocalTranform(_transform, pin.transform);
			pin.transform.localScale = Vector3.one * pinScale;
			pin.GetComponent<Rigidbody>().mass = pinMass;
			pin.GetComponent<Collider>().isTrigger = false;
			m_pins[i] = pin;
		}
	}

	private bool IsFallen(int index)
	{
		Transform pin = m_pins[index].transform;
		Vector3 moved = pin.localPosition - PinSpot(index + 1);
		moved.y = 0.0f;

		return moved.magnitude > fallDistance || pin.up.y < (float)System.Math.Cos(fallAngle * Mathf.Deg2Rad);
	}

	public void SetPinSet(int pinSetId)
	{
		m_pinSetId = pinSetId;
	}

	// 새 프레임이면 세트의 핀을 모두 세우고, 아니면 PinState 대로 서 있던 핀만 제자리에 다시 세운다.
	public void Reset(bool isResetFrame)
	{
		MakePins();

		// The last frame racks again once every pin is down (after its strike or spare).
		if (isResetFrame || System.Array.IndexOf(m_pinStates, true) < 0)
		{
			bool[] pinStates = new bool[BowlingDefine.defaultPinCount];
			foreach (int number in pinSets[m_pinSetId])
			{
				pinStates[number - 1] = true;
			}
			m_pinStates = pinStates;
		}

		for (int i = 0; i < m_pins.Length; i++)
		{
			GameObject pin = m_pins[i];
			pin.SetActive(m_pinStates[i]);
			pin.transform.localPosition = PinSpot(i + 1);
			pin.transform.localRotation = Quaternion.identity;

			Rigidbody body = pin.GetComponent<Rigidbody>();
			body.velocity = Vector3.zero;
			body.angularVelocity = Vector3.zero;
		}

		m_fallCount = 0;
	}

	// 공이 지나간 뒤 쓰러진 핀을 세고 PinState 를 남은 핀으로 바꾼다.
	public void UpdatePins()
	{
		bool[] pinStates = new bool[BowlingDefine.defaultPinCount];
		m_fallCount = 0;

		for (int i = 0; i < m_pins.Length; i++)
		{
			pinStates[i] = m_pinStates[i] && !IsFallen(i);
			if (m_pinStates[i] && !pinStates[i])
			{
				m_fallCount++;
			}
		}

		m_pinStates = pinStates;
	}

	// Properties ---------------------------------------------------------------------------------
	public bool[] PinState
	{
		get { return m_pinStates; }
		set { m_pinStates = value; }
	}

	// 마지막 UpdatePins 에서 쓰러진 핀 수
	public int FallCount
	{
		get { return m_fallCount; }
	}

	// 지금 서 있는 핀 수
	public int CurrentNoFallCount
	{
		get
		{
			int count = 0;
			for (int i = 0; i < m_pins.Length; i++)
			{
				if (m_pinStates[i] && !IsFallen(i))
				{
					count++;
				}
			}
			return count;
		}
	}
}
