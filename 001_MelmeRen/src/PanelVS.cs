/*
 * Versus screen before a match. WaitPlayer shows your player and either the world map or a
 * wait-for-response panel, JoinPlayer adds the rival and stops that panel, and JoinPlayerComplete
 * works out and stores the entry and win chips. PlayGame shows the betting price and effects and
 * closes with the play animation, while LeaveGame closes with the leave animation. Init hides
 * every part once per opening, and OnOut resets it for the next opening.
 */
using UnityEngine;

public class PanelVS : UIPopupPanel
{
#region Inspector
	public PanelVSPlayer panelVSPlayerMy;
	public PanelVSPlayer panelVSPlayerRival;
	public PanelVSBettingPrice panelVSBettingPrice;
	public PanelVSWorldMap panelVSWorldMap;
	public PanelVSWaitingResponse panelVSWaitingResponse;
	public GameObject[] playGameEffects;
	public int[] chipEffectValues;
	public GameObject[] chipEffects;
	public string playGameAnimation;
	public string leaveGameAnimation;
	public Animation customInAnimationObject;
	public string customInAnimationName;
	public PanelToolTip panelToolTip;
#endregion

#region Private
	/// <summary>
	/// Reset in OnOut, so the first call in each opening hides all parts; later calls keep what
	/// earlier steps turned on.
	/// </summary>
	private bool m_isInit = false;
#endregion

#region Behaviour
	protected override void OnUpdate()
	{
	}
#endregion

#region Protected
	protected override void OnIn( bool isFirstCall )
	{
		Init();
		ActiveAnimation.Play( customInAnimationObject, customInAnimationName, AnimationOrTween.Direction.Forward );
	}

	protected override void OnOut()
	{
		m_isInit = false;
	}
#endregion

#region Public
	public void WaitPlayer()
	{
		Init();

		BowlingPlayer[] players = BowlingPlayerManager.Instance.Players;
		foreach( BowlingPlayer player in players )
		{
			if( player.IsMine )
			{
				panelVSPlayerMy.Play( player );
			}
		}

		if( GameManager.Instance.CurrentGameMode == CommonDefine.GameMode.PlayWithFriends )
		{
			panelVSWaitingResponse.Play();
		}
		else
		{
			panelVSWorldMap.Play();
		}
	}
	
	public void JoinPlayer()
	{
		Init();

		BowlingPlayer[] players = BowlingPlayerManager.Instance.Players;
		foreach( BowlingPlayer player in players )
		{
			if( !player.IsMine )
			{
				panelVSPlayerRival.Play( player );
			}
		}

		if( GameManager.Instance.CurrentGameMode == CommonDefine.GameMode.PlayWithFriends )
		{
			panelVSWaitingResponse.Stop();
		}
		else
		{
			panelVSWorldMap.Stop();
		}

		panelToolTip.gameObject.SetActive( false );
	}

	public void JoinPlayerComplete()
	{
		int bonusRate = BowlingGameSystem.Instance.CurrentGameBonusRate;
		long entryChip = StageManager.Instance.CurrentStageInfo.entryChip;
		// With a nonzero bonus rate the entry is multiplied, then lowered to the smallest player
		// chip count below it. Example: base 100 with rate 3 gives 300; players holding 500 and
		// 250 make the entry 250. A rate of 0 keeps the base entry with no cap.
		if( bonusRate != 0 )
		{
			entryChip *= bonusRate;

			BowlingPlayer[] players = BowlingPlayerManager.Instance.Players;
			long minimumChip = long.MaxValue;
			foreach( BowlingPlayer player in players )
			{
				if( player.Chip < entryChip )
				{
					if( minimumChip > player.Chip )
					{
						minimumChip = player.Chip;
					}
				}
			}
			if( minimumChip != long.MaxValue )
			{
				entryChip = minimumChip;
			}
		}

		// Example continued: 250 from each of two players gives a total of 500; with
		// winChipPercent 0.9 the win is 450.1, truncated to 450. The added 0.1 keeps a product
		// that lands just below a whole number from dropping to the one below.
		long entryChipTotal = entryChip * BowlingPlayerManager.Instance.Players.Length;
		long winChipTotal = (long)( entryChipTotal * StageManager.Instance.CurrentStageInfo.winChipPercent + 0.1f );

		BowlingGameSystem.Instance.SetCurrentGameChip( entryChip, entryChipTotal, winChipTotal );

		panelVSPlayerMy.UpdateEntryChip( entryChip );
		panelVSPlayerRival.UpdateEntryChip( entryChip );
	}

	public void PlayGame()
	{
		Init();

		panelVSBettingPrice.Play();

		// Sets the base class's out animation, used by Out at the end of this method.
		outAnimationName = playGameAnimation;
		foreach( GameObject obj in playGameEffects )
		{
			obj.SetActive( true );
		}

		int count = chipEffectValues.Length;

		panelVSPlayerMy.PlayGame();
		panelVSPlayerRival.PlayGame();
		long currentEntryChip = BowlingGameSystem.Instance.CurrentGameEntryChip;
		// Turns on only the first chip effect whose paired value is at least the entry; if every
		// value is smaller, none shows.
		for( int i = 0; i < count; ++i )
		{
			if( chipEffectValues[ i ] >= currentEntryChip )
			{
				chipEffects[ i ].SetActive( true );
				break;
			}
		}

		Out();
	}

	public void LeaveGame()
	{
		outAnimationName = leaveGameAnimation;

		Out();
	}
#endregion

#region Private
	private void Init()
	{
		if( m_isInit )
		{
			return;
		}

		foreach( GameObject obj in playGameEffects )
		{
			obj.SetActive( false );
		}

		foreach( GameObject effect in chipEffects )
		{
			effect.SetActive( false );
		}

		panelVSPlayerMy.SetActive( false );
		panelVSPlayerRival.SetActive( false );
		panelVSBettingPrice.SetActive( false );
		panelVSWorldMap.SetActive( false );
		panelVSWaitingResponse.SetActive( false );

		m_isInit = true;
	}
#endregion
}
