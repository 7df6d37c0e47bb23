/*
 * Shows an incoming friend challenge: the challenger, the stage prize, the entry chips, the rules
 * and a countdown, with BGM muted while open. Accepting checks the chip balance, switches servers
 * if needed, waits for login and then enters the game-ready phase. Declining, pressing the back
 * key or letting the countdown reach zero closes the UI. If the request stops being received while
 * this side has not declined, the UI closes and a busy popup opens.
 */
using UnityEngine;
using System.Collections;

// 챌린지 수락 패널입니다.
public class PanelChallengeAccept : UIPopupPanel
{
	public GameObject btnAccept;
	public GameObject btnDecline;

	public UILabel labelWantChallenge;
	public UILabel labelPrize;
	public UILabel labelEnterChip;
	public UILabel labelRules;
	public UILabel labelRemainTime;
	
	public PanelChallengeAcceptPlayer panelChallengeAcceptPlayerMy;
	public PanelChallengeAcceptPlayer panelChallengeAcceptPlayerFriend;

	public AudioClip audioClip;

	private bool m_isMyDecline = false;

	private void Awake()
	{
		UIEventListener.Get( btnAccept ).onClick = OnClickFunction;
		UIEventListener.Get( btnDecline ).onClick = OnClickFunction;
	}

	protected override void OnIn(bool isFirstCall)
	{
		PlayWithFriendManager.OpponentInfo info = PlayWithFriendManager.Instance.ReceiveOpponentInfo;
		StageInfo stageInfo = StageInfoManager.Instance.GetStageInfo( PlayWithFriendManager.Instance.ReceiveStageID );
		// Without opponent or stage data nothing can be shown, so the request is refused and the
		// panel closes at once.
		if( info == null || stageInfo == null )
		{
			PlayWithFriendManager.Instance.RefuseRecieveFriendBattle();
			Out();
			return;
		}

		labelWantChallenge.text = Localization.instance.Get( "ChallengeAccept_WantChallenge", info.name );
		labelPrize.text = Localization.instance.Get( "Number", stageInfo.winChip );
		labelEnterChip.text = Localization.instance.Get( "ChallengeAccept_EnterChip", stageInfo.entryChip );
		labelRules.text = Localization.instance.Get( "ChallengeAccept_Rules", stageInfo.maxFrame );

		panelChallengeAcceptPlayerMy.Play( true, AccountManager.Instance.UID, AccountManager.Instance.Name, AccountManager.Instance.IsFacebookLogin, AccountManager.Instance.FacebookID, AccountManager.Instance.CountryCode );
		panelChallengeAcceptPlayerFriend.Play( false, info.uid, info.name, info.isFacebookLogin, info.facebookId, info.countryCode );
		
		AudioManager.Instance.PlayAudioClip( audioClip );
		
		// This mute is paired with the unmute in OnOut.
		PhaseManager.Instance.BGMMute( true );

		// Reset on each entry so a decline of an earlier challenge does not suppress this one's
		// cancellation check.
		m_isMyDecline = false;
	}

	protected override void OnOut ()
	{
		PhaseManager.Instance.BGMMute( false );
	}

	protected override void OnUpdate ()
	{
		// 다른 사람이 챌린지에 응해 자동으로 종료되었을 경우 처리.
		if (!m_isMyDecline && !PlayWithFriendManager.Instance.IsRecieved) {
			ChallengeUI.Instance.Close();
			PopupUI.Instance.OpenFriendBusy(1801, null);
			return;
		}

		float remain = PlayWithFriendManager.Instance.RecieveRemainTime;
		
		labelRemainTime.text = Localization.instance.Get( "ChallengeAccept_RemainTime", remain );

		// The remaining time is read every frame. At zero or below the UI closes without a refusal
		// being sent.
		if( remain <= 0f )
		{
			ChallengeUI.Instance.Close();
		}
		// 현재 팝업 또는 이 패널의 son popup 일 때는 뒤로가기가 먹지 않게 보호 처리 되다.
		else if (!UIPopupPanelManager.IsActiveInputDefence && InputHelper.IsPressedBackButton && IsFocus)
		{
			Decline ();
		}
	}
	
	private void Accept()
	{
		StageInfo info = StageInfoManager.Instance.GetStageInfo( PlayWithFriendManager.Instance.ReceiveStageID );
		// With too few chips the chip shop opens and the challenge stays pending.
		if( info.IsPlayPossible( AccountManager.Instance.Chip ) )
		{
			StartCoroutine( WaitChangeServerAndPlayGame() );
		}
		else
		{
			ShopUI.Instance.OpenChipShop();
		}
	}

	/// <summary>
	/// 챌린지 거절시 처리.
	/// </summary>
	private void Decline()
	{
		// Set before refusing so that OnUpdate's not-received branch does nothing after this
		// decline.
		m_isMyDecline = true;

		PlayWithFriendManager.OpponentInfo info = PlayWithFriendManager.Instance.ReceiveOpponentInfo;
		// The network refusal needs the opponent's uid, so it is sent only when info exists. The
		// local refusal and the close run either way.
		if (info != null)
		{
			BKNetwork.Instance.RefuseFriendBattleReq(info.uid, PlayWithFriendManager.Instance.ReceiveServerID,  PlayWithFriendManager.Instance.ReceiveStageID);
		}

		PlayWithFriendManager.Instance.RefuseRecieveFriendBattle();
		ChallengeUI.Instance.Close();
	}

	private void OnClickFunction( GameObject go )
	{
		if( btnAccept == go )
		{
			Accept();
		}
		else if( btnDecline == go )
		{
			Decline();
		}
	}

	private IEnumerator WaitChangeServerAndPlayGame()
	{
		// Without a server change the loop still waits at least one frame and then goes on as soon
		// as IsLogin is true.
		if( PlayWithFriendManager.Instance.IsChangeServer )
		{
			BKNetwork.Instance.ChangeServer( PlayWithFriendManager.Instance.ServerIP, (ushort)PlayWithFriendManager.Instance.ServerPort );
		}
		
		while( true )
		{
			yield return 0;
			
			if( BKNetwork.Instance.IsLogin )
			{
				break;
			}
		}

		ChallengeUI.Instance.Close();
		StageManager.Instance.SetStageIndex( PlayWithFriendManager.Instance.ReceiveStageID );
		GameManager.Instance.ChangeGameMode( CommonDefine.GameMode.PlayWithFriends );
		PhaseManager.Instance.ChangePhase( CommonDefine.Phase.GameReady );
	}
}
