using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// On a question-box stage a box stands on the lane in every frame (at the hurdle set's box spot);
/// when my ball rolls through it the server draws the reward (QuestionBoxReq / QuestionBoxAck).
/// Keeps the boxes I got in this game; a tilt-reverse box reverses my tilt until the next frame.
/// </summary>
public class QuestionBoxManager
{
	private const float		pickupDistance = 1.0f;		// 공의 중심과 상자 사이가 이보다 가까우면 얻는다.

	private static QuestionBoxManager s_instance = null;

	private GameObject		m_questionBox;
	private List<QuestionBoxInfo> m_questionBoxInfos = new List<QuestionBoxInfo>();
	private bool			m_isQuestionBoxStage;
	private bool			m_isMine;
	private bool			m_isTiltReverse;

	public static QuestionBoxManager Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = new QuestionBoxManager();
			}
			return s_instance;
		}
	}

	public QuestionBoxManager()
	{
		m_questionBox = new GameObject("QuestionBox");
		Object.DontDestroyOnLoad(m_questionBox);
		m_questionBox.SetActive(false);
	}

	// 굴러가는 공의 위치 (BowlingNetworkObjects 가 알려준다)
	public void UpdateBall(Vector3 ballPosition)
	{
		Vector3 distance = ballPosition - m_questionBox.transform.position;
		distance.y = 0.0f;

		if (m_questionBox.activeSelf && distance.magnitude < pickupDistance)
		{
			m_questionBox.SetActive(false);

			// 상대의 공이 지나가면 상자만 사라진다.
			if (m_isMine)
			{
				BKNetwork.Instance.QuestionBoxReq();
			}
		}
	}

	public void ReadyGame()
	{
		m_questionBoxInfos.Clear();
		m_isQuestionBoxStage = StageManager.Instance.CurrentStageInfo.isQuestionBox;
		m_questionBox.SetActive(false);

		BKNetwork.Instance.QuestionBoxAck = OnQuestionBoxAck;
	}

	public void PlayFrame(int frame, bool isMine)
	{
		m_isMine = isMine;
		m_isTiltReverse = false;

		m_questionBox.transform.position = HurdleSetManager.Instance.QuestionBoxPosition;
		m_questionBox.SetActive(m_isQuestionBoxStage);
	}

	private void OnQuestionBoxAck(int pid, int questionBoxId)
	{
		if (pid != AccountManager.Instance.PID)
		{
			return;
		}

		QuestionBoxInfo info = QuestionBoxInfoManager.Instance.GetQuestionBoxItemInfo(questionBoxId);
		m_questionBoxInfos.Add(info);
		if (info.type == CommonDefine.QuestionBoxType.TiltReverse)
		{
			m_isTiltReverse = true;
		}
	}

	public QuestionBoxInfo[] GetCurrentGamePlayQuestionBoxInfos()
	{
		return m_questionBoxInfos.ToArray();
	}

	// 이번 게임에서 얻은 상자 수
	public int CurrentGamePlayItemCount
	{
		get { return m_questionBoxInfos.Count; }
	}

	public bool IsTiltReverse
	{
		get { return m_isTiltReverse; }
	}
}
