/// <summary>
/// Which hurdle set and pin set each frame of the game plays: on a trick-shot stage frame n takes
/// the n-th hurdle row (in turn, from the first again when they run out), else the ten pins alone.
/// </summary>
public class HurdleManager
{
	private static HurdleManager s_instance = null;

	private HurdleInfo[] m_hurdleInfos = new HurdleInfo[0];
	private HurdleInfo m_defaultHurdleInfo = new HurdleInfo(0, 0, 0, BowlingDefine.defaultPinCount, true);

	public static HurdleManager Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = new HurdleManager();
			}
			return s_instance;
		}
	}

	public void ReadyGame()
	{
		m_hurdleInfos = StageManager.Instance.CurrentStageInfo.isTrickShot ? HurdleInfoManager.Instance.HurdleInfos : new HurdleInfo[0];

		HurdleSetManager.Instance.LoadHurdleSet(0);
	}

	// frame 은 1 부터
	public HurdleInfo GetHurdleInfo(int frame)
	{
		if (m_hurdleInfos.Length == 0)
		{
			return m_defaultHurdleInfo;
		}
		return m_hurdleInfos[(frame - 1) % m_hurdleInfos.Length];
	}

	public void PlayFrame(int frame)
	{
		HurdleSetManager.Instance.LoadHurdleSet(GetHurdleInfo(frame).hurdleId);
	}
}
