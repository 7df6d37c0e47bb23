using UnityEngine;
using System.Collections;

public class GameUI : MonoBehaviourObject
{
	public Camera uiCamera;
	public LayerMask uiLayerMask;

	public PanelPopupPause panelPopupPause;
	public PanelPopupPauseWarning panelPopupPauseWarning;

	public PanelBtn panelBtn;
	public PanelGameTopBase panelGameTop;
	public UIPopupPanel panelRivalTurn;
	public UIPopupPanel panelTutorial;
	public PanelPlayingTutorial panelPlayingTutorial;

	public AudioClip sizeUpAudioClip;
	public AudioClip rewindAudioClip;

	/// <summary>
	/// The top panel starts stopped, so nothing in it runs until Play is called at match start.
	/// </summary>
	private void Awake()
	{
		panelGameTop.StopGame();
	}

	// Update is called once per frame
	private void Update ()
	{
		if (InputHelper.IsPressedBackButton)
		{
			// The back button opens the pause popup only when no popup is open, so it never stacks
			// a second pause over another popup.
			if (UIPopupPanelManager.CurrentLevel == 0)
				OnClickPause();
		}
	}

	/// <summary>
	/// 경기시작시 호출됩니다.
	/// </summary>
	public void Play()
	{
		// Delegates are bound here on every Play instead of in Awake. Each setter replaces the
		// previous value, so calling Play again does not add duplicate handlers.
		panelPopupPause.SetLeaveGameDelegate( OnClickLeaveGamePausePopup );
		panelPopupPauseWarning.SetLeaveGameDelegate( OnClickLeaveGameWarningPopup );
		panelBtn.SetPauseBtnClickDelegate( OnClickPause );

		panelGameTop.PlayGame();
		UIPopupPanelManager.Play( panelGameTop, panelBtn );

		// This coroutine runs until Stop, because StopAllCoroutines is the only thing that ends
		// its endless loop.
		StartCoroutine( UpdateRivalTurn() );
	}

	/// <summary>
	/// 경기종료시 호출됩니다.
	/// </summary>
	public void Stop()
	{
		panelGameTop.StopGame();

		panelGameTop.Out();
		panelBtn.Out();
		panelRivalTurn.OutNow();

		// Stop must run after the panels are taken out, since it also ends UpdateRivalTurn.
		StopAllCoroutines();
	}

	/// <summary>
	/// 한 라운드가 시작될 때 호출됩니다.
	/// </summary>
	public void PlayRound()
	{
		panelGameTop.PlayRound();
	}

	/// <summary>
	/// 아이템 사용시 호출됩니다.
	/// </summary>
	public void PlayItem(int itemId)
	{
		// An unknown item id leaves the clip null, and PlayAudioClip is still called with it.
		AudioClip audioClip = null;
		switch ((CommonDefine.InGameItem) itemId)
		{
			case CommonDefine.InGameItem.SizeUp:
			case CommonDefine.InGameItem.NoGutter:
				audioClip = sizeUpAudioClip;
				break;
			case CommonDefine.InGameItem.Rewind:
				audioClip = rewindAudioClip;
				break;
		}
		AudioManager.Instance.PlayAudioClip(audioClip);

		panelGameTop.PlayItem(itemId);
	}

	/// <summary>
	/// 볼이 굴러가기 시작했을 때 호출됩니다.
	/// </summary>
	public void RollBall()
	{
		panelGameTop.RollBall();
	}

	/// <summary>
	/// 볼링공 정리가 완료되고, 하나의 프레임이 완료됐을 때 호출됩니다.
	/// </summary>
	public void ProcessedBall()
	{
		panelGameTop.ProcessedBall();
	}

	/// <summary>
	/// 게임 튜토리얼을 플레이 합니다.
	/// </summary>
	public void PlayTutorial()
	{
		UIPopupPanelManager.PlayPopup( panelTutorial );
	}

	/// <summary>
	/// 게임 조작법 튜토리얼을 플레이 합니다.
	/// </summary>
	public void PlayPlayingTutorial()
	{
		panelPlayingTutorial.Play();
		AccountManager.Instance.PlayTutorial();
	}
	
	/// <summary>
	/// 퀘스쳔 박스를 호출합니다.
	/// </summary>
	public void PlayQuestionBox(QuestionBoxInfo info)
	{
		panelGameTop.PlayQuestionBoxItem(info);
	}
	
	/// <summary>
	/// 퀘스쳔 박스를 끕니다.
	/// </summary>
	public void StopQuestionBox()
	{
		panelGameTop.StopQuestionBoxItem();
	}

	void OnClickPause()
	{
		UIPopupPanelManager.PlayPopup( panelPopupPause );
	}

	void OnClickLeaveGamePausePopup()
	{
		UIPopupPanelManager.PlayPopup( panelPopupPauseWarning );
	}

	void OnClickLeaveGameWarningPopup()
	{
		BKNetwork.Instance.LeaveLane();
	}

	/// <summary>
	/// 현재 차례가 상대방인지 체크합니다.
	/// </summary>
	IEnumerator UpdateRivalTurn()
	{
		while (true)
		{
			yield return 0f;

			if (InputHelper.IsPressed)
			{
				// On the player's own turn touches are ignored, so the notice never shows.
				if( BowlingPlayerManager.Instance.CurrentPlayer.IsMine )
				{
					continue;
				}

				// A touch that hits a UI-layer collider belongs to a button, so the notice is not
				// shown.
				if (Physics.Raycast(uiCamera.ScreenPointToRay(InputHelper.TouchPos), float.MaxValue, uiLayerMask.value))
					continue;

				Vector3 worldPos = uiCamera.ScreenToWorldPoint( InputHelper.TouchPos );

				panelRivalTurn._position = worldPos;
				panelRivalTurn.In();
			}
		}
	}
}
