/*
 * Keeps the cash and chip labels in step with the account. Cash is copied whenever it changes. A
 * chip change starts a counting label animation plus an up or down balloon animation, unless
 * StopUpdateMoney has paused that check. Callers that pause it can drive the animation themselves
 * through PlayChipAnim.
 */
using UnityEngine;
using System.Collections;

// 보유 캐시와 칩 갯수를 표시해주고 칩이 갱신됐을 때, 애니메이션 연출을 플레이 해줍니다.
public class PanelCachChip : UIPopupPanel
{
	public const float chipAnimTime = 1.616f;

	public UILabel labelCash;
	public UILabel labelChip;
	public Animation chipAnimationObject;
	public string upAnimationName;
	public string downAnimationName;
	public string idleAnimationName;

	private long m_lastCash;
	private long m_lastChip;
	
	private bool m_isUpdateMoney = true;

	void OnDisable()
	{
		StopAllCoroutines();
	}
	
	protected override void OnIn(bool isFirstCall)
	{
		labelChip.text = Localization.instance.Get( "Number", AccountManager.Instance.Chip );

		// Setting this baseline keeps entry from animating the current balance.
		m_lastChip = AccountManager.Instance.Chip;
		
		chipAnimationObject.Play( idleAnimationName );
		
		StartUpdateMoney();
	}

	protected override void OnUpdate()
	{
		// 캐시 표시처리...

		if( m_lastCash != AccountManager.Instance.Cash )
		{
			m_lastCash = AccountManager.Instance.Cash;
			labelCash.text = Localization.instance.Get("Number", m_lastCash);
		}
		
		// 칩 표시처리...
		
		if( m_isUpdateMoney )
		{
			if( m_lastChip != AccountManager.Instance.Chip )
			{
				StartChipAnim( 0f, chipAnimTime, m_lastChip, AccountManager.Instance.Chip );
				m_lastChip = AccountManager.Instance.Chip;
			}
		}
	}

	public void PlayChipAnim( float startTime, float endTime, long startChip, long endChip )
	{
		StartChipAnim( startTime, endTime, startChip, endChip );
		
		// Records endChip so OnUpdate does not replay the same change once the account reaches
		// that value.
		m_lastChip = endChip;
	}

	public void StartUpdateMoney()
	{
		m_isUpdateMoney = true;
	}
	
	public void StopUpdateMoney()
	{
		m_isUpdateMoney = false;
	}

	// 숫자가 변경되는 연출입니다.
	private void StartChipAnim( float startTime, float endTime, long startChip, long endChip )
	{
		// Cancels any running balloon or count animation, so a rapid second change restarts from
		// the new startChip.
		StopAllCoroutines();

		// Equal values skip the balloon but still run the label animation.
		if( startChip != endChip )
		{
			string animationName = startChip < endChip ? upAnimationName : downAnimationName;
			StartCoroutine( PlayChipAnim( startTime, animationName ) );
		}
		// 데이터 셋팅되는 연출...
		StartCoroutine( UIUtility.ChipLabelAnim( labelChip, startTime, endTime, startChip, endChip, true ) );
	}

	// 칩 말풍선 연출입니다.
	private IEnumerator PlayChipAnim( float delay, string animation )
	{
		yield return new WaitForSeconds( delay );

		chipAnimationObject.Play( animation );
		// Returns to the idle clip after the up or down clip ends.
		chipAnimationObject.PlayQueued( idleAnimationName );
	}
}
