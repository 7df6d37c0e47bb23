using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Records my balls of a game (per frame the hurdle set, per ball the pins knocked, the pins left,
/// gutter, item and ball) and keeps the last fully played game on the device as JSON
/// (PlayerPrefs "PlayRecord"), unless the game was marked not to be saved.
/// </summary>
public class BowlingPlayRecorder
{
	private const string playrecord_key = "PlayRecord";

	private static BowlingPlayRecorder s_instance = null;

	private List<object>				m_frames = new List<object>();
	private List<object>				m_rounds;
	private bool						m_isSave;
	private float						m_roundStartTime;

	public static BowlingPlayRecorder Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = new BowlingPlayRecorder();
			}
			return s_instance;
		}
	}

	public void PlayGame()
	{
		m_frames.Clear();
		m_rounds = null;
		m_isSave = true;
	}

	public void PlayFrame(int hurdleId)
	{
		m_rounds = new List<object>();

		Dictionary<string, object> frame = new Dictionary<string, object>();
		frame["hurdle"] = hurdleId;
		frame["rounds"] = m_rounds;
		m_frames.Add(frame);
	}

	public void PlayRound()
	{
		m_roundStartTime = TimeHelper.time;
	}

	public void StopRound(int fallCount, bool[] pinStates, bool isGutter, bool isPlayItem, int ballId)
	{
		string pins = string.Empty;
		foreach (bool isStand in pinStates)
		{
			pins += isStand ? "1" : "0";
		}

		Dictionary<string, object> round = new Dictionary<string, object>();
		round["fall"] = fallCount;
		round["pins"] = pins;
		round["gutter"] = isGutter;
		round["item"] = isPlayItem;
		round["ball"] = ballId;
		round["time"] = TimeHelper.time - m_roundStartTime;
		m_rounds.Add(round);
	}

	// 장애물을 손으로 바꾼 게임 등은 저장하지 않는다.
	public void NoSaveData()
	{
		m_isSave = false;
	}

	public void StopGame()
	{
		if (m_isSave && m_frames.Count > 0)
		{
			PlayerPrefs.SetString(playrecord_key, MiniJSON.Json.Serialize(m_frames));
		}
	}
}
